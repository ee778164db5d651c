/*
 * Swings a hinge-jointed object back and forth around its starting z angle. Update reverses the
 * joint motor once Mathf.DeltaAngle shows the angle past dx degrees on the side it is heading.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float dx = 30.0f;
    public float motorSpeed = 20.0f;
    private float startAngle;
    private float NextAngle;
    private bool isLeft;
    HingeJoint2D joint;
    JointMotor2D motor;


	void CalculateNextAngle()
	{
		// With NextAngle 10 and dx 30, 10 - 30 = -20 wraps to 340; any result below 3 becomes 359.
		NextAngle -= dx;

		if(NextAngle < 0)
		{
			NextAngle += 360;
		}

		if(NextAngle < 3)
		{
			NextAngle = 359;
		}
	}

	void Start()
	{
        startAngle = transform.eulerAngles.z;
        joint = GetComponent<HingeJoint2D>();
        motor = joint.motor;
        // JointMotor2D is a struct, so the edited copy must be written back to joint.motor to take
        // effect; the same holds at each reversal.
        motor.motorSpeed = motorSpeed;	
        joint.motor = motor;
    }

	void Update ()
	{
		if(isLeft)
		{
			if(Mathf.DeltaAngle(startAngle, transform.eulerAngles.z) > dx)
			{
				isLeft = !isLeft;
                motor.motorSpeed *= -1;
                joint.motor = motor;
            }
		}
		else
		{
			if(Mathf.DeltaAngle(startAngle, transform.eulerAngles.z) < -dx)
			{
				isLeft = !isLeft;
                motor.motorSpeed *= -1;
                joint.motor = motor;
            }
		}
	}
}
