using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A boost (turbo, nitro, jump): while used it drains its barrel and pushes every body of the car
// along the car's heading turned by Angle.
[System.Serializable]
public class Car2DPowerModuleBase : Car2DModuleBase, IPowerModule
{
    [HideInInspector]
    public bool Enabled;
    public Barrel barrel = new Barrel();
    // Acceleration given to each body while used.
    public float Power;
    // Degrees between the car's heading and the push.
    public float Angle;

    // The first body is the car's body; its heading sets the push direction.
    private List<Rigidbody2D> bodies = new List<Rigidbody2D>();
    private bool isAI;

    public bool isUsed
    {
        get { return barrel.isUse; }
    }

    public void Init(List<Rigidbody2D> _bodies)
    {
        bodies = _bodies;
        // Pushing runs before the barrel's drain each frame, so the last charge still pushes.
        StartCourotine(Powering());
        barrel.Start();
    }

    // AI cars fire the boost by themselves each time the barrel is full.
    public void InitAI(List<Rigidbody2D> _bodies, float coefficient)
    {
        isAI = true;
        Power *= coefficient;
        Init(_bodies);
    }

    public void UsePower(bool _isUse)
    {
        barrel.Use(_isUse && Enabled && barrel.Value > 0);
    }

    // Adds a percent of the barrel's maximum.
    public void Increase(float percent)
    {
        barrel.Increase(percent);
    }

    // Turbo upgrade: the level's barrel size (CarSettings Turbo[], as CarStartValue's MaxValue),
    // full at the start.
    public void UpdateModuleValue(float maxValue)
    {
        barrel.MaxValue = barrel.Value = maxValue;
    }

    public void ChangeDifficult(int dif)
    {
        Power *= 1 + 0.1f * dif;
    }

    // One frame of push.
    public virtual void UsePowerImmediately()
    {
        Vector2 dir = Quaternion.Euler(0, 0, Angle) * bodies[0].transform.right;
        foreach (Rigidbody2D body in bodies)
            body.AddForce(dir * Power * body.mass);
    }

    IEnumerator Powering()
    {
        while (true)
        {
            if (isAI && !isUsed && barrel.MaxValue > 0 && barrel.Value >= barrel.MaxValue)
                UsePower(true);
            if (isUsed)
            {
                if (Enabled && barrel.Value > 0)
                    UsePowerImmediately();
                else
                    UsePower(false);
            }
            yield return null;
        }
    }
}
