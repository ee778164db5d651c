/*
 * Keeps enemy cars inactive and parked out of view until the camera comes within horizontal range
 * of them, then drops them onto the ground and lets them race. Start computes the range and runs
 * waitForCar, which waits for the player car, wraps each enemy in an AiVisibility and binds the
 * player's weapon target callbacks. Update does nothing until waitForCar sets inited. Each frame
 * it then drops cars whose AI component is disabled, switches visibility through OnVisible and
 * OnInvisible, and enables visible cars once the RaceManager reports the start. After the start it
 * also moves hidden cars forward with InvisibleMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIMove : MonoBehaviour
{
	/// <summary>
	/// Horizontal activation range, 2.5 times the camera's half-width; with orthographicSize 5 and
	/// aspect 1.6 it is 2.5 × 5 × 1.6 = 20 units.
	/// </summary>
	private float distanceToActivate;
	public List<AiVisibility> aiCars = new List<AiVisibility>();
	public GameObject mainCar;
	public System.Action<Transform> ExitTarget;
	public System.Action<Transform> EnterTarget;
	private float distance
	{
		get
		{
			return distanceToActivate;
		}
	}

	private Vector3 followerPosition;
	private RaceManager raceMgr;
	/// <summary>
	/// Set once, when RaceManager first reports isStarted; OnVisible reads it to decide whether a
	/// newly shown car drives or stays braked.
	/// </summary>
	private bool raceIsStarted;
	private bool isBonusLevel; 

	void Start()
	{
        distanceToActivate = 2.5f * Camera.main.orthographicSize * Camera.main.aspect;
		StartCoroutine(waitForCar());
	}

	bool inited;
	public IEnumerator waitForCar()
	{
		while (GameObject.FindGameObjectWithTag("CarMain") == null)
			yield return null;

		// mainCar is the main camera, not the tagged car, so every distance here is measured from
		// the camera's x.
		mainCar = Camera.main.gameObject;
		followerPosition = mainCar.transform.position;
		int lvlNum = 1;
		// The third character of the level name is read as a digit; if it is not one, TryParse
		// writes 0, so the level counts as non-bonus.
		int.TryParse(Application.loadedLevelName[2].ToString(), out lvlNum);
		isBonusLevel = lvlNum >= 4;
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("CarEnemy");
		for (int i = 0; i < enemies.Length; i++)
		{
			Car2DAIController ai = enemies[i].GetComponent<Car2DAIController>();
			if (ai != null)
			{
                AiVisibility enemy = new AiVisibility (enemies [i].transform, ai, false);
				aiCars.Add(enemy);
			}
		}
		var car= GameObject.FindGameObjectWithTag ("CarMain");
		this.raceMgr = GameObject.Find ("RaceManager").GetComponent<RaceManager>();
		// The callbacks add a car to, or remove it from, the targets of the player's weapon
		// module.
		this.ExitTarget = new System.Action<Transform> (car.GetComponent<Car2DController> ().WeaponModule.RemoveTarget);
		this.EnterTarget = new System.Action<Transform> (car.GetComponent<Car2DController> ().WeaponModule.AddTarget);
		inited = true;
	}

	void Update()
	{
		if (inited == false)
			return;

		if (Time.timeScale == 0f)
			return;

		if (mainCar != null)
		{
			followerPosition = mainCar.transform.position;
		}

		for (int i = 0; i < aiCars.Count; i++)
		{
			if (!aiCars[i].ai.enabled)
			{
				OnInvisible(aiCars[i]);
				aiCars.Remove(aiCars[i]);
				// Removing shifts later cars down one slot, so i steps back to check the car that
				// moved into slot i.
				i--;
			}
		}


		for (int i = 0; i < aiCars.Count; i++)
		{
			AiVisibility car = aiCars [i];

			if (!isBonusLevel)
			{
				// A car appears within distance and disappears only beyond distance + 10; the
				// 10-unit gap stops a car near the edge from toggling every frame.
				if (Mathf.Abs (car.transform.position.x - followerPosition.x) < distance)
				{
					if (!car.visible)
					{
						car.visible = true;
						OnVisible (car);
					}
				} 
				else if (Mathf.Abs (car.transform.position.x - followerPosition.x) > distance + 10)
				{
					//No more visible
					if (car.visible)
					{
						car.visible = false;
						OnInvisible (car);
					}
				}
			}
			else
			{
				// On bonus levels a car that was never shown appears only once the camera is more
				// than distance past it; after that it appears whenever it is within distance.
				if ((followerPosition.x - car.transform.position.x > distance && !aiCars[i].actived) ||
				    (Mathf.Abs (followerPosition.x - car.transform.position.x) < distance && aiCars [i].actived))
				{
					if (!car.visible)
					{
						car.visible = true;
						OnVisible (car);
					}
				} 
				else if (Mathf.Abs (car.transform.position.x - followerPosition.x) > distance + 10)
				{
					//No more visible
					if (car.visible)
					{
						car.visible = false;
						OnInvisible (car);
					}
				}
			}
		}


		// Until the race starts Update returns here, so hidden cars do not move.
		if (raceIsStarted == false)
		{
			if (raceMgr.isStarted)
			{
				raceIsStarted = true;
				//Activate
				for (int i = 0; i < aiCars.Count; i++)
				{
					AiVisibility car = aiCars [i];
					if (car.visible)
					{
						car.ai.Enabled = true;
						car.ai.EngineModule.Break(false);
					}
				}
			}
			else
			{
				return;
			}
		}

		for (int i = 0; i < aiCars.Count; i++)
		{
			if (isBonusLevel)
			{
                if (!aiCars[i].visible)
                {
                    // On bonus levels a hidden car moves only if it was shown before or lies more
                    // than distance + 10 behind the camera.
                    if (followerPosition.x - aiCars[i].transform.position.x > distance + 10 || aiCars [i].actived)
                        InvisibleMove(aiCars[i]);
                }
			}
			else
			{
                if (!aiCars[i].visible)
				InvisibleMove (aiCars [i]);
			}
		}
	}

	public void OnInvisible(AiVisibility car)
	{
		// The body becomes kinematic and the car is parked at y = 100 with zero rotation, which
		// InvisibleMove keeps while it is hidden.
		SetCarPhysics(car, false);
		car.ai.Enabled = false;
		car.transform.gameObject.SetActive(false);
		car.transform.position = new Vector2(car.transform.position.x, 100);
		car.transform.eulerAngles = Vector3.zero;
		if (ExitTarget != null)
			ExitTarget (car.transform);
	}

	private void InvisibleMove(AiVisibility car)
	{
		// A hidden car advances MaxSpeed × 0.007 units per second, five times that when behind the
		// camera; MaxSpeed 100 at deltaTime 0.02 gives 0.014 units, or 0.07 when behind.
		float value = 1f;
		if (mainCar != null)
		{
			if (mainCar.transform.position.x > car.transform.position.x)
				value = 5;
		}
		car.transform.position = new Vector2(car.transform.position.x + value * car.ai.EngineModule.MaxSpeed * 0.007f * Time.deltaTime, 100);
		car.transform.eulerAngles = Vector3.zero;
	}

	private void SetCarPhysics(AiVisibility car, bool enable)
	{
		car.transform.gameObject.GetComponent<Rigidbody2D>().isKinematic = !enable;
	}

	public void OnVisible(AiVisibility car)
	{
		car.transform.eulerAngles = Vector3.zero;

		car.actived = true;
		// Each ray starts 10 units below its wheel and points straight down, so it looks for the
		// ground under the parked car.
		Vector2 leftOrigin = new Vector2(car.wheels[0].position.x, car.wheels[0].position.y - 10);
		RaycastHit2D leftHit = Physics2D.Raycast(leftOrigin, -Vector2.up);
		Vector2 rightOrigin = new Vector2(car.wheels[1].position.x, car.wheels[1].position.y - 10);
		RaycastHit2D rightHit = Physics2D.Raycast(rightOrigin, -Vector2.up);

		// The vector runs from the right hit to the left hit, so flat ground gives atan2(0, -d) =
		// π and a rotation of 180 + 180 = 360, which is level.
		float angle = Mathf.Atan2((leftHit.point - rightHit.point).y, (leftHit.point - rightHit.point).x);
		if (angle == 0)
			angle = 1f;
		car.transform.eulerAngles = new Vector3(0, 0, 180 + angle * Mathf.Rad2Deg);
		float heroYDefaultOffset = 3.75f;
		// The car is placed 3.75 units above the higher of the two ground points.
		car.transform.position = new Vector2(car.transform.position.x, heroYDefaultOffset + Mathf.Max(leftHit.point.y, rightHit.point.y));

		car.ai.Enabled = raceIsStarted;
		car.ai.EngineModule.Break(!raceIsStarted);
		SetCarPhysics(car, true);
		car.transform.gameObject.SetActive(true);

		// A car that appears behind the camera gets a push to the right of mass × 3000.
		if (car.transform.position.x < mainCar.transform.position.x)
			car.transform.GetComponent<Rigidbody2D>().AddForce(car.transform.GetComponent<Rigidbody2D>().mass * new Vector2(1f, 0f) * 3000);
		
		if (EnterTarget != null)
			EnterTarget (car.transform);
    }

    /// <summary>
    /// Per-enemy state: visible tracks whether the car is currently shown, and actived records that
    /// it has been shown at least once.
    /// </summary>
    public class AiVisibility
    {
        public Transform transform;
        public Car2DAIController ai;
        public bool visible;
        public bool actived;
        public List<Transform> wheels;

        public AiVisibility(Transform t, Car2DAIController c2dai, bool vis = false)
        {
            this.transform = t;
            this.ai = c2dai;
            this.visible = vis;
            wheels = new List<Transform>();
            // Wheels are child circle colliders that are not triggers and carry their own
            // Rigidbody2D; at least two are needed, and the list is reversed if the first lies
            // right of the second, so wheels[0] is the left wheel.
            CircleCollider2D[] colliders = this.transform.gameObject.GetComponentsInChildren<CircleCollider2D>();
            for (int i = 0; i < colliders.Length; i++)
            {
                CircleCollider2D circle = colliders[i];
                if (!circle.isTrigger && circle.GetComponent<Rigidbody2D>() != null)
                {
                    wheels.Add(circle.gameObject.transform);
                }
            }
            if (this.wheels[0].transform.position.x > this.wheels[1].transform.position.x)
                this.wheels.Reverse();

            // waitForCar passes false, so every enemy starts disabled and inactive until OnVisible
            // shows it.
            this.ai.Enabled = vis;
            this.transform.gameObject.SetActive(vis);
        }
    }
}
