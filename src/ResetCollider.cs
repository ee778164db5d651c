/*
 * Deactivates this object and logs the hit as soon as it collides with anything on the "Ground"
 * layer.
 */
using UnityEngine;

public class ResetCollider : MonoBehaviour {
    void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer ("Ground")) {
            this.gameObject.SetActive (false);
            Debug.Log ("ground!");
        }
    }
	
}
