/*
 * Disables its object once the attached particle system and its children have no live particles,
 * checking every half second and giving up after at most 3 seconds.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class DeactivateParticle : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        float timeLeft = 3;

        while (timeLeft > 0 && ps != null)
        {
            yield return new WaitForSeconds(0.5f);
            timeLeft -= 0.5f;
            if (!ps.IsAlive(true) || timeLeft < 0)
            {
                this.gameObject.SetActive(false);
            }
        }
        this.gameObject.SetActive(false);
        yield break;
    }
}
