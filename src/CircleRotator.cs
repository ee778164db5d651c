/*
 * Turns a 2D rigidbody by Tilt degrees at Speed degrees per second when a collider on the "Wheel"
 * layer enters its trigger. StartSound plays on every such entry, and FinishSound plays when the
 * turn ends. The trigger handler starts Rotate, which moves the body once per physics step. Rotate
 * sets rotated as it begins, so later entries cannot start a second turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleRotator : MonoBehaviour
{
    /// <summary>
    /// Apart from none, each value's name is passed as text to Audio.PlayAsync, so renaming a value
    /// changes the sound that is requested.
    /// </summary>
    public enum enSound { none, col_cars, col_metal, col_stone, col_wood, axe_slash_1, appear_2, Warrior_Axe_1 };

    public Rigidbody2D Body;
    new Transform gameObject;
    float StartTilt;
    public enSound StartSound;
    public enSound FinishSound;

    public float Speed = 30f;
    public float Tilt = 120f;

    bool rotated;

    float degreesLeft;

    void SetSound(enSound snd)
    {
        if (snd != enSound.none)
        {
            Audio.PlayAsync(snd.ToString());
        }
    }

    void Start()
    {
        StartTilt = Body.rotation;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wheel"))
        {
            SetSound(StartSound);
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
            degreesLeft -= Mathf.Abs(Speed) * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        SetSound(FinishSound);
    }
}
