/*
 * When a collider on a CollideLayers layer enters the trigger, eases Target's local scale toward
 * FinishPos over about _Time seconds, then ignores later triggers.
 */
using UnityEngine;
using System.Collections;

public class Appear1 : MonoBehaviour {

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
		float t = 0F;
		while (t < 1) {
			t += Time.deltaTime / _Time;
			// Lerps from the current scale with a growing t, so each step closes more of the gap;
			// with _Time 1 and 1/60 s frames, t reaches 1 after 60 frames.
			Target.transform.localScale = Vector3.Lerp(Target.transform.localScale, FinishPos, t);
            yield return null;
		}
        isChanged = true;
	}
}
