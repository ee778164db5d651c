/*
 * Adds a Rigidbody2D to this object at start and pushes it left with a force of speed. It pushes
 * again each time a collider on the "Wheels" layer enters its trigger.
 */
using UnityEngine;

public class Pumper : MonoBehaviour
{
    public float speed;
    public Transform Target;

    bool activate;
    public Rigidbody2D rb2d;

    void Start()
    {
        rb2d = this.gameObject.AddComponent<Rigidbody2D>();
        rb2d.AddForce(Vector2.left * speed);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wheels"))
        {
            rb2d.AddForce(Vector2.left * speed);
        }
        
    }
}
