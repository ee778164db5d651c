/*
 * Runs the level-selection gallery screen. On enable it loads the gallery canvas scene additively.
 * Start then loads the windows canvas, waits one frame, wires both views back to this controller,
 * scrolls to the active level, sets every icon's state and fades the screen in from black. Level
 * clicks go through GoToLevel, which sets up the car and tournament flag for pack 5, offers the
 * unlock purchase for locked levels, loads the first level directly or shows the to-do window. All
 * progress is read from and written to the ProgressManager singleton's levels and game data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SerializableClasses;
using Lorvizo.DebugModule;
using Lorvizo.DebugModule.DebugWindows;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LevelGalleryModel : MonoBehaviour, ILevelsController
{
    private ILevelsView view;
    [HideInInspector] public ILevelsWindowsView windowsView;

    public Image alpha;

    private void OnEnable()
    {
        // Multi-touch is off only while the gallery is enabled; OnDisable turns it back on.
        Input.multiTouchEnabled = false;
        Application.LoadLevelAdditive("LevelsViewCanvas");
    }

    private void OnDisable()
    {
        Input.multiTouchEnabled = true;
    }

    private IEnumerator Start()
    {
        GameManager.instance.OnStateChange(GameManager.gameState.Levels);
        // Pack 1 level 1 is forced open on every entry, so at least one level is always playable.
        ProgressBase<ProgressManager>.instance.levels.Pack(1).Level(1).isOpen = true;

        Application.LoadLevelAdditive("LevelsViewCanvasWindows");
        // Waits one frame so the objects of the additively loaded scene exist before
        // FindObjectOfType looks for them.
        yield return 0;
        GameObject windowsObject = FindObjectOfType<GalleryCanvasViewWindows>().gameObject;
        windowsView = (ILevelsWindowsView) windowsObject.GetComponent(typeof(ILevelsWindowsView));
        windowsView.Init(this);
        // 72 is 6 packs times 12 levels, the same range that totalCups and totalStars loop over.
        windowsView.SetCupsStar(totalCups + "/72", totalStars + "/72");

        GalleryCanvasView galleryView = FindObjectOfType<GalleryCanvasView>();
        galleryView.model = this;
        view = (ILevelsView) galleryView.gameObject.GetComponent(typeof(ILevelsView));
        view.Init(this);

        view.AutoScroll(ProgressBase<ProgressManager>.instance.levels.active_pack,
            ProgressBase<ProgressManager>.instance.levels.active_level
        );

        RefreshLevelsIcon();
        // Pack-then-level order means SetActiveLevel gets the open, incomplete levels in the same
        // order as in RefreshLevelsIcon.
        for (int i = 1; i <= 6; i++)
        {
            for (int j = 1; j <= 12; j++)
            {
                if (ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isOpen &&
                    !ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isComplete)
                {
                    view.SetActiveLevel(i, j);
                }
            }
        }
        if (DailyBonus.isAvailable()) {
            // Waits half a second of unscaled time before showing the daily bonus, so the delay
            // still runs when the time scale is zero.
            float t = .5f;
            while (t>0f) {
                t -= Time.unscaledDeltaTime;
                yield return 0;
            }
            DailyBonusCanvasModel.Show();
        }
        // When a daily bonus is shown, the fade-in starts only after the half-second delay.
        StartCoroutine(ShowLevels());
    }

    public IEnumerator ShowLevels()
    {
        float t = 0;
        // The fade takes about one second of unscaled time, for example t = 0.5 gives a
        // half-transparent black overlay. Lerp clamps t, so overshooting 1 leaves the overlay
        // fully clear.
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime;
            alpha.color = Color.Lerp(Color.black, Color.clear, t);
            yield return null;
        }
    }

    void ILevelsController.OnLevelClick(int pack, int level)
    {
        GoToLevel(pack, level);
    }

    public void OnPurchaseClick()
    {
        Audio.PlayAsync("btn_push");
        // A successful purchase calls OpenAll. In debug mode a modal also offers OpenAll without
        // any purchase.
        InAppManager.instance.Purchase(InAppSettings.Purchases.OpenAllLevelsAnd, OpenAll);
        if (DebugFacade.isDebug) {
            ModalWindow.instance.Show("Debug buy all levels", new ButtonInfo("Buy", OpenAll, -1));
        }
    }

    public void OnBackClick()
    {
        Audio.PlayAsync("btn_push");
        GameManager.instance.LoadLevel("Locations", true);
    }

    private int totalCups {
        get {
            int cups = 0;
            for (int i = 1; i <= 6; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    cups += ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isFirstPlace?1:0;
                }
            }
            return cups;
        }
    }

    private int totalStars {
        get {
            int stars = 0;
            for (int i = 1; i <= 6; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    stars += ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isMissionWin ? 1 : 0;
                }
            }
            return stars;
        }
    }

    /// <summary>
    /// Gives the configured cup count for packs 1 to 4 and 0 for any other pack.
    /// </summary>
    private int needCupsWithBoss(int pack)
    {
        switch (pack)
        {
            case 1:
                return PriceConfig.instance.levelsGallery.location1BossCups;
            case 2:
                return PriceConfig.instance.levelsGallery.location2BossCups;
            case 3:
                return PriceConfig.instance.levelsGallery.location3BossCups;
            case 4:
                return PriceConfig.instance.levelsGallery.location4BossCups;
            default:
                return 0;
        }
    }


    private void GoToLevel(int pack, int level)
    {
        ProgressManager.Levels levelsData = ProgressBase<ProgressManager>.instance.levels;
        // The current car is stored in RealActiveCar unless car 4 is already active, so the else
        // branch below can restore the player's own choice.
        if (ProgressBase<ProgressManager>.instance.game.activeCar != 4)
        {
            ProgressBase<ProgressManager>.instance.game.RealActiveCar = ProgressBase<ProgressManager>.instance.game.activeCar;
        }


        // For an open pack 5 level while car 4 is not bought, car 4 is assigned, the tournament
        // flag is set and the active pack and level are written straight to the singleton.
        if (pack == 5 && levelsData.Pack(5).Level(level).isOpen && !ProgressBase<ProgressManager>.instance.game.boughtCars[4])
        {
            Audio.PlayAsync("btn_push");
            ProgressBase<ProgressManager>.instance.game.activeCar = 4;
            ProgressBase<ProgressManager>.instance.levels.active_level = (byte) level;
            ProgressBase<ProgressManager>.instance.levels.isTurnire = true;
            ProgressBase<ProgressManager>.instance.levels.active_pack = 5;
        }
        else
        {
            ProgressBase<ProgressManager>.instance.levels.isTurnire = false;
            ProgressBase<ProgressManager>.instance.game.activeCar = ProgressBase<ProgressManager>.instance.game.RealActiveCar;
        }

        var prog = levelsData.Pack(pack).Level(level);
        if (!prog.isOpen)
        {
            Audio.PlayAsync("access_denied");
            
            var price = string.Empty;
            price = InAppManager.instance.GetPrice(InAppSettings.Purchases.OpenAllLevelsAnd);
            // If the store returns no price (null or empty), the default price from PriceConfig is
            // shown instead.
            price = string.IsNullOrEmpty(price)? PriceConfig.instance.levelsGallery.openAllDefaultPrice:price;
            windowsView.ShowBuyPack(price);
            return;
        }

        Audio.PlayAsync("btn_push");
        // Until level 2 is unlocked, level 1 skips the to-do window and loads "1_" plus the
        // baseLevel of the first config level.
        if (pack==1 && level == 1 && !levelsData.Pack(1).Level(2).isOpen)
        {
            string path = "1_" + Config.Load<GameData>("LevelData").packs[0].levels[0].baseLevel;
            GameManager.instance.LoadLevel(path, true);
        }
        else
        {
            levelsData.active_pack = (byte) pack;
            levelsData.active_level = (byte) level;
            ProgressBase<ProgressManager>.instance.levels = levelsData;

            var comp = FindObjectOfType<GalleryCanvasViewWindows>();

            // Pack and level are 1-based and the config arrays are 0-based, so pack 2 level 3
            // reads packs[1].levels[2].
            if (comp != null) comp.ShowToDo(Config.Load<GameData>("LevelData").packs[pack - 1].levels[level - 1]);
        }
    }

    public void ForNemezis()
    {
        // Goes through the view's click handler for pack 5 level 1 rather than calling GoToLevel
        // directly.
        view.OnLevelClick(5, 1);
    }

    public void RefreshLevelsIcon()
    {
        for (byte j = 1; j <= 6; j++)
        {
            for (byte i = 1; i <= 12; i++)
            {
                var isOpen = ProgressBase<ProgressManager>.instance.levels.Pack(j).Level(i).isOpen;
                var isComplete = ProgressBase<ProgressManager>.instance.levels.Pack(j).Level(i).isComplete;
                var isMissionWin = ProgressBase<ProgressManager>.instance.levels.Pack(j).Level(i).isMissionWin;
                var isFirstPlace = ProgressBase<ProgressManager>.instance.levels.Pack(j).Level(i).isFirstPlace;

                // Completing pack 5 level 9 grants car 4 once. The BonusCarAdded flag stops the
                // grant from repeating on later refreshes, and the game data is saved at once.
                if (j == 5 && i == 9  && isComplete && !ProgressBase<ProgressManager>.instance.game.BonusCarAdded)
                {
                    ProgressBase<ProgressManager>.instance.game.boughtCars[4] = true;
                    ProgressBase<ProgressManager>.instance.game.BonusCarAdded = true;
                    ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);
                }

                // The view takes a locked flag, so the open state is passed inverted.
                view.SetLevelState(j, i, !isOpen, isComplete, isMissionWin, isFirstPlace);
                if (ProgressBase<ProgressManager>.instance.levels.Pack(j).Level(i).isOpen &&
                    !ProgressBase<ProgressManager>.instance.levels.Pack(j).Level(i).isComplete)
                {
                    view.SetActiveLevel(j, i);
                }
            }
        }
    }

    private void OpenAll()
    {
        ProgressBase<ProgressManager>.instance.OpenAllLevels();
        AnalyticsManager.LogEvent("premium shop", "levels", Utilities.LastAvailableLevelGlobalString(), -1);
        // Icons are refreshed to the newly unlocked state before the congratulations window
        // appears.
        RefreshLevelsIcon();
        windowsView.ShowCongrats();
    }
}
