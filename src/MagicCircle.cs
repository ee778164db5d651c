/*
 * Keeps Target spinning about z in back-to-back passes, because Update starts Rotate whenever none
 * is running. Each pass lowers RZ by 75 degrees per second of frame time and applies it as
 * Target's local rotation. After a pass, RZ returns to 180 if it has reached 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MagicCircle : MonoBehaviour
{
    public LayerMask CollideLayers;
    private float RZ = 180;
    private double SX = 1.0;
    private double SY = 1.0;
    private int Xdir = -1;
    private int Ydir = 1;
    public Transform Target;
    private float rotationSpeed = 75;
    public float Step = 1f;    
    private bool isRotating;


   
    void Update()
    {
        if (!isRotating) StartCoroutine(Rotate());
    }

    public IEnumerator Rotate()
    {
        isRotating = true;

        // With Step 1 a pass lasts 90 frames; with Step 3, t is 30 counted down by 3, so the pass
        // lasts 10 frames.
        float t = 90 / Step;
        while (t > 0)
        {
            t -= Step;
            RZ -= Time.deltaTime*rotationSpeed;
            SX += 225*Xdir;
            SY += 64.28571428571429 * Ydir;

            Target.transform.localRotation = Quaternion.Euler(0, 0, RZ);
            yield return null;
        }

        Xdir *= -1;
        Ydir *= -1;

        if (RZ <= 0) RZ = 180;
        isRotating = false;


        yield break;
    }
}
