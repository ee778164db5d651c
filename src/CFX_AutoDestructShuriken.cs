/*
 * Removes a particle effect once it has finished. Every half second it checks the ParticleSystem
 * and its children, then either deactivates or destroys the GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
    public bool OnlyDeactivate;

    void OnEnable(){
        // Deactivating the object stops its coroutines, so the check is started again each time
        // the object is enabled.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive (){
        while(true) {
            yield return new WaitForSeconds(0.5f);
            // Passing true also counts child particle systems, so the effect only ends when every
            // child has stopped.
            if(!GetComponent<ParticleSystem>().IsAlive(true)) {
                if (OnlyDeactivate) {
                    gameObject.SetActive(false);
                } else {
                    Destroy(this.gameObject);
                }
                break;
            }
        }
    }
}
