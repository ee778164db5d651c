/*
 * Moves this object by each frame's change in the scroll content's local position, scaled
 * separately on each axis.
 */
using UnityEngine;

public class LevelGalleryCloud : MonoBehaviour {

    public Transform scrollContent;
    private Vector3 prevContentPosition;
    public Vector2 dxyMovement = Vector2.one;

	// Use this for initialization
	void Start () {
        prevContentPosition = scrollContent.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	    if (prevContentPosition != scrollContent.localPosition) {
            Vector3 deltaPosition = scrollContent.localPosition - prevContentPosition;
            prevContentPosition = scrollContent.localPosition;     

            // For example, with dxyMovement (0.5, 1), a content move of (10, 4) moves this object
            // by (5, 4). z is not scaled.
            deltaPosition.x *= dxyMovement.x;
            deltaPosition.y *= dxyMovement.y;
            this.transform.localPosition += deltaPosition;
        }
	}
}
