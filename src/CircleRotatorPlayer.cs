/*
 * Turns a 2D rigidbody by Tilt degrees at Speed degrees per second the first time an object tagged
 * "CarMain" or "CarMainChild" enters its trigger. Rotate moves the body once per physics step and
 * plays no sound. Because it sets rotated before its first yield, any later contact finds the flag
 * set and starts nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleRotatorPlayer : MonoBehaviour
{
    public Rigidbody2D Body;
    new Transform gameObject;
    float StartTilt;

    public float Speed = 30f;
    public float Tilt = 120f;

    bool rotated;

    float degreesLeft;

    void Start()
    {
        StartTilt = Body.rotation;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "CarMain" || other.transform.tag == "CarMainChild")
        {
            if (!rotated)
            {
                StartCoroutine(Rotate());
            }
        }
    }

    IEnumerator Rotate()
    {
        degreesLeft = Mathf.Abs(Tilt);
        rotated = true;
        while (degreesLeft > 0)
        {
            if (Tilt > 0)
            {
                Body.MoveRotation(Body.rotation + Speed * Time.fixedDeltaTime);
            }
            else
            {
                Body.MoveRotation(Body.rotation - Speed * Time.fixedDeltaTime);
            }
            // degreesLeft counts degrees remaining. Speed 30 over 0.02 s steps covers Tilt 120 in
            // 200 steps.
            degreesLeft -= Mathf.Abs(Speed) * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
