/*
 * Moves debris along an arc by running one coroutine per piece on a single host object, which the
 * instance getter creates on first use. animateScrap places and activates the piece and starts
 * Fly, which moves and spins it once a frame until its life time runs out.
 */
using System.Collections;
using UnityEngine;

// Flies debris: thrown from a point at an angle (degrees) and speed, pulled down by gravity,
// optionally tumbling, and deactivated (back to its pool) after its life time.
public class ScrapCommonLogic : MonoBehaviour
{
    private static ScrapCommonLogic _instance;
    public static ScrapCommonLogic instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject("ScrapCommonLogic").AddComponent<ScrapCommonLogic>();
            return _instance;
        }
    }

    public GameObject animateScrap(GameObject scrap, Vector2 start, float angle, float force, float lifeTime, bool rotate, float gravity)
    {
        if (scrap == null)
            return null;
        scrap.transform.position = start;
        scrap.SetActive(true);
        StartCoroutine(Fly(scrap, angle, force, lifeTime, rotate, gravity));
        return scrap;
    }

    IEnumerator Fly(GameObject scrap, float angle, float force, float lifeTime, bool rotate, float gravity)
    {
        // Angle 0 throws right and 90 straight up; for example, angle 90 with force 5 gives a
        // velocity of (0, 5).
        Vector2 velocity = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * force;
        float spin = rotate ? Random.Range(-360f, 360f) : 0;
        for (float time = 0; time < lifeTime; time += Time.deltaTime)
        {
            // gravity scales 9.81, so gravity 1 takes 9.81 units a second off the vertical speed
            // every second.
            velocity.y -= gravity * 9.81f * Time.deltaTime;
            scrap.transform.position += (Vector3)(velocity * Time.deltaTime);
            scrap.transform.Rotate(0, 0, spin * Time.deltaTime);
            yield return null;
        }
        scrap.SetActive(false);
    }
}
