using UnityEngine;

public class Pusher : MonoBehaviour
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
            // A negative gravity scale lifts the body until the frame timer runs out.
            rb2d.gravityScale = -1 * gravity;
            left = timer;
            activate = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (activate)
        {
            // Counts frames, so duration depends on frame rate. Each contact counts timer again.
            left--;

            if (left < 0)
            {

                rb2d.gravityScale = gravity;
                activate = false;
                // Once the push ends, Target returns to the Default layer.
                Target.gameObject.layer = LayerMask.NameToLayer("Default");

            }
        }
    }
}
