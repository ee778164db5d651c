/*
 * When a collider on the "Car" layer enters the trigger, this object's gravity scale is set to
 * minus gravity. After timer frames, gravity is restored and Target moves to the "Default" layer.
 */
using UnityEngine;

public class Deblocker : MonoBehaviour
{ 
    public int timer;
    public float gravity;
    public Transform Target;

    bool activate;
    int left;
    public Rigidbody2D rb2d;
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Car"))
        {
            if (rb2d == null) rb2d = GetComponent<Rigidbody2D>();
            rb2d.gravityScale = -1 * gravity;
            left = timer;
            activate = true;
        }
    }
    void Update()
    {
        if (activate)
        {
            // timer counts frames, not seconds, and each car contact counts it again.
            left--;

            // With timer 5, left counts down 4, 3, 2, 1, 0, -1, so the restore happens on the
            // sixth frame after contact.
            if (left < 0) {

                rb2d.gravityScale = gravity;
                activate = false;
                Target.gameObject.layer = LayerMask.NameToLayer("Default");

            }
        }
    }
}
