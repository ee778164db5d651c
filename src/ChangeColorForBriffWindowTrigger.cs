/*
 * Tags an object for tinting and exposes its Image, which is looked up in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorForBriffWindowTrigger : MonoBehaviour
{
    [HideInInspector]
    public Image Images;
    private void Start()
    {
        Images = gameObject.GetComponent<Image>();
    }
}
