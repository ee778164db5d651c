/*
 * When a collider on a CollideLayers layer enters the trigger, grows Target by 0.2 on x and y
 * scale each frame while _Time, counted down by one per frame, stays above zero.
 */
using UnityEngine;
using System.Collections;

public class Appear : MonoBehaviour {

	public LayerMask CollideLayers;
	public Transform Target;
	public Vector3 FinishPos;
	public float _Time;
	public bool DisableLayer;
	
	Vector3 _start;
	Vector3 _finish;
	
	bool isChanged = false;
	
	public void Start ()
	{
		_start = this.Target.position;
		_finish = this.Target.position + FinishPos;
	}
	
	public void OnTriggerEnter2D(Collider2D coll)
	{
		if (isChanged)
			return;
		if (((1 << coll.gameObject.layer) & CollideLayers) != 0) {
			StartCoroutine(Change());
			if(DisableLayer)
			{Target.gameObject.layer = LayerMask.NameToLayer("NonCollision");
			}
		}
			
	}
	
	public IEnumerator Change()
	{
		while (_Time > 0) {
			Target.transform.localScale += new Vector3 (0.2f, 0.2f,0);
			_Time-=1;
			yield return null;
		}
		// Set only after the loop, so triggers during the growth still start further coroutines.
		isChanged = true;
	}
}
