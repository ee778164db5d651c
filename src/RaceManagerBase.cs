using System.Collections.Generic;
using UnityEngine;

// Race state shared by race managers: the cars, the finish, the race clock and the player's place.
public class RaceManagerBase : MonoBehaviour
{
	[HideInInspector]
	public Transform car;
	[HideInInspector]
	public Transform finish;
	// The player, the rivals and the finish; a car leaves the list when it is out of the race.
	[HideInInspector]
	public List<Transform> carTransforms = new List<Transform>();
	[HideInInspector]
	public int totalCars;
	[HideInInspector]
	public float timeElapsed;

	public bool isStarted { get; private set; }
	public int position { get; set; }

	private bool isOver;

	public void Init(Transform _car, Transform _finish, Transform[] enemies)
	{
		car = _car;
		finish = _finish;
		carTransforms.Clear();
		carTransforms.Add(car);
		carTransforms.AddRange(enemies);
		carTransforms.Add(finish);
		totalCars = enemies.Length + 1;
	}

	// How many entries are ahead of t (nearer the finish); with onlyCars the finish itself is not
	// counted. -1 if t is not in the race.
	public int checkPosition(Transform t, bool onlyCars)
	{
		if (!carTransforms.Contains(t))
			return -1;
		int ahead = 0;
		foreach (Transform other in carTransforms)
		{
			if (other != t && (!onlyCars || other != finish) && other.position.x > t.position.x)
				ahead++;
		}
		return ahead;
	}

	void Update()
	{
		if (!isStarted || isOver)
			return;
		// 0 when the player's car is no longer in the race.
		int place = checkPosition(car, true) + 1;
		if (place == 0)
		{
			OnLose();
			return;
		}
		timeElapsed += Time.deltaTime;

		if (place != position)
		{
			position = place;
			OnPositionChanged();
		}

		if (car.position.x >= finish.position.x)
			OnFinish();
	}

	public virtual void StartRace()
	{
		isStarted = true;
		timeElapsed = 0;
	}

	public virtual void OnFinish()
	{
		isOver = true;
	}

	public virtual void OnPositionChanged()
	{
	}

	// The player's car has left the race without finishing.
	public virtual void OnLose()
	{
		isOver = true;
	}
}
