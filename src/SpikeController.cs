/*
 * A spike on a slider joint that SpikeTrigger raises. onActivate drives the motor at -speed, and
 * the spike damages the player on contact only while moving up. With loop set, reaching the upper
 * limit or hitting the car reverses the motor. Reaching the lower limit clears isFly so the spike
 * can fire again.
 */
using UnityEngine;

public class SpikeController : MonoBehaviour {

    Car2DController _carMain;
    Car2DController carMain { get { if (_carMain == null) { _carMain = RaceManager.instance.carController; } return _carMain; } }

    public int speed = 100;
    public int force = 10000;
    public int damage = 10;
    public bool loop = true;

    public SliderJoint2D slider;
    JointMotor2D motor;

    bool isFly = false;
    bool moveUp = false;

    public enum enSound
    {
        none,
        game_gate,
        exp_volcano
    }
    public enSound SoundType;

    public  void onActivate()
    {
        // isFly blocks a new activation until the spike is back at the lower limit.
        if (isFly)
            return;
        MoveUp();
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (!moveUp)
            return;

        if (col.transform.tag == "CarMain" || col.transform.tag == "CarMainChild")
        {
            if (carMain != null)
            {
                carMain.HealthModule.ChangeHealth(-damage);
            }

            if(loop)
                MoveDown();
        }
    }

    void Update()
    {
        if (transform.localPosition.y >= (slider.connectedAnchor.y + slider.limits.min))
        {
            onUpper();
        }
        if (transform.localPosition.y <= (slider.connectedAnchor.y - slider.limits.max))
        {
            onLower();
        }
    }

    void MoveUp()
    {
        moveUp = isFly = true;

        // JointMotor2D is a struct, so it is assigned back to slider.motor for the change to
        // apply.
        motor.motorSpeed = -speed;
        motor.maxMotorTorque = force;
        slider.motor = motor;

        SetSound(SoundType);
    }

    void MoveDown()
    {
        moveUp = false;

        motor.motorSpeed = speed;
        motor.maxMotorTorque = force;
        slider.motor = motor;
    }

    void onUpper()
    {
       if(loop)
        MoveDown();
    }

    void onLower()
    {
        isFly = false;
		
    }

    void SetSound(enSound snd)
    {
        if (GameManager.instance.currentState == GameManager.gameState.ToDoList) return;
        
        if (!snd.Equals(enSound.none))
        {
            Audio.PlayAsync(snd.ToString());
        }
    }
}
