using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Drives the wheels through the motors of the body's WheelJoint2D joints (one joint per wheel,
// connectedBody = the wheel). Forward turns the wheels clockwise (negative motor speed).
[System.Serializable]
public class Car2DEngineModuleBase : Car2DModuleBase
{
    [HideInInspector]
    public bool Enabled;
    // Motor speed in degrees per second at full throttle.
    public float MaxSpeed;
    public float Torque;
    // Motor torque that holds the wheels while braking.
    public float BrakeTorque = 10000;

    private List<Rigidbody2D> wheels = new List<Rigidbody2D>();
    private List<WheelJoint2D> joints = new List<WheelJoint2D>();
    private bool braked;

    // Current wheel speed (mean absolute angular velocity), compared with MaxSpeed.
    public float Speed
    {
        get
        {
            float sum = 0;
            foreach (Rigidbody2D wheel in wheels)
                sum += Mathf.Abs(wheel.angularVelocity);
            return wheels.Count > 0 ? sum / wheels.Count : 0;
        }
    }

    public void Init(List<Rigidbody2D> _wheels)
    {
        wheels = _wheels;
        joints = WheelJoints(wheels);
    }

    // The joints that hold these wheels (on the wheels' parents, connectedBody = the wheel).
    public static List<WheelJoint2D> WheelJoints(List<Rigidbody2D> wheels)
    {
        List<WheelJoint2D> found = new List<WheelJoint2D>();
        foreach (Rigidbody2D wheel in wheels)
        {
            foreach (WheelJoint2D joint in wheel.GetComponentsInParent<WheelJoint2D>())
            {
                if (joint.connectedBody == wheel)
                    found.Add(joint);
            }
        }
        return found;
    }

    // AI cars accelerate by themselves whenever the module is enabled.
    public void InitAI(List<Rigidbody2D> _wheels, float coefficient)
    {
        MaxSpeed *= coefficient;
        Torque *= coefficient;
        Init(_wheels);
        StartCourotine(AutoDrive());
    }

    IEnumerator AutoDrive()
    {
        while (true)
        {
            Move(1);
            yield return null;
        }
    }

    // dir: 1 forward, -1 backward, 0 lets the wheels roll freely.
    public void Move(float dir)
    {
        if (!Enabled || braked)
            return;
        SetMotors(dir != 0, -dir * MaxSpeed, Torque);
    }

    // Holds the wheels still (true) or releases them (false).
    public void Break(bool hold)
    {
        braked = hold;
        SetMotors(hold, 0, hold ? BrakeTorque : Torque);
    }

    // Engine upgrade: the level's top speed (CarSettings Engine[], as CarStartValue's MaxSpeed).
    public void UpdateModuleValue(float maxSpeed)
    {
        MaxSpeed = maxSpeed;
    }

    // Stronger engines for harder rivals: +10% torque a level.
    public void ChangeDifficult(int dif)
    {
        Torque *= 1 + 0.1f * dif;
    }

    private void SetMotors(bool use, float speed, float torque)
    {
        foreach (WheelJoint2D joint in joints)
        {
            JointMotor2D motor = joint.motor;
            motor.motorSpeed = speed;
            motor.maxMotorTorque = torque;
            joint.motor = motor;
            joint.useMotor = use;
        }
    }
}
