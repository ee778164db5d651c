/*
 * Tints the Image on every tagged child with one of the inspector colors, picked from the active
 * level index. Start gathers the ChangeColorForBriffWindowTrigger children and records the current
 * pack and level. A coroutine applies the first tint after a short delay. Update then compares the
 * recorded pack and level with ProgressManager each frame and retints whenever either one differs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorForBriffWindow : MonoBehaviour
{
    [Header("Для простих рівнів")]
    public Color ForLevel;
    [Header("Для арен")]
    [Space(5)]
    public Color ForArena;
    [Header("Для рівнів з босом")]
    [Space(5)]
    public Color ForBoses;
    [Header("Для челенджів")]
    [Space(5)]
    public Color ForChelendg;
    int packStart;
    int levelStart;
    int CountsList;
    List<ChangeColorForBriffWindowTrigger> Images = new List<ChangeColorForBriffWindowTrigger>();
    private void Start()
    {
        // Alpha is forced to 1 so that a color left transparent in the inspector still shows.
        ForBoses.a = 1;
        ForChelendg.a = 1;
        ForArena.a = 1;
        ForLevel.a = 1;
        var triggers = gameObject.GetComponentsInChildren<ChangeColorForBriffWindowTrigger>();
        foreach (var item in triggers)
        {
            Images.Add(item);
        }
        // The count is fixed here, so triggers created after Start are not tinted.
        CountsList = Images.Count;
        StartCoroutine(ForStart());
        packStart = ProgressManager.instance.levels.active_pack;
        levelStart = ProgressManager.instance.levels.active_level;
    }
    IEnumerator ForStart()
    {
        // Each trigger assigns its Image in its own Start, and the delay gives those calls time to
        // run before `.Images` is read.
        yield return new WaitForSeconds(0.1f);
        // For example, active_level 9 gives ForBoses, 10 or above gives ForArena, and 0 to 8 gives
        // ForLevel.
        if (ProgressManager.instance.levels.active_level == 9)
        {
            for (int i = 0; i < CountsList; i++)
            {
                Images[i].Images.color = ForBoses;
            }
        }
        else if (ProgressManager.instance.levels.active_level > 9)
        {
            for (int i = 0; i < CountsList; i++)
            {
                Images[i].Images.color = ForArena;
            }
        }
        else
        {
            for (int i = 0; i < CountsList; i++)
            {
                Images[i].Images.color = ForLevel;
            }
        }
    }
    private void Update()
    {
        if(Images!=null)
        {
            // The colors are rewritten only when the pack or level has changed since the last
            // tint.
            if (packStart != ProgressManager.instance.levels.active_pack || levelStart != ProgressManager.instance.levels.active_level)
            {
                if (ProgressManager.instance.levels.active_level == 9)
                {
                    for (int i = 0; i < CountsList; i++)
                    {
                        Images[i].Images.color = ForBoses;
                    }
                }
                else if (ProgressManager.instance.levels.active_level > 9)
                {
                    for (int i = 0; i < CountsList; i++)
                    {
                        Images[i].Images.color = ForArena;
                    }
                }
                else
                {
                    for (int i = 0; i < CountsList; i++)
                    {
                        Images[i].Images.color = ForLevel;
                    }
                }
                // Storing the new pair means each change triggers exactly one retint.
                packStart = ProgressManager.instance.levels.active_pack;
                levelStart = ProgressManager.instance.levels.active_level;
            }
        }
        
    }
}
