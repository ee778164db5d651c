/*
 * On collision with the player or an enemy car, plays the vulcano explosion one unit right of the
 * parent on Decor_Near.
 */
using UnityEngine;

public class VulcanoBang : MonoBehaviour {

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.transform.tag == "CarMain" || coll.transform.tag == "CarMainChild" || coll.transform.tag == "CarEnemy")
        {
            Pool.Animate(Pool.Explosion.vulcano, transform.parent.position + new Vector3(1, 0), "Decor_Near");

        }
    }
}
