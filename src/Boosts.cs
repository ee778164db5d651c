/*
 * A pickup that, when a CarMainChild collider touches it, disables its own collider and, only if
 * the race has started, passes its type, Cost and transform to RaceManager.
 */
using UnityEngine;

public class Boosts : MonoBehaviour {
    public enum enBoost
    {
        Coin,
        Health,
        Nitro,
        Rocket
    }
	public enBoost BoostType;
	public float Cost;

	public void OnTriggerEnter2D (Collider2D coll)
    {
		if(coll.gameObject.CompareTag("CarMainChild"))
		{
            Activate();
        }
	}
	
	public void Start()
	{
		ShadowPool.Add(transform, 0.75f);
	}
	
	public void Activate()
	{
		this.GetComponent<Collider2D>().enabled = false;
		if(RaceManager.instance.isStarted)
			RaceManager.instance.AddBoost(BoostType, Cost, transform);
	}
}
