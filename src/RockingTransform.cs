/*
 * Turns a 2D rigidbody in repeated passes, since Update starts Rotate whenever t has run down to
 * 0. Rotate sets t to |Tilt| before its first yield, so only one pass runs at a time. Each physics
 * step adds Speed times the fixed step times direction. Update flips direction every frame, so
 * each step's sign depends on the frame count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RockingTransform : MonoBehaviour
{
    public Rigidbody2D Body;
    new Transform gameObject;
    float StartTilt;
    public int direction = 1;
    public float t;
    public float Speed = 30f;
    public float Tilt = 120f;



    void Start()
    {
        this.StartTilt = Body.rotation;
    }

    void Update()
    {
        if (t <= 0) StartCoroutine(Rotate());
        direction *= -1;
    }


    System.Collections.IEnumerator Rotate()
    {
        t = Mathf.Abs(Tilt);
        while (t > 0)
        {
            if (Tilt > 0)
            {
                Body.MoveRotation(Body.rotation + Speed * Time.fixedDeltaTime * direction);
            }
            else
            {
                Body.MoveRotation(Body.rotation - Speed * Time.fixedDeltaTime * direction);
            }
            t -= Mathf.Abs(Speed) * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
