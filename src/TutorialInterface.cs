using UnityEngine;

// A tutorial step in a tutorial level: the player's car passing it shows the step's tutorial.
// While such a level is loaded, isTutorial is true.
public class TutorialInterface : MonoBehaviour
{
    public static bool isTutorial;

    public TutorialType type;

    void Awake()
    {
        isTutorial = true;
    }

    void OnDestroy()
    {
        isTutorial = false;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("CarMainChild"))
        {
            GetComponent<Collider2D>().enabled = false;
            RaceManager.instance.ShowTutorial(type);
        }
    }
}
