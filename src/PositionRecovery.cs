/*
 * Every LateUpdate, copies Obj's local position onto this object's local position.
 */
using UnityEngine;

public class PositionRecovery : MonoBehaviour
{
    public Transform Obj;

    void LateUpdate()
    {
        transform.localPosition = Obj.transform.localPosition;
    }
}
