/*
 * Makes rb2d non-kinematic when a collider on the "Car" layer enters the trigger, so physics
 * starts moving it. Start records the object's starting position and copies speed into valueSpeed.
 */
using UnityEngine;

public class ElevatorObj : MonoBehaviour
{
    private float posY;
    private float posX;
    private float startY;
    public float maxY;
    public int speed;
    private int valueSpeed;
    private bool moveUp;

    public Rigidbody2D rb2d;

    void Start()
    {
        startY = transform.position.y;
        posX = transform.position.x;
        posY = transform.position.y;
        valueSpeed = speed;
        rb2d.GetComponent<Rigidbody2D>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Car"))
        {
            rb2d.isKinematic = false;
        }
    }
}
