/*
 * When a CarMain or CarMainChild collider enters, makes every listed body non-kinematic and
 * deactivates this object, so it acts once.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider2D))]
public class AwakePhysIfCar : MonoBehaviour {

	public List<Rigidbody2D> KinematicObjects = new List<Rigidbody2D>();
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "CarMain" || other.tag == "CarMainChild") {
		
			for(int i = 0; i < KinematicObjects.Count; i++)
			{
				KinematicObjects[i].isKinematic = false;
			}

			gameObject.SetActive(false);
		}
	}
}
