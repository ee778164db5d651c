/*
 * Waits until a LevelGalleryModel exists, then makes POEHALI hide Parent and call LGM.ForNemezis
 * when clicked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
#pragma warning disable 219

public class FORNEMEZIS : MonoBehaviour {

    public LevelGalleryModel    LGM;
    public Button               POEHALI;
    public GameObject           Parent;

    void OnEnable () {
        StartCoroutine(Whait());
    }

    /// <summary>
    /// Searches again each frame until LGM is set; if LGM was already assigned, the loop is skipped
    /// and the listener is added at once. OnDisable removes all listeners so that enabling again
    /// does not stack them.
    /// </summary>
    IEnumerator Whait()
    {
        while(LGM == null) {
            yield return 0;
            LGM = FindObjectOfType<LevelGalleryModel>();
        }

        POEHALI.onClick.AddListener(Clic);
    }


    void Clic()
    {
        Parent.SetActive(false);
        LGM.ForNemezis();
    }

    void OnDisable()
    {
        POEHALI.onClick.RemoveAllListeners();
    }
}
