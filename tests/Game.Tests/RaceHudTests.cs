/*
 * Drives race scenes built by RaceRig through the HUD and window canvases. It covers the briefing
 * and booster offer, the countdown, live labels, pause, restart and exit, results and payouts, the
 * revive window, the rating and mail links, and the lost-level record. Race() builds a scene, then
 * edits the loaded CanvasHUD and CanvasWindow prefabs while EngineHost.MakingTemplates is set.
 * Finish() moves the car past the line and steps frames while capturing the log. Tests read the
 * HUD, windows and game state through static instances, so each read reflects whichever race was
 * built last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class RaceHudTests
{
    // A race scene from RaceRig, its prefabs completed as the editor holds them: the countdown
    // hidden until it runs, the position label in its own panel, captions on the window buttons,
    // Animators on the result buttons.
    static RaceManager Race(int pack, int level, Action<ProgressManager> progress = null)
    {
        var rm = RaceRig.Build(pack, level, 0, progress);
        var view = Resources.Load<GameObject>("CanvasHUD").GetComponent<InterfaceView>();
        var windows = Resources.Load<GameObject>("CanvasWindow").GetComponent<CanvasWindows>();
        // The countdown pieces start hidden so the countdown test can watch them appear one by
        // one.
        view.StartCountPanel.SetActive(false);
        view.GoSprite.gameObject.SetActive(false);
        Array.ForEach(view.CountSprite, c => c.SetActive(false));
        EngineHost.MakingTemplates = true;
        view.positionLable.transform.SetParent(Go("PositionPanel", view.transform, typeof(RectTransform)).transform);
        // Every public Button field of CanvasWindows, found by reflection, gets a child Text named
        // Caption.
        foreach (var f in typeof(CanvasWindows).GetFields())
            if (f.GetValue(windows) is Button b)
                Go("Caption", b.transform, typeof(Text));
        windows.ResultResume.gameObject.AddComponent<Animator>();
        windows.ResultRestart.gameObject.AddComponent<Animator>();
        EngineHost.MakingTemplates = false;
        return rm;
    }

    // Crosses the finish line and waits through the result screen's count-up; returns the log.
    static string Finish(RaceManager rm) => Logged(() =>
    {
        // Puts the car 5 units past the finish line, then 300 frames let the result count-up end.
        rm.car.position = new Vector3(RaceRig.FinishX + 5, 0, 0);
        EngineHost.Frames(300);
    });

    /// <summary>
    /// These shorthands are read again on each use, so they follow the latest race.
    /// </summary>
    static InterfaceView Hud => InterfaceModel.instance.view;
    static CanvasWindows Windows => CanvasWindows.instance;
    static GameManager.gameState State => GameManager.instance.currentState;
    static NoVideoAvailable NoVideoPopup => UnityEngine.Object.FindObjectOfType<NoVideoAvailable>();

    [Fact]
    public void BriefingShowsTheMissionThenStartsOrOffersTheBooster()
    {
        Race(1, 2);
        EngineHost.Frames(6);
        // Level 1-2 is a flip mission in the first location, so the flip images and a 0/2 target
        // show, and with no earlier loss the countdown begins.
        Assert.True(Windows.MissionImages.Flips.activeSelf);
        Assert.False(Windows.MissionImages.Coins.activeSelf);
        Assert.True(Windows.LocationsImages[0].activeSelf);
        Assert.False(Windows.LocationsImages[1].activeSelf);
        Assert.True(Hud.MissionProgressIcon.Flips.activeSelf);
        Assert.Equal("0/2", Hud.MissionProgressLabel.text);
        Assert.Equal(GameManager.gameState.StartCounting, State);

        // Lost last time: the booster offer waits; its video is not there, declining starts.
        Race(1, 2, p => LevelBooster.LevelLose(1, 2));
        EngineHost.Frames(6);
        Assert.Equal(GameManager.gameState.ToDoList, State);
        Assert.True(Windows.watchAdBoosterAnimator.gameObject.activeSelf);
        // The rocket count is taken before the video attempt. With no video the popup appears, the
        // briefing stays and the count is unchanged.
        float rockets = RaceManager.instance.carController.WeaponModule.barrel.Value;
        Windows.ShowBoosterVideo();
        EngineHost.Frames(2);
        Assert.NotNull(NoVideoPopup);
        Assert.Equal(GameManager.gameState.ToDoList, State);
        Assert.Equal(rockets, RaceManager.instance.carController.WeaponModule.barrel.Value);
        // Declining hides the offer and starts the countdown.
        Windows.HideBoosterVideoAd();
        EngineHost.Frames(2);
        Assert.False(Windows.watchAdBoosterAnimator.gameObject.activeSelf);
        Assert.Equal(GameManager.gameState.StartCounting, State);

        // The tutorial race 1-1 starts by itself even after a loss.
        Race(1, 1, p => LevelBooster.LevelLose(1, 1));
        EngineHost.Frames(6);
        Assert.Equal(GameManager.gameState.StartCounting, State);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CountingInShowsThreeTwoOneGoThenReleasesTheCar()
    {
        var rm = Race(1, 2);
        EngineHost.Frames(6);
        var shown = new List<int>();
        // Wheel motors stay on through the countdown and are all off once GO! shows.
        var joints = rm.car.GetComponentsInChildren<WheelJoint2D>();
        Assert.All(joints, j => Assert.True(j.useMotor));
        for (int i = 0; i < 300 && !Hud.GoSprite.gameObject.activeSelf; i++)
        {
            EngineHost.Frame();
            int n = Array.FindIndex(Hud.CountSprite, s => s.activeSelf);
            // Records each newly active countdown sprite once, so the order 0, 1, 2 is checked
            // without counting frames.
            if (n >= 0 && (shown.Count == 0 || shown[^1] != n)) shown.Add(n);
        }
        Assert.Equal(new[] { 0, 1, 2 }, shown);
        Assert.Equal("GO!", Hud.GoSprite.text);
        Assert.All(joints, j => Assert.False(j.useMotor));
        Assert.Equal(GameManager.gameState.StartCounting, State);
        // About 1.3 s after GO! the panel hides and the race begins with camera zoom 14, and a few
        // frames later the race manager reports started.
        EngineHost.RunSeconds(1.3f);
        Assert.False(Hud.StartCountPanel.activeSelf);
        Assert.Equal(GameManager.gameState.Race, State);
        Assert.Equal(14, Camera.main.GetComponent<CarFollow>().zoom.ZoomOnSpeed);
        EngineHost.Frames(3);
        Assert.True(rm.isStarted);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LiveHudFollowsPlaceMissionCoinsAndBonusMessages()
    {
        // Extra controls without tilt or left hand show only the extra layout.
        var rm = Race(1, 8, p => { p.settings.isTilt = false; p.settings.isLeftHanded = false; p.settings.isExtraControlls = true; });
        RaceRig.RunToStart();
        Assert.True(Hud.ExtraControlls.activeSelf);
        Assert.False(Hud.LeftHandControlls.activeSelf || Hud.RightHandControlls.activeSelf || Hud.TiltControlls.activeSelf);
        Assert.Equal("3/3", Hud.positionLable.text);
        Assert.Equal(Color.white, Hud.positionLable.color);

        // Moving the car 200 units ahead takes first of three, shown in green.
        rm.car.position = new Vector3(200, 0, 0);
        EngineHost.Frame();
        Assert.Equal("1/3", Hud.positionLable.text);
        Assert.Equal(Color.green, Hud.positionLable.color);

        // Coins count on the HUD and toward level 8's 40-coin mission, and reaching 40 turns the
        // label green.
        rm.AddBoost(Boosts.enBoost.Coin, 15);
        Assert.Equal("15", Hud.Coin.text);
        Assert.Equal("15/40", Hud.MissionProgressLabel.text);
        rm.AddBoost(Boosts.enBoost.Coin, 25);
        Assert.Equal("40/40", Hud.MissionProgressLabel.text);
        Assert.Equal(Color.green, Hud.MissionProgressLabel.color);

        // A kill posts a Kill message that is hidden again within 1.2 s.
        rm.OnEnemyKill();
        EngineHost.Frame();
        var label = Hud.massagesParent.GetComponentInChildren<Text>();
        Assert.Equal("Kill", label.text);
        Assert.True(label.gameObject.activeSelf);
        EngineHost.RunSeconds(1.2f);
        Assert.False(label.gameObject.activeSelf);

        // Left-handed without tilt: the left-hand layout alone.
        Race(1, 8, p => { p.settings.isTilt = false; p.settings.isLeftHanded = true; p.settings.isExtraControlls = true; });
        RaceRig.RunToStart();
        Assert.True(Hud.LeftHandControlls.activeSelf);
        Assert.False(Hud.RightHandControlls.activeSelf || Hud.TiltControlls.activeSelf || Hud.ExtraControlls.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HudCountsDownTimeMissionsAndShowsChallengeProgress()
    {
        // Level 5 is timed: its 02:00 counts down to 01:57 after 3.1 s, when the time label reads
        // 116.
        var rm = Race(1, 5, p => p.settings.isTilt = true);
        RaceRig.RunToStart();
        Assert.True(Hud.TiltControlls.activeSelf);
        Assert.Equal("02:00", Hud.MissionProgressLabel.text);
        EngineHost.RunSeconds(3.1f);
        Assert.Equal("01:57", Hud.MissionProgressLabel.text);
        Assert.Equal("116", Hud.timeLabel.text);
        // Once past 120 s the countdown stops at 00:00 in red.
        rm.timeElapsed = 121;
        EngineHost.RunSeconds(1.1f);
        Assert.Equal("00:00", Hud.MissionProgressLabel.text);
        Assert.Equal(Color.red, Hud.MissionProgressLabel.color);

        // A daily coin challenge: stored 30 plus this race's coins against 100.
        rm = Race(1, 2, p =>
        {
            p.settings.chalengesStart = p.settings.StartDailt = p.settings.StartMissionsCoin = true;
            p.settings.forDailyStart = 1;
            p.settings.dailyChal[1].kilkist = 100;
            p.settings.dailyChal[1].collectedCoins = 30;
        });
        RaceRig.RunToStart();
        rm.AddBoost(Boosts.enBoost.Coin, 12);
        EngineHost.Frame();
        // In a challenge race the coin label shows the challenge's progress, the coin mission icon
        // shows and the place panel is hidden. The pause window repeats the same progress.
        Assert.Equal("42/100", Hud.Coin.text);
        Assert.True(Hud.MissionProgressIcon.Coins.activeSelf);
        Assert.False(Hud.MissionProgressIcon.Flips.activeSelf);
        Assert.False(Hud.positionLable.transform.parent.gameObject.activeSelf);
        InterfaceModel.instance.OnButtonPauseClick();
        Assert.True(Windows.PauseWindow.activeSelf);
        Assert.Equal("42/100", Windows.chalngesssTEXTpause.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PauseShowsTheLevelResumeGoesBackRestartSpendsFuelAndExitLoadsLevels()
    {
        Race(1, 2);
        var scenes = Loads();
        RaceRig.RunToStart();
        // Pause stops time and swaps the HUD for the pause window with level, mission and cup
        // texts, and pack 1 hides the video restart.
        InterfaceModel.instance.OnButtonPauseClick();
        Assert.Equal(GameManager.gameState.Pause, State);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Windows.PauseWindow.activeSelf);
        Assert.False(Hud.InterfacePanel.activeSelf);
        Assert.Equal("EGYPT, level 2", Windows.LocationText.text);
        Assert.Equal("Do 2 flips", Windows.STARText.text);
        Assert.Equal("Win the race", Windows.CUPText.text);
        Assert.False(Windows.PauseRestertADS.gameObject.activeSelf);

        // Resume restores the race state, a time scale of 1 and the HUD.
        Windows.Pauseresume.onClick.Invoke();
        Assert.Equal(GameManager.gameState.Race, State);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Windows.PauseWindow.activeSelf);
        Assert.True(Hud.InterfacePanel.activeSelf);

        int fuel = GameEnergyLogic.instance.Energy;
        InterfaceModel.instance.OnButtonPauseClick();
        // Restart goes through the Preloader to 1_2, spends one fuel and records 1-2 as lost.
        Windows.PauseRestert.onClick.Invoke();
        EngineHost.Frames(4);
        Assert.Equal(new[] { "Preloader", "1_2" }, scenes);
        Assert.Equal(fuel - 1, GameEnergyLogic.instance.Energy);
        Assert.True(LevelBooster.IsPreviousLost(1, 2));

        EngineHost.Frames(6);
        InterfaceModel.instance.OnButtonPauseClick();
        // The levels button loads Levels and keeps level 2 active.
        Windows.PauseLevels.onClick.Invoke();
        EngineHost.Frames(4);
        Assert.Equal("Levels", Application.loadedLevelName);
        Assert.Equal(2, ProgressManager.instance.levels.active_level);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RestartWithoutFuelOpensTheFuelWindowPackFiveNeedsAVideoTutorialExitGoesToTheShop()
    {
        // With no fuel, restart loads only the shop window scene, spends nothing and records no
        // loss.
        Race(1, 2, p => { p.game.energy = 0; p.game.lastAddedDate = Ago(0); });
        var scenes = Loads();
        RaceRig.RunToStart();
        InterfaceModel.instance.OnButtonPauseClick();
        Windows.PauseRestert.onClick.Invoke();
        EngineHost.Frames(2);
        Assert.Equal(new[] { "ShopCanvasWindow" }, scenes);
        Assert.True(ShopRig.Window.MainPanel.activeSelf);
        Assert.Equal(0, ProgressManager.instance.game.energy);
        Assert.False(LevelBooster.IsPreviousLost(1, 2));

        // Pack 5 hides the plain restart behind a video restart; with no video it loads nothing
        // and shows the popup.
        Race(5, 2);
        scenes = Loads();
        RaceRig.RunToStart();
        InterfaceModel.instance.OnButtonPauseClick();
        Assert.Equal("NEMESIS, level 47", Windows.LocationText.text);
        Assert.False(Windows.PauseRestert.gameObject.activeSelf);
        Windows.PauseRestertADS.onClick.Invoke();
        EngineHost.Frames(4);
        Assert.Empty(scenes);
        Assert.NotNull(NoVideoPopup);
        Windows.Pauseresume.onClick.Invoke();
        InterfaceModel.instance.OnButtonPauseClick();
        // After resuming and pausing again the video restart is still offered, and the hidden
        // plain button keeps its Restart caption.
        Assert.True(Windows.PauseRestertADS.gameObject.activeSelf);
        Assert.Equal("Restart", Windows.PauseRestert.GetComponentInChildren<Text>(true).text);
        Assert.Empty(EngineHost.Exceptions);

        // During the race tutorial the levels button goes to ShopNew 2.
        Race(1, 1, p => p.tutorial.p_tutorRace = 1);
        RaceRig.RunToStart();
        InterfaceModel.instance.OnButtonPauseClick();
        Windows.PauseLevels.onClick.Invoke();
        EngineHost.Frames(4);
        Assert.Equal("ShopNew 2", Application.loadedLevelName);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ResultsPayTheRaceKeepTheWinOpenTheNextLevelAndCountUp()
    {
        var rm = Race(1, 2);
        var scenes = Loads();
        RaceRig.RunToStart();
        // The balance before the race, so the payout is checked as a difference.
        int coins = ProgressManager.instance.game.currency;
        rm.AddBoost(Boosts.enBoost.Coin, 10);
        rm.OnEnemyKill();
        rm.OnFlipAdd(1);
        rm.OnFlipAdd(-1);
        string log = Finish(rm);

        // First place 60 + 2 * 9, mission 70, one kill 6, pickups 10.
        Assert.Equal(coins + 164, ProgressManager.instance.game.currency);
        var level = ProgressManager.instance.levels.Pack(1).Level(2);
        // The win marks 1-2 complete, first place and mission won, opens 1-3 and logs a win
        // result.
        Assert.True(level.isComplete && level.isFirstPlace && level.isMissionWin);
        Assert.True(ProgressManager.instance.levels.Pack(1).Level(3).isOpen);
        Assert.Contains("Analytics: results_level / win / 1_2", log);
        Assert.Equal(GameManager.gameState.Finish, State);
        Assert.True(Windows.ResultWindow.activeSelf);
        Assert.Equal("Victory!", Windows.Caption.text);
        Assert.Equal("10", Windows.CollectedCount.text);
        Assert.Equal("6", Windows.KilledCound.text);
        Assert.Equal("164", Windows.totalCount.text);
        Assert.True(Windows.CupObj.activeSelf && Windows.StarObj.activeSelf);
        // The result window is interactive and offers a video for +50%.
        Assert.True(Windows.ResultResume.interactable);
        Assert.True(Windows.ResultVideoAd.gameObject.activeSelf);
        Assert.All(Windows.ResultVideoTextReward, t => Assert.Equal("+50%", t.text));

        // With no video the popup shows and the balance does not change.
        Windows.VideoAdClicked();
        Assert.NotNull(NoVideoPopup);
        Assert.Equal(coins + 164, ProgressManager.instance.game.currency);

        // Next goes through the Preloader to Levels and sets ShowIterstitial.
        Windows.ResultResume.onClick.Invoke();
        EngineHost.Frames(4);
        Assert.Equal(new[] { "Preloader", "Levels" }, scenes);
        Assert.True(ProgressManager.instance.game.ShowIterstitial);

        // Saved: a new run of the game reads level 3 as the current, open level.
        Restart();
        Assert.Equal(3, ProgressManager.instance.levels.active_level);
        Assert.True(ProgressManager.instance.levels.Pack(1).Level(3).isOpen);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ResultsOfABossLossAChallengeAndAFreshVideoBonus()
    {
        var rm = Race(1, 9);
        EngineHost.Frames(6);
        // Level 9 of pack 1 shows the first boss icon.
        Assert.True(Windows.MissionImages.Boss[0].activeSelf);
        Assert.False(Windows.MissionImages.Boss[1].activeSelf);
        // Pack 2's boss level shows the second boss icon.
        Race(2, 9);
        EngineHost.Frames(6);
        Assert.True(Windows.MissionImages.Boss[1].activeSelf);
        Assert.False(Windows.MissionImages.Boss[0].activeSelf);
        rm = Race(1, 9);
        RaceRig.RunToStart();
        // An opponent 50 units past the finish turns the boss race into a loss: loseBoss is set
        // and nothing is completed or opened. The result reads Defeat, 1-9 is recorded as lost and
        // no video is offered.
        rm.carTransforms[1].position = new Vector3(RaceRig.FinishX + 50, 0, 0);
        string log = Finish(rm);
        Assert.True(ProgressManager.instance.game.loseBoss);
        Assert.Contains("Analytics: results_level / lose / 1_9", log);
        Assert.False(ProgressManager.instance.levels.Pack(1).Level(9).isComplete);
        Assert.False(ProgressManager.instance.levels.Pack(1).Level(10).isOpen);
        Assert.Equal("Defeat", Windows.Caption.text);
        Assert.True(LevelBooster.IsPreviousLost(1, 9));
        Assert.False(Windows.ResultVideoAd.gameObject.activeSelf);

        // A weekly coin challenge reached: 15 stored plus 10 now against 20, reward in coins.
        rm = Race(1, 2, p =>
        {
            p.settings.chalengesStart = p.settings.StartWeek = p.settings.StartMissionsCoin = true;
            p.settings.weekChal.kilkist = 20;
            p.settings.weekChal.collectedCoins = 15;
            p.settings.weekChal.RT = ChallengesItem.RewardType.Coin;
        });
        RaceRig.RunToStart();
        int coins = ProgressManager.instance.game.currency;
        rm.AddBoost(Boosts.enBoost.Coin, 10);
        Finish(rm);
        // Only the 10 pickups are paid and the level stays incomplete. The result shows the coin
        // reward with its own continue button and offers no video.
        Assert.Equal(coins + 10, ProgressManager.instance.game.currency);
        Assert.False(ProgressManager.instance.levels.Pack(1).Level(2).isComplete);
        Assert.Equal("25/20", Windows.TextCHALENDG.text);
        Assert.True(Windows.coin.activeSelf && Windows.coin.transform.parent.gameObject.activeSelf);
        Assert.False(Windows.fuel.activeSelf || Windows.spin.activeSelf);
        Assert.True(Windows.ResultResumeChallengs.gameObject.activeSelf);
        Assert.False(Windows.ResultResume.gameObject.activeSelf);
        Assert.False(Windows.ResultVideoAd.gameObject.activeSelf);

        // Second in a replay of a level won before: the cup is kept, not paid again; within the bonus
        // video's cooldown no video is offered.
        rm = Race(1, 2, p =>
        {
            p.levels.Pack(1).Level(2).isFirstPlace = p.levels.Pack(1).Level(2).isComplete = true;
            PlayerPrefs.SetString("resultLastVideoAd", Ago(300));
        });
        RaceRig.RunToStart();
        coins = ProgressManager.instance.game.currency;
        rm.carTransforms[1].position = new Vector3(RaceRig.FinishX + 50, 0, 0);
        Finish(rm);
        // The replay pays nothing and keeps the earlier first place, but the mission is not won
        // this time.
        Assert.Equal(coins, ProgressManager.instance.game.currency);
        Assert.True(ProgressManager.instance.levels.Pack(1).Level(2).isFirstPlace);
        Assert.False(ProgressManager.instance.levels.Pack(1).Level(2).isMissionWin);
        Assert.Equal("Victory!", Windows.Caption.text);
        Assert.False(Windows.ResultVideoAd.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ReviveWindowCountsFiveSecondsDownThenEndsTheRace()
    {
        var rm = Race(1, 3);
        RaceRig.RunToStart();
        var revive = Hud.ReviveForUi;
        // A fatal hit hides the car and opens the revive window.
        rm.carController.HealthModule.ChangeHealth(-100000);
        Assert.False(rm.car.gameObject.activeSelf);
        Assert.True(revive.Window.activeSelf);
        var shown = new List<string>();
        // Records the timer text on each frame until the window closes, for at most 400 frames.
        for (int i = 0; i < 400 && revive.Window.activeSelf; i++)
        {
            EngineHost.Frame();
            shown.Add(revive.Text_timer.text);
        }
        // The timer starts just under five seconds and always reads 00:0s:hh, and about 250 frames
        // pass before the window closes.
        Assert.StartsWith("00:04:9", shown[0]);
        Assert.All(shown, t => Assert.Matches(@"^00:0[0-4]:\d\d$", t));
        Assert.InRange(shown.Count, 245, 255);
        // When time runs out the race ends: TakeRevive is set, the car leaves carTransforms, one
        // loss in a row is counted, and Defeat shows later.
        Assert.True(rm.TakeRevive);
        Assert.DoesNotContain(rm.car, rm.carTransforms);
        Assert.Equal(GameManager.gameState.Finish, State);
        Assert.Equal(1, ProgressManager.instance.game.losePodryad);
        EngineHost.Frames(150);
        Assert.Equal("Defeat", Windows.Caption.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ReviveCloseOrMissingVideoEndTheRaceAndTheNoVideoPopupShowsOnce()
    {
        // 0.1 s left prints ten hundredths as "10".
        var rm = Race(1, 3);
        RaceRig.RunToStart();
        var revive = Hud.ReviveForUi;
        revive.TimeToDie = 0.2f;
        EngineHost.FixedStep = 0.1f;
        EngineHost.Frame();
        rm.carController.HealthModule.ChangeHealth(-100000);
        Assert.Equal("00:00:10", revive.Text_timer.text);
        // Closing early ends the race at once.
        revive._close.onClick.Invoke();
        Assert.False(revive.Window.activeSelf);
        Assert.Equal(GameManager.gameState.Finish, State);

        rm = Race(1, 3);
        RaceRig.RunToStart();
        revive = Hud.ReviveForUi;
        rm.carController.HealthModule.ChangeHealth(-100000);
        // The video button with no video closes the window, keeps the car hidden and ends the
        // race. It opens the popup, whose content appears two frames later.
        revive._video.onClick.Invoke();
        Assert.False(revive.Window.activeSelf);
        Assert.False(rm.car.gameObject.activeSelf);
        Assert.Equal(GameManager.gameState.Finish, State);
        var popup = NoVideoPopup;
        Assert.False(popup.content.activeSelf);
        EngineHost.Frames(2);
        Assert.True(popup.content.activeSelf);

        bool closed = false;
        // A second Show while the popup is open adds none. Closing the open popup runs the
        // callback given to that second Show and removes the popup a frame later.
        NoVideoAvailable.Show(() => closed = true);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<NoVideoAvailable>());
        popup.Close();
        EngineHost.Frame();
        Assert.True(closed);
        Assert.Null(NoVideoPopup);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AFirstWinOfLevelFiveAsksForARatingOnceAndMailOpensTheForm()
    {
        var rm = Race(1, 5);
        RaceRig.RunToStart();
        Finish(rm);
        // A first win of level 5 sets the rating flag.
        Assert.True(RateUs.previousSuccessLevelAndFirstWin);

        // Next goes to the Levels screen, whose windows ask for the store page 15 s later, once.
        Windows.ResultResume.onClick.Invoke();
        Assert.Equal("Levels", MapRig.Loaded());
        float asked = -1;
        // Notes when the LevelsViewCanvasWindows scene starts loading, to measure the delay before
        // the store page opens.
        EngineHost.SceneLoading += name => { if (name == "LevelsViewCanvasWindows") asked = Time.realtimeSinceStartup; };
        MapRig.LevelMap();
        // Building the map uses up the flag. The store page opens 15 s after that load (within
        // 0.05 s) and points at the app's own identifier.
        Assert.False(RateUs.previousSuccessLevelAndFirstWin);
        Assert.Null(EngineHost.LastOpenedUrl);
        RunUntil(() => EngineHost.LastOpenedUrl != null, 20f);
        Assert.InRange(Time.realtimeSinceStartup - asked, 15f, 15.05f);
        Assert.Equal("market://details?id=" + Application.identifier, EngineHost.LastOpenedUrl);
        EngineHost.LastOpenedUrl = null;
        // A rating of 1 opens no page in the next 100 frames.
        RateUs.RateApp(1);
        EngineHost.Frames(100);
        Assert.Null(EngineHost.LastOpenedUrl);

        // The subject is URL-encoded, so its slash becomes %2F, and the empty body stays empty.
        SendMail.EmailUs("Game/Suggestion", string.Empty);
        Assert.Equal("mailto:?subject=Game%2FSuggestion&body=", EngineHost.LastOpenedUrl);

        // Winning level 5 again asks nothing.
        rm = Race(1, 5, p => p.levels.Pack(1).Level(5).isFirstPlace = true);
        RaceRig.RunToStart();
        Finish(rm);
        Assert.Equal("Victory!", Windows.Caption.text);
        Assert.False(RateUs.previousSuccessLevelAndFirstWin);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LevelBoosterKeepsEachLostLevelOnceUntilItIsWon()
    {
        // Only the host is reset here; LevelBooster keeps its record in the LEVEL_LOSE preference.
        EngineHost.Reset();
        // A repeated loss is stored once, and entries are joined with '|'.
        LevelBooster.LevelLose(1, 2);
        LevelBooster.LevelLose(1, 2);
        LevelBooster.LevelLose(2, 5);
        Assert.Equal("1_2|2_5", PlayerPrefs.GetString("LEVEL_LOSE"));
        Assert.False(LevelBooster.IsPreviousLost(1, 5));
        // A win removes that level's entry, and a win on a level never lost changes nothing.
        LevelBooster.LevelWin(1, 2);
        LevelBooster.LevelWin(3, 3);
        Assert.False(LevelBooster.IsPreviousLost(1, 2));
        Assert.True(LevelBooster.IsPreviousLost(2, 5));
    }
}
