/*
 * Culls hill segments each frame once Start has set culling up, pushes the body down while Space
 * or a touch is held, and quits or reloads on input.
 */
using UnityEngine;

public class test : MonoBehaviour
{
	void Awake ()
    {
	
	}

	void Start ()
    {
        EasyHill2DManager.Instance().InitCulling();	
	}
	
	void Update ()
    {
        EasyHill2DManager.Instance().CullSegments();
 
        if (Input.GetKey(KeyCode.Space) || Input.touchCount > 0)
        {
            // The force is added every frame the input is held, not once per press.
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * -100);
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (Input.touchCount > 1)
        {
            Application.LoadLevel(0);
        }
	}

    void OnGUI()
    {
        GUI.Label(new Rect(25, 25, 400, 200), " Touch screen or press Space to accelerate the ball downwards.");
    }
}
