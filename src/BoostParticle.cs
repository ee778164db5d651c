/*
 * Plays a one-shot boost effect each time the object is enabled: every listed sprite is switched
 * on at zero alpha, then fades in and back out, and some sprites also drift. Each sprite switches
 * itself off when its fade ends, which also ends its drift. A watcher coroutine disables this
 * object once none of its direct children are active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoostParticle : MonoBehaviour
{
    /// <summary>
    /// Effect_1 sprites only fade; Effect_2 sprites also drift upward from a random start;
    /// Effect_3_1 sprites drift upward and Effect_3_2 sprites drift downward.
    /// </summary>
    public List<tk2dSprite> Effect_1 = new List<tk2dSprite>();
    public List<tk2dSprite> Effect_2 = new List<tk2dSprite>();
    public List<tk2dSprite> Effect_3_1 = new List<tk2dSprite>();
    public List<tk2dSprite> Effect_3_2 = new List<tk2dSprite>();


    public void OnEnable()
    {

        Effect();

    }


    void Effect()
    {
        for (int i = 0; i < Effect_1.Count; i++)
        {
            Effect_1[i].gameObject.SetActive(true);
            // Alpha is reset to 0 so that a re-enabled effect fades in from transparent instead of
            // continuing from where the last run stopped.
            Effect_1[i].color = new Color(Effect_1[i].color.r, Effect_1[i].color.g, Effect_1[i].color.b, 0);
            StartCoroutine(Alpha(Effect_1[i]));
        }
        for (int i = 0; i < Effect_2.Count; i++)
        {
            Effect_2[i].gameObject.SetActive(true);
            Effect_2[i].color = new Color(Effect_2[i].color.r, Effect_2[i].color.g, Effect_2[i].color.b, 0);
            StartCoroutine(Alpha(Effect_2[i]));
            StartCoroutine(Pos(Effect_2[i].transform, new Vector3(0, 0.13f, 0), true));
        }
        for (int i = 0; i < Effect_3_1.Count; i++)
        {
            Effect_3_1[i].gameObject.SetActive(true);
            Effect_3_1[i].color = new Color(Effect_3_1[i].color.r, Effect_3_1[i].color.g, Effect_3_1[i].color.b, 0);
            StartCoroutine(Alpha(Effect_3_1[i]));
            StartCoroutine(Pos(Effect_3_1[i].transform, new Vector3(0, 0.13f, 0)));
        }
        for (int i = 0; i < Effect_3_2.Count; i++)
        {
            Effect_3_2[i].gameObject.SetActive(true);
            Effect_3_2[i].color = new Color(Effect_3_2[i].color.r, Effect_3_2[i].color.g, Effect_3_2[i].color.b, 0);
            StartCoroutine(Alpha(Effect_3_2[i]));
            StartCoroutine(Pos(Effect_3_2[i].transform, new Vector3(0, -0.13f, 0)));
        }
        StartCoroutine(WaitAndEnabled());
    }
    /// <summary>
    /// Runs once per frame while the object is active; when every child is inactive it disables
    /// this object, which also stops all coroutines on this component.
    /// </summary>
    IEnumerator WaitAndEnabled()
    {
        while (gameObject.activeSelf)
        {
            bool active = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    active = true;

                }
            }
            gameObject.SetActive(active);
            yield return null;
        }
    }
    IEnumerator Alpha(tk2dSprite sp)
    {
        // Alpha rises by 0.08 per frame, so from 0 it passes 1 on the 13th frame (12 steps give
        // 0.96); it then falls by the same step until it reaches 0 or below, and the sprite is
        // disabled.
        while (sp.color.a < 1)
        {
            sp.color += new Color(0, 0, 0, 0.08f);

            yield return null;
        }
        while (sp.color.a > 0)
        {
            sp.color -= new Color(0, 0, 0, 0.08f);

            yield return null;
        }
        sp.gameObject.SetActive(false);
    }
    IEnumerator Pos(Transform tr, Vector3 dir, bool random = false)
    {
        // The start is reset to the parent's origin on each run, and the step is added in world
        // units every frame, so the drift speed depends on the frame rate.
        tr.localPosition = new Vector2(0, 0);

        if (random)
            tr.position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
        while (tr.gameObject.activeSelf)
        {
            tr.position += dir;

            yield return null;
        }
    }
}
