/*
 * Gives the object a random start orientation and then moves it along a local axis at speed units
 * per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour {
    public bool gravity;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;
    public float speed = 30;

    Vector3 dir;

    void Start() {
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        // Scaling by rotation keeps only the chosen axes. For example, (120,45,300) scaled by
        // (0,0,1) gives (0,0,300).
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    void Update() {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
