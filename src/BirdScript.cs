/*
 * Moves a bird by Speed each physics step once it becomes visible. Its first trigger contact plays
 * Sound and switches it to falling by FallSpeed, spinning 20 degrees per step, until FallTime runs
 * out, then it is deactivated.
 */
using UnityEngine;
using System.Collections;

public class BirdScript : MonoBehaviour {

	public Vector3 Speed;
	public Vector3 FallSpeed;
	public AudioClip Sound;
	public float FallTime = 5.0f;
	
	bool isLive = true;
	void Start()
	{
		// The collider stays off until the bird is seen, so off-screen contacts do nothing.
		this.gameObject.GetComponent<Collider2D>().enabled = false;
	}
	
	void OnBecameVisible()
	{
		this.gameObject.GetComponent<Collider2D>().enabled = true;
		this.gameObject.SetActive(true);
		StartCoroutine(Move());
	}
	
	void OnBecameInvisible()
	{
		this.gameObject.GetComponent<Collider2D>().enabled = false;
		StopCoroutine(Move());
		this.gameObject.SetActive(false);
	}
	
	IEnumerator Move(){
		while (isLive) {
			transform.position += Speed;
			yield return new WaitForFixedUpdate ();
		}
		while (FallTime > 0)
		{
			FallTime -= Time.deltaTime;
			transform.position += FallSpeed;
			transform.Rotate(0,0,20);
			yield return new WaitForFixedUpdate ();
		}
		gameObject.SetActive(false);
	}
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (isLive)
			Audio.Play(Sound.name, 0.6f);
		isLive = false;
	}
}
