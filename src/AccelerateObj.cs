using UnityEngine;
using System;

public class AccelerateObj: MonoBehaviour 
{
	public float delta;
	private float _startPos; //car position

	private void Start()
	{
		_startPos = transform.position.x;
	}

	//this method changes car position every frame
	private void Update()
	{
		transform.position = new Vector3(_startPos + (float)Decimal.Round((decimal)Input.acceleration.x, 2) * delta, transform.position.y);
	}
}
