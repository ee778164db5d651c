/*
 * Wrecks an object when the player car's child collider hits it: swaps the sprite, disables the
 * collider, plays an explosion and a crash sound, at most once.
 */
using UnityEngine;

public class CarDestroy : MonoBehaviour {

	tk2dSprite Body;
	Collider2D Box;
    public bool OnlyCarDestroy;

    bool isCarDestroyed;

	public void Start()
	{
		Body = this.gameObject.GetComponent<tk2dSprite>();
		Box = this.gameObject.GetComponent<Collider2D>();
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll == null || coll.gameObject == null)
			return;
		if (!coll.gameObject.CompareTag("CarMainChild")) return;
		// With OnlyCarDestroy off, a hit counts only above relative speed 5.
		if ((coll.gameObject.CompareTag("CarMainChild") && OnlyCarDestroy)||(!OnlyCarDestroy && coll.relativeVelocity.magnitude> 5))
        {
            if (isCarDestroyed) return;
            Destruct();

            isCarDestroyed = true;
        }
	}
	
	void Destruct()
	{
		string sname = Body.CurrentSprite.name;
		// Replaces the sprite name's last character with '1', so "rock_0" becomes "rock_1".
		sname = sname.Remove(sname.Length - 1) + '1';
		Body.SetSprite(sname);
		Box.enabled = false;
		Pool.Animate(this.gameObject.GetComponent<ObjectActor>().explosion, transform.position, null);
		Audio.PlayAsync("crash_car1");
	}
}
