/*
 * Flips the sign of the rigidbody's gravity scale every time+1 frames. For example, with time 3
 * timer counts 2, 1, 0, -1, so a flip happens every fourth frame.
 */
using UnityEngine;

public class Reverser : MonoBehaviour
{
    public int time;
	public int timer;
    public Rigidbody2D rb2d;

    void Start()
    {
        this.timer = time;
        if (rb2d == null) rb2d = GetComponent<Rigidbody2D>();
    }
    void Update()
    {
        timer--;

        if (timer < 0)
        {
            rb2d.gravityScale *= -1;
            timer = time;
        }
    }
}
