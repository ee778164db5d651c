using System.Collections;
using UnityEngine;

/// <summary>
/// Disables this gameObject once none of its childs renderers are visible
/// </summary>
public class DisableOnInvisible : MonoBehaviour
{
  /// <summary>
  /// Renderers to watch for visibility
  /// </summary>
  public Renderer[] rends;

  void OnEnable()
  {
    // Children are searched only when no renderers were assigned; if none are found, no check runs
    // and the object stays active.
    if (rends == null)
    {
      //cache renderers on first enabling
      rends = gameObject.GetComponentsInChildren<Renderer>();
      if (rends == null || rends.Length == 0) return;//a bit of size optimization
    }
    StartCoroutine(CheckDestroyedElementsVisibility());
  }
  IEnumerator CheckDestroyedElementsVisibility()
  {
    while (true)
    {
        //we're checking every 4th frame
      yield return null;
      // Two yields before and two after the test give one check every four frames.
      yield return null;
      // TrueForAll is true for an empty array, so an assigned empty array disables the object at
      // the first check.
      if (System.Array.TrueForAll(rends, r => !r.isVisible))
      {
          //none of the rends are visible, disable ourselves
        gameObject.SetActive(false);
        yield break;
      }
      yield return null;
      yield return null;
    }
  }
}
