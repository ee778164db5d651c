/*
 * Calls onActivate on the linked spike when a CarMain or CarMainChild collider enters.
 */
using UnityEngine;

public class SpikeTrigger : MonoBehaviour {

    public SpikeController spike;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "CarMain" || other.transform.tag == "CarMainChild")
        {
            spike.onActivate();
        }
    }
}
