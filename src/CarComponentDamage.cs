using UnityEngine;

// On each damageable part of a car: a hard hit damages the part by the impact speed above
// MinImpact. A player's part that hits a rival rams it instead.
public class CarComponentDamage : MonoBehaviour
{
    public delegate void ElementDamage(byte index, float damage);
    public event ElementDamage ElementDamageEvent;

    public float MinImpact = 10f;

    private byte index;

    // index: the part's place in the health module; 255 is the hull.
    public void Init(byte _index)
    {
        index = _index;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("CarEnemy"))
        {
            Car2DController player = GetComponentInParent<Car2DController>();
            if (player != null)
                player.onRamCollide(coll);
            return;
        }
        if (coll.gameObject.CompareTag("CarMain") || coll.gameObject.CompareTag("CarMainChild"))
            return;
        float impact = coll.relativeVelocity.magnitude;
        if (impact > MinImpact && ElementDamageEvent != null)
            ElementDamageEvent(index, -(impact - MinImpact));
    }
}
