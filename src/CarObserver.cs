using UnityEngine;

// On the player's car: counts the car's turning since its wheels last touched the ground and
// reports each full turn as a flip (1 forward, clockwise; -1 backward).
public class CarObserver : MonoBehaviour
{
    // Percent of the nitro barrel a flip gives.
    public static float NitroForFrontFlip = 30f;
    public static float NitroForBackFlip = 20f;

    public delegate void Flip(int dir);
    public event Flip OnFlipevent;

    private float lastAngle;
    private float turned;

    void Start()
    {
        lastAngle = transform.eulerAngles.z;
        foreach (WheelComponent wheel in GetComponentsInChildren<WheelComponent>())
            wheel.WheelCollisEvent += OnWheelCollision;
    }

    void OnWheelCollision(Collision2D coll, bool enter)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
            turned = 0;
    }

    void Update()
    {
        float angle = transform.eulerAngles.z;
        turned += Mathf.DeltaAngle(lastAngle, angle);
        lastAngle = angle;
        if (Mathf.Abs(turned) < 360f)
            return;
        int dir = turned < 0 ? 1 : -1;
        turned += dir * 360f;
        if (OnFlipevent != null)
            OnFlipevent(dir);
    }
}
