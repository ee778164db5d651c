using UnityEngine;

// On each wheel: reports its contacts (true when a contact begins, false while it lasts).
public class WheelComponent : MonoBehaviour
{
    public delegate void WheelCollision(Collision2D coll, bool enter);
    public event WheelCollision WheelCollisEvent;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (WheelCollisEvent != null)
            WheelCollisEvent(coll, true);
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (WheelCollisEvent != null)
            WheelCollisEvent(coll, false);
    }
}
