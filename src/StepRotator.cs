/*
 * Rotates the target rigidbody by about dx degrees over rotateTime seconds while a collider on the
 * "MainCar" layer stays in the trigger, one turn at a time. With Once set, only the first turn is
 * started. The target property falls back to this object's own Rigidbody2D when none is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StepRotator : MonoBehaviour
{
    public Rigidbody2D _target;
    public Rigidbody2D target
    {
        get
        {
            if(_target == null)
            {
                _target = gameObject.GetComponent<Rigidbody2D>();
            }
            return _target;
        }

        set
        {
            _target = value;
        }
    }
    
    public bool Once;

    private bool triggered;
    public float dx = 90.0f;
    private float NextAngle;
    public float rotateTime = 2.0f;
    bool moving;

    void OnTriggerStay2D(Collider2D other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("MainCar") && !moving && !triggered)
        {
            StartCoroutine(Rotate());    

            if(Once)
            {
                triggered = true;
            }
        }
    }
    
    public IEnumerator Rotate()
    {
        if(!moving)
        {
            moving = true;
            float t = 0;
            while(t < 1)
            {
               // Rotation gains dx times what t gains, and the loop ends once t reaches 1, so the
               // last frame can carry the turn slightly past dx. For example, dx 90 and rotateTime
               // 2 turn at 45 degrees per second.
               t += Time.deltaTime/rotateTime;
               target.rotation += (dx / rotateTime) * Time.deltaTime;
               yield return null;
            }

            moving = false;
        }
    }
}
