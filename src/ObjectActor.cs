using UnityEngine;

// A breakable object: every hard hit takes one Health; at none left it bursts into its scrap with
// its explosion and is gone. Obstacles broken by the player count for the race.
public class ObjectActor : MonoBehaviour
{
    public float Health = 1;
    public Pool.Scraps scrap;
    public Pool.Explosion explosion;
    public string sound;

    // Slower hits do no harm.
    public float MinImpact = 5f;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (Health <= 0 || coll.relativeVelocity.magnitude < MinImpact)
            return;
        Health--;
        if (Health <= 0)
            Break(coll.gameObject.CompareTag("CarMainChild") || coll.gameObject.CompareTag("CarMain"));
    }

    private void Break(bool byPlayer)
    {
        if (explosion != Pool.Explosion.none)
            Pool.Animate(explosion, transform.position);
        if (scrap != Pool.Scraps.none)
        {
            for (int i = 0; i < 4; i++)
                Pool.Scrap(scrap, transform.position, Random.Range(30f, 150f), Random.Range(2f, 6f), Random.Range(0.5f, 1.5f));
        }
        if (!string.IsNullOrEmpty(sound))
            Audio.PlayAsync(sound);
        if (byPlayer)
            RaceManager.instance.obstaclesCrashed++;
        ObjectsActivator.activator.DestroyedTransform(transform);
        gameObject.SetActive(false);
    }
}
