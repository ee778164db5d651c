/*
 * When a collider on the "Car" or "EnemyCar" layer enters the trigger, Body stops being kinematic.
 * If DisableLayer is set, Body's object also moves to the "NonCollision" layer.
 */
using UnityEngine;

public class Freezer : MonoBehaviour
{
    public Rigidbody2D Body;
    public bool DisableLayer;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Car") || other.gameObject.layer == LayerMask.NameToLayer("EnemyCar"))
        {
            Body.isKinematic = false;

            if (DisableLayer)
            {
                this.Body.gameObject.layer = LayerMask.NameToLayer("NonCollision");
            }
        }
    }

}
