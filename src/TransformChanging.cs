/*
 * Slides Target toward a point FinishPos away from its start once a collider on a layer in
 * CollideLayers enters the trigger. It can also play StartSound and move Target to the
 * "NonCollision" layer. Start fixes the end point, and Change moves Target each frame. isChanged
 * is set only when Change ends, so entries during the slide can start another Change.
 */
using UnityEngine;
using System.Collections;

public class TransformChanging : MonoBehaviour
{
    public enum enSound { none, col_cars, col_metal, col_stone, col_wood, appear_2 };
    public LayerMask CollideLayers;
    public Transform Target;
    public Vector3 FinishPos;
    public float _Time;
    public bool DisableLayer;
    public enSound StartSound;

    Vector3 _start, _finish;
    bool isChanged;

    void SetSound(enSound snd)
    {
        if (snd != enSound.none)
        {
            Audio.PlayAsync(snd.ToString());
        }
    }

    public void Start()
    {
        _start = Target.position;

        _finish = Target.position + FinishPos;
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if (isChanged)
            return;

        // Shift binds before &, so this tests the layer's bit of the mask. Layer 8 checks value 256.
        if ((1 << coll.gameObject.layer & CollideLayers) != 0)
        {
            SetSound(StartSound);
            StartCoroutine(Change());
            if (DisableLayer)
            {
                this.Target.gameObject.layer = LayerMask.NameToLayer("NonCollision");
            }
        }
    }

    public IEnumerator Change()
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / _Time;

            // Lerp starts from the current position, not _start, so each frame closes fraction t
            // of the remaining gap; once t passes 1, Lerp clamps and lands exactly on _finish.
            Target.transform.position = Vector3.Lerp(Target.transform.position, _finish, t);

            yield return null;
        }

        isChanged = true;
    }

    void OnDrawGizmos()
    {
        if (Target == null)
        {
            return;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawLine(Target.position, Target.position + FinishPos);
    }
}
