/*
 * Cross-fades the animator to a named state, waits for the current state's length, then
 * deactivates G_O.
 */
using UnityEngine;
using System.Collections;

public class OffObjAfterAnim : MonoBehaviour
{
    public Animator anim;
    public GameObject G_O;

    public void Deativator(string NameState) {
        StartCoroutine(wait(NameState));
    }

    IEnumerator wait(string NameState) {
        anim.CrossFade(NameState, 1f); 
        // Real time is used, so the wait still runs when time scale is zero.
        yield return new WaitForSecondsRealtime(anim.GetCurrentAnimatorStateInfo(0).length);
        G_O.SetActive(false);
    }

}
