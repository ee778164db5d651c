/*
 * Every frame, sets the NGUI root's manual height from the screen's aspect ratio, keeping
 * targetHeight on screens wider than the threshold.
 */
using UnityEngine;

// This script adjusts the size of the root based on the aspect ratio of the target resolution.
[RequireComponent(typeof(UIRoot))]
public class UIRootAdjustment : MonoBehaviour
{
    UIRoot mRoot;
    public int targetHeight = 800;
    public float widthRatio = 3;
    public float heightRatio = 4.5f;
    
    void Awake ()
    {
        mRoot = GetComponent<UIRoot>();
    }

    void Update ()
    {
        // With the defaults 3 and 4.5, the threshold is a width-to-height ratio of 1.5.
        if (Screen.width * widthRatio > Screen.height * heightRatio)
        {
            mRoot.manualHeight = targetHeight;
        }
        else
        {
            // Example: an 800x1600 screen gives 800 * 2 * 1.5 = 2400.
            mRoot.manualHeight = Mathf.RoundToInt(targetHeight * ((float)Screen.height / (float)Screen.width) * heightRatio/widthRatio);
        }
    }
}
