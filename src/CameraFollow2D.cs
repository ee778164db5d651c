/*
 * Moves the camera onto the target each physics step, then clamps it so the bottom of its view
 * stays at or above y = 0 and its sides stay within the X range read from EasyHill2DManager.
 */
using UnityEngine;

public class CameraFollow2D : MonoBehaviour {
 
    public Transform target;
    public float distance = 40f;
    public float delay = 10000f;
    public float maxX = 0;
    public float minX = 0;
    float height;
    float width;
    Camera cam;
 
	// Use this for initialization
	void Start () {
        minX = EasyHill2DManager.Instance().getMinX();
        maxX = EasyHill2DManager.Instance().getMaxX();

        cam = Camera.main;
        height = 2f * cam.orthographicSize;
        width = height * cam.aspect;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
        // Lerp clamps t to 1, so at a 0.02 s step the default delay gives t = 200 and the camera
        // snaps onto the target.
        transform.position = Vector3.Lerp(transform.position, target.position + new Vector3(0, 0, -distance), Time.deltaTime * delay);

        if (transform.position.y < height/2)
        {
            transform.position = new Vector3(transform.position.x, gameObject.GetComponent<Camera>().orthographicSize, transform.position.z);
        }

        if (transform.position.x < minX + width / 2)
        {
            transform.position = new Vector3(minX + width / 2, transform.position.y, transform.position.z);
        }

        // Runs after the min clamp, so this one wins if the range is narrower than the view.
        if (transform.position.x > maxX - width / 2)
        {
            transform.position = new Vector3(maxX - width / 2, transform.position.y, transform.position.z);
        }

    }
}
