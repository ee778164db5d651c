using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Masses, springs (the suspension of the body's WheelJoint2D joints), wheel grip and air rotation.
[System.Serializable]
public class Car2DSuspensionModuleBase : Car2DModuleBase
{
    [HideInInspector]
    public bool Enabled;
    // A bought car on a menu stand shakes like an idling engine.
    [HideInInspector]
    public bool isShake;
    public float BodyMass;
    public float WheelMass;
    public float SpringMass;
    public float Distance;
    public float Frequency;
    public float Damping;
    public float WheelsFriction;
    // Change of angular velocity a second at full rotation input.
    public float RotationAcceleration;

    private float maxFriquency;
    private Rigidbody2D body;
    private List<Rigidbody2D> wheels = new List<Rigidbody2D>();
    private List<WheelJoint2D> joints = new List<WheelJoint2D>();

    // Absorber upgrade: the springs get at least this frequency.
    public float MaxFriquency
    {
        get { return maxFriquency; }
        set { maxFriquency = value; ApplySprings(); }
    }

    public void Init(Rigidbody2D _body, List<Rigidbody2D> _wheels)
    {
        body = _body;
        wheels = _wheels;
        body.mass = BodyMass;
        foreach (Rigidbody2D wheel in wheels)
        {
            wheel.mass = WheelMass;
            // Each wheel gets its own material, so grip changes stay on this car.
            PhysicsMaterial2D material = new PhysicsMaterial2D();
            material.friction = WheelsFriction;
            wheel.GetComponent<Collider2D>().sharedMaterial = material;
        }
        joints = Car2DEngineModuleBase.WheelJoints(wheels);
        ApplySprings();
        StartCourotine(Shaking());
    }

    public void InitAI(Rigidbody2D _body, List<Rigidbody2D> _wheels, float coefficient)
    {
        RotationAcceleration *= coefficient;
        Init(_body, _wheels);
    }

    // dir from -1 (clockwise) to 1 (counterclockwise).
    public void Rotate(float dir)
    {
        if (!Enabled)
            return;
        body.angularVelocity += dir * RotationAcceleration * Time.deltaTime;
    }

    // Wheel upgrade: grip is WheelsFriction times coefficient, at least min.
    public void SetFrictionCoeficient(float coefficient, float min)
    {
        foreach (Rigidbody2D wheel in wheels)
            wheel.GetComponent<Collider2D>().sharedMaterial.friction = Mathf.Max(WheelsFriction * coefficient, min);
    }

    public void ChangeDifficult(int dif)
    {
        RotationAcceleration *= 1 + 0.1f * dif;
    }

    private void ApplySprings()
    {
        foreach (WheelJoint2D joint in joints)
        {
            JointSuspension2D spring = joint.suspension;
            spring.frequency = Mathf.Max(Frequency, maxFriquency);
            spring.dampingRatio = Damping;
            joint.suspension = spring;
        }
    }

    IEnumerator Shaking()
    {
        float offset = 0;
        while (body != null)
        {
            float next = isShake ? Mathf.Sin(Time.time * 50f) * 0.03f : 0;
            // A car that does not shake is left alone (no transform write each frame).
            if (next != offset)
            {
                body.transform.position += Vector3.up * (next - offset);
                offset = next;
            }
            yield return null;
        }
    }
}
