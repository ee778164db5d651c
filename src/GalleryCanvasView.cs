/*
 * Drives the level-select gallery: it gathers every CellContainer in the scene into a
 * pack-by-level grid, shows level state and highlights the active level, and turns cell clicks
 * into calls to the ILevelsController. Init must run before the other methods, because the grid,
 * the ScrollRect and the controller are all set there. SetLevelState can also open pack 5 once,
 * save progress and scroll the gallery to it. Awake, on its own, decides whether the two car
 * preview panels show as locked, unlocked or hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class GalleryCanvasView : MonoBehaviour, ILevelsView 
{
    public AnimationCurve IconAnimCurve;
    [Space(20)]
    public GameObject previewPredatorLocked;
	public GameObject previewPredatorUnLocked;
    [Space(5)]
	public GameObject previewDefenderLocked;
	public GameObject previewDefenderUnLocked;

    ILevelsController controller;
    ScrollRect scrollRect;

    public LevelGalleryModel model;

    public float animSpeed = 2f;

    /// <summary>
    /// Indexed [pack, level], so packs 0..6 and levels 0..12 fit. Cells are placed by their own
    /// Pack and Level values.
    /// </summary>
    private CellContainer[,] cells = new CellContainer[7,13];
    /// <summary>
    /// Shared with AnimateActiveCells, which rescales every entry each frame.
    /// </summary>
    List<RectTransform> objectForAnim = new List<RectTransform>();

    void Awake()
    {
        // Clicking an unlocked preview sets a PlayerPrefs flag. On later Awakes that flag sends
        // the code to the else branch, which hides the preview's whole parent.
        previewPredatorUnLocked.GetComponent<Button>().onClick.AddListener(() =>
            {
                PlayerPrefs.SetInt("levels_predator_clicked", 1);
                PlayerPrefs.Save();
                GameManager.instance.LoadLevel("CarSelect", true);
            });
        previewDefenderUnLocked.GetComponent<Button>().onClick.AddListener(() =>
            {
                PlayerPrefs.SetInt("levels_defender_clicked",1);
                PlayerPrefs.Save();
                GameManager.instance.LoadLevel("CarSelect", true);
            });

        // The predator preview unlocks on first place or mission win in pack 2, level 9. The
        // defender preview instead depends on the TournamentWon key.
        if (ProgressManager.instance.levels.Pack(2).Level(9).isFirstPlace || ProgressManager.instance.levels.Pack(2).Level(9).isMissionWin)
        {
            previewPredatorLocked.SetActive(false);
            if (!ProgressManager.instance.game.boughtCars[1] && PlayerPrefs.GetInt("levels_predator_clicked",0) == 0)
            {
                previewPredatorUnLocked.SetActive(true);
            }
            else
            { previewPredatorUnLocked.transform.parent.gameObject.SetActive(false); }
        }

        if (PlayerPrefs.HasKey("TournamentWon"))
        {
            previewDefenderLocked.SetActive(false);
            if (!ProgressManager.instance.game.boughtCars[4] && PlayerPrefs.GetInt("levels_defender_clicked",0) == 0)
            {
                previewDefenderUnLocked.SetActive(true);
            }
            else
            { previewDefenderUnLocked.transform.parent.gameObject.SetActive(false); }
        }

    }

    public void Init(ILevelsController cont)
    {
        scrollRect = gameObject.transform.parent.gameObject.GetComponent<ScrollRect>();

        // If two cells share the same Pack and Level, the one found last replaces the earlier one
        // in the grid.
        CellContainer[] cellContainers = GameObject.FindObjectsOfType<CellContainer>();
        foreach (var cell in cellContainers) 
        {
            cell.Init(OnLevelClick);
            cells[cell.Pack, cell.Level] = cell;
        }

        controller = cont;
    }

    public void SetActiveLevel(int pack, int level)
    {
        if(cells[pack,level] != null)
        {
            cells[pack,level].SetActive(true);

            // Calling this again for a level adds its objects to the list again.
            foreach (RectTransform rect in cells[pack,level].ObjectsForAnimation)
            {
                objectForAnim.Add(rect);
            }
        }
        else
        {
         Debug.LogError("cell is null"); 
        } 
    }

    public void SetLevelState(int pack, int level,bool isLocked,bool isComplete,bool star, bool mission)
    {

        if(cells[pack,level] != null )
        {
            cells[pack, level].SetState(isLocked, isComplete, star, mission);

            // TurnireShowed makes this run only once. It opens pack 5 level 1, makes it the active
            // level, and saves both the Levels and Game data before the window is shown.
            if(pack == 2 && level == 3 && isComplete && !ProgressManager.instance.game.TurnireShowed)
            {
                ProgressManager.instance.levels.Pack(5).isOpen = true;
                ProgressManager.instance.levels.Pack(5).Level(1).isOpen = true;
                AutoScroll(5,1);
                ProgressManager.instance.game.TurnireShowed = true;
                ProgressManager.instance.levels.active_pack = 5;
                ProgressManager.instance.levels.active_level = 1;
                ProgressManager.instance.Save(ProgressManager.SaveType.Levels);
                ProgressManager.instance.Save(ProgressManager.SaveType.Game);

                model.windowsView.ShowTurnireOpened();
            }
        }
        else{ Debug.LogError("cell ["+pack+","+level+"]is null");}
    }

    public void OnLevelClick(int pack, int level)
    {
        if(controller != null)
        {
            controller.OnLevelClick(pack,level);
        }
        else
        {
            Debug.LogError("controller is null");
        }
    }

    public void LoadlevelPack5(int levelnum)
    {
    }
    public void AutoScroll(int p, int l)
    {
        float position = 0f;
        // The pack is clamped to 0..6, the first dimension of the grid; the level is used as
        // given.
        p = Mathf.Clamp(p,0,6);

        position = GetLevelIconPosition(p,l);

        if (scrollRect != null) 
        {
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(position);
        }
    }

    private float GetLevelIconPosition(int pack,int level)
    {
        float position = 0f;

        float start = cells[1,5].GetComponent<RectTransform>().localPosition.x;
        float end = cells[5,5].GetComponent<RectTransform>().localPosition.x;

        float cur = cells[pack,level].GetComponent<RectTransform>().localPosition.x;


        // The offset is measured from the x of cell [1,5] and divided by the x distance to cell
        // [5,5]. For example, start -500, end 1500 and cur 500 give (500+500)/2000 = 0.5.
        // AutoScroll then clamps the result to 0..1.
        position = (cur+Mathf.Abs(start)) / Vector2.Distance(new Vector2(start,0),new Vector2(end,0));

        return position;
    }

    private IEnumerator AnimateActiveCells()
    {
        float endScale = 2f;
        float time = 0f;
        float direction = 1;

        while(true)
        {
            // Time moves back and forth between 0 and 1 at animSpeed units per second. The
            // direction flips only after time has passed a bound, so the curve is read slightly
            // outside 0..1. At the default animSpeed of 2, each sweep takes about half a second.
            if (time > 1)
            {
                direction =  -1f;
            }
            else if(time < 0)
            {
                direction = 1f;
            }

            foreach (RectTransform rect in objectForAnim)
            {
                rect.localScale = Vector3.one * IconAnimCurve.Evaluate(time);
            }
            time += Mathf.Sign(direction)*Time.deltaTime*animSpeed;
            // Waits one frame. The loop never ends, so the coroutine runs until it is stopped.
            yield return 0;
        }
    }
}
