/*
 * Each frame, pushes the object's Rigidbody2D with a large force scaled by raw horizontal and
 * vertical input.
 */
using UnityEngine;

public class SphereController : MonoBehaviour {
    public void Update()
    {

        gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Input.GetAxisRaw("Horizontal") * 10000f);
        gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up * Input.GetAxisRaw("Vertical") * 10000f);

    }
}
