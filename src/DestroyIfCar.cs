/*
 * Destroys this object as soon as a CarMain or CarMainChild collider enters its trigger.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DestroyIfCar : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "CarMain" || other.tag == "CarMainChild")
        {
           Destroy(gameObject);
        }
    }
}
