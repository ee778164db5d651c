/*
 * When a collider on the "Car" layer enters the trigger, Body becomes non-kinematic so physics
 * moves it. If DisableLayer is set, Body's object also moves to the "NonCollision" layer.
 */
using UnityEngine;

public class Deblocker_For_Car : MonoBehaviour
{
    public Rigidbody2D Body;
    public bool DisableLayer;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Car"))
        {
            Body.isKinematic = false;

            if (DisableLayer)
            {
                this.Body.gameObject.layer = LayerMask.NameToLayer("NonCollision");
            }
        }
    }

}
