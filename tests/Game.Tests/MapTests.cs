/*
 * Exercises the map screens end to end through the engine host: location and level selection,
 * briefings, the unlock-all purchase, both daily bonus panels, the fortune wheel, challenges, map
 * offers, the Facebook widgets and the animated avatar slot. Each test starts with Fresh(), shapes
 * progress through ProgressManager.instance, drives the UI by invoking button handlers or calling
 * panel methods, and steps frames through EngineHost. It then checks visible text, active objects,
 * saved progress and the loaded scene name. The tests share static state such as
 * InAppManager.instance, PlayerPrefs and CultureInfo.CurrentCulture. The test that swaps the
 * billing instance sets it back to null, and the culture test restores the old culture. Every test
 * ends by asserting that the host recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MapRig;
using static TestHost;
using Object = UnityEngine.Object;

public class MapTests
{
    /// <summary>
    /// Shorthand for the live level progress, read again on each use so it follows the
    /// ProgressManager instance left by the latest Fresh().
    /// </summary>
    static ProgressManager.Levels Levels => ProgressManager.instance.levels;

    [Fact]
    public void LocationSelectCountsPacksAndOpensTheLevelsOfAnOpenPack()
    {
        Fresh();
        // Opens levels 1 to 4 of pack 1, wins the mission on 1 to 3 and takes first place on 1 and
        // 2, which the counters below read as 3 stars and 2 cups out of 12.
        for (int l = 1; l <= 4; l++) Levels.Pack(1).Level(l).isOpen = true;
        Levels.Pack(1).Level(1).isMissionWin = Levels.Pack(1).Level(2).isMissionWin = Levels.Pack(1).Level(3).isMissionWin = true;
        Levels.Pack(1).Level(1).isFirstPlace = Levels.Pack(1).Level(2).isFirstPlace = true;
        // The view is built inactive and gets all six location entries before it is activated, so
        // it sets itself up with the full list.
        var view = Inactive<LocationsSelectView>("Locations");
        for (int i = 0; i < 6; i++)
            view.LocationsView.Add(Wire(new LocationsSelectView.LocationView(), Go("Location" + i, view.transform).transform));
        view.gameObject.SetActive(true);
        EngineHost.Frame();

        var first = view.LocationsView[0];
        Assert.Equal("3/12", first.Starstext.text);
        Assert.Equal("2/12", first.CupText.text);
        Assert.Equal("20%", first.ProgressText.text);
        Assert.True(first.Open.activeSelf);
        Assert.True(view.LocationsView[1].Closed.activeSelf);

        // A closed location only plays the denied sound; the empty loadedLevelName shows that no
        // scene was loaded.
        view.LocationsView[1].Btn.onClick.Invoke();
        Assert.True(Audio.IsSoundPlaying("access_denied"));
        Assert.Equal("", Application.loadedLevelName);

        first.Btn.onClick.Invoke();
        // With levels 1 to 4 open and 1 to 3 won, opening the pack selects level 4, its highest
        // open level here, and loads the Levels scene.
        Assert.Equal(1, Levels.active_pack);
        Assert.Equal(4, Levels.active_level);
        Assert.Equal("Levels", Loaded());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LevelMapShowsLevelStatesAndOpensTheBriefingOfAClickedLevel()
    {
        Fresh();
        for (int l = 1; l <= 5; l++) Levels.Pack(1).Level(l).isOpen = true;
        for (int l = 1; l <= 3; l++) Levels.Pack(1).Level(l).isComplete = true;
        Levels.Pack(1).Level(1).isMissionWin = true;
        Levels.Pack(1).Level(2).isFirstPlace = true;
        Levels.active_level = 4;
        var map = LevelMap();

        // Reads whether the named child of the map cell for pack 1, level l is active.
        bool On(int l, string part) => Get<GameObject>(map.cells[1, l], part).activeSelf;
        // Level 1 (complete, mission won) shows a star but no cup, and level 2 (first place) shows
        // a cup but no star. Level 4, the active one, is open and unfinished, and level 6, never
        // opened, is locked.
        Assert.True(On(1, "complete") && On(1, "star") && !On(1, "cup"));
        Assert.True(On(2, "cup") && !On(2, "star"));
        Assert.True(On(4, "opened") && On(4, "active") && !On(4, "complete") && !On(4, "locked"));
        Assert.True(On(6, "locked") && !On(6, "opened"));
        // The map scrolls toward the active level; the expected normalized position is the
        // quotient of these constants, compared to four decimals.
        Assert.Equal((300f + 400f) / 4800f, map.scroll.horizontalNormalizedPosition, 4);
        // One first place counted against 72 levels, that is six packs of twelve, the pack and
        // level range this file uses elsewhere.
        Assert.Equal("1/72", map.win.cupsCountText.text);

        map.Click(1, 4);
        Assert.True(map.win.ToDoAnimator.gameObject.activeSelf);
        Assert.Equal("Finish in place 2", map.win.StarText.text);
        Assert.Equal(1f, map.win.Cup.alpha);
        Assert.NotNull(map.win.todoSpawnPoint.GetComponentInChildren<Car2DController>());
        // A car whose body sprite is unset (its skin allows that) still stands in the briefing.
        map.win.CloseToDoList();
        EngineHost.Frame();
        // Clears the body sprites on the player car prefab itself before the second click, so the
        // briefing car built from it has none.
        Resources.Load<GameObject>("Car_Player_0").GetComponent<NEWCar2DSkinerModule>().BodySkin.BodySprites = null;
        map.Click(1, 4);
        Assert.Same(map.win.todoSpawnPoint, Get<Car2DController>(map.win, "todoCar").transform.parent);

        // Clicking locked level 6 plays the denied sound and opens the pack purchase at the
        // default billing price.
        map.Click(1, 6);
        Assert.True(Audio.IsSoundPlaying("access_denied"));
        Assert.True(map.win.BuyPackPanel.activeSelf);
        Assert.Equal("$1.99", map.win.BuyPackBuyButton.GetComponentInChildren<Text>().text);

        // Back from the level map returns to the Locations scene.
        map.win.BackButton.onClick.Invoke();
        Assert.Equal("Locations", Loaded());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LevelMapPlaysTheFirstLevelAtOnceOpensTheTournamentAndGivesTheBonusCar()
    {
        Fresh();
        // A fresh profile's first level loads at once, without a briefing.
        LevelMap().Click(1, 1);
        Assert.Equal("1_1", Loaded());

        Fresh();
        // Pack 2 has three complete levels with one first place, and pack 5 level 9 is complete.
        // Building the map must then open pack 5 level 1, make pack 5 active, show the tournament
        // window and add car 4 as the bonus car.
        for (int l = 1; l <= 3; l++) Levels.Pack(2).Level(l).isOpen = Levels.Pack(2).Level(l).isComplete = true;
        Levels.Pack(2).Level(1).isFirstPlace = true;
        Levels.Pack(1).Level(2).isOpen = Levels.Pack(5).Level(9).isComplete = true;
        var map = LevelMap();
        Assert.True(Levels.Pack(5).Level(1).isOpen);
        Assert.Equal(5, Levels.active_pack);
        Assert.True(map.win.TurnireOpenedWindow.activeSelf);
        Assert.True(ProgressManager.instance.game.boughtCars[4] && ProgressManager.instance.game.BonusCarAdded);

        // A won cup stops the cup animation of that briefing only.
        map.Click(2, 1);
        // Pack 2 level 1 has first place, so its cup animation is off; level 2 has none, so it
        // runs again in the next briefing.
        Assert.False(map.win.CupAnim.enabled);
        map.win.CloseToDoList();
        map.Click(2, 2);
        Assert.True(map.win.CupAnim.enabled);

        // Entering the tournament and pressing its second level button races car 4 and loads scene
        // 5_2.
        map.win.TurnireButton.onClick.Invoke();
        map.win.TurnireLVLButtons[1].onClick.Invoke();
        Assert.Equal(4, ProgressManager.instance.game.activeCar);
        Assert.True(Levels.isTurnire);
        Assert.Equal("5_2", Loaded());
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Opens levels 1 up to level of the pack, builds the level map and clicks that level, so the
    /// returned map has its briefing open.
    /// </summary>
    static Map Briefing(int pack, int level)
    {
        for (int l = 1; l <= level; l++) Levels.Pack(pack).Level(l).isOpen = true;
        var map = LevelMap();
        map.Click(pack, level);
        return map;
    }

    [Fact]
    public void BriefingStartsTheRaceWithFuelElseOpensTheFuelWindow()
    {
        Fresh();
        var map = Briefing(1, 3);
        // Subtracting the whole current energy leaves zero fuel.
        GameEnergyLogic.instance.AddFuel(-GameEnergyLogic.instance.Energy);
        // With no fuel, starting plays the out-of-fuel sound, opens the shop on its fuel content
        // within two frames and queues no scene.
        map.win.ToDoLoadLevel();
        EngineHost.Frames(2);
        Assert.True(Audio.IsSoundPlaying("no_oil_to_start"));
        Assert.True(ShopRig.Window.MainPanel.activeSelf);
        Assert.True(Get<GameObject>(ShopRig.Window, "_getFuelContent").activeSelf);
        Assert.Null(GameManager.instance.nextScene);

        // Two units of fuel: the start spends one, leaving 1, and loads scene 1_3.
        GameEnergyLogic.instance.AddFuel(2);
        map.win.ToDoLoadLevel();
        Assert.Equal(1, GameEnergyLogic.instance.Energy);
        Assert.Equal("1_3", Loaded());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TournamentBriefingWantsAVideoAndItsCarShopButtonGoesToTheGarage()
    {
        Fresh();
        var map = Briefing(5, 1);
        // A tournament level wants a video; with none, the no-video popup appears and no scene is
        // queued.
        map.win.ToDoLoadLevel();
        EngineHost.Frame();
        Assert.NotNull(Object.FindObjectOfType<NoVideoAvailable>());
        Assert.Null(GameManager.instance.nextScene);
        // From a tournament briefing the car shop button goes to ShopNew 2; from a pack 1 briefing
        // it goes to CarSelect.
        map.win.ToDoCarShop(false);
        Assert.Equal("ShopNew 2", Loaded());

        Fresh();
        Briefing(1, 2).win.ToDoCarShop(false);
        Assert.Equal("CarSelect", Loaded());
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Billing whose price is fixed and whose purchase calls onSuccess at once, on the same call.
    /// </summary>
    class PaidBilling : InAppManager
    {
        public override string GetPrice(Enum product) => "$9.99";
        public override void Purchase(Enum product, Action onSuccess) => onSuccess();
    }

    [Fact]
    public void OpenAllLevelsGoesToBillingAndOpensEverythingOnlyWhenPaid()
    {
        Fresh();
        var map = LevelMap();
        // With the default billing the buy button opens nothing and shows no congratulations.
        map.win.BuyPackBuyButton.onClick.Invoke();
        Assert.False(Levels.Pack(3).Level(5).isOpen);
        Assert.False(map.win.CongratsPanel.activeSelf);

        // The static billing instance is swapped before the click, so the reopened buy panel shows
        // this stub's price.
        InAppManager.instance = new PaidBilling();
        map.Click(3, 5);
        Assert.Equal("$9.99", map.win.BuyPackBuyButton.GetComponentInChildren<Text>().text);
        map.win.BuyPackBuyButton.onClick.Invoke();
        // One paid purchase opens every level, from pack 3 level 5 up to pack 6 level 12. It
        // records the unlock-all purchase and refreshes the map cell that already exists.
        Assert.True(Levels.Pack(3).Level(5).isOpen && Levels.Pack(6).Level(12).isOpen);
        Assert.True(ProgressManager.instance.review.purchasedUnlockAllLevels);
        Assert.True(Get<GameObject>(map.cells[3, 5], "opened").activeSelf);
        Assert.True(map.win.CongratsPanel.activeSelf && !map.win.BuyPackPanel.activeSelf);
        // The stub sits on a static field, so it is cleared here so that later tests get the
        // default again.
        InAppManager.instance = null;
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DailyBonusOpensPaysTheDayCountsDownAndCloses()
    {
        Fresh();
        // Both the prefab and the static Show are used, and the model is looked up after three
        // frames.
        DailyBonusPrefab();
        DailyBonusCanvasModel.Show();
        EngineHost.Frames(3);
        var model = Object.FindObjectOfType<DailyBonusCanvasModel>();
        var view = Get<DailyBonusCanvasView>(model, "view");
        // Day 1 pays 50 and is the active day, while day 2 is still locked.
        Assert.Equal("+50", view.day1.currencyAmountText.text);
        Assert.True(view.day1.currencyBgImageActive.gameObject.activeSelf && view.day2.currencyBgImageLocked.gameObject.activeSelf);
        Assert.True(view.buttonCollect.GetComponent<Button>().interactable);

        // Collecting pays 50, moves the streak to day 2, marks day 1 collected and disables the
        // button.
        model.Collect();
        Assert.Equal(50, ProgressManager.instance.game.currency);
        Assert.Equal(2, DailyBonus.daysRunning);
        Assert.True(view.day1.collectedCheckbox.activeSelf && view.day2.currencyBgImageLocked.gameObject.activeSelf);
        Assert.False(view.buttonCollect.GetComponent<Button>().interactable);
        EngineHost.Frame();
        // One frame later the button's timer counts down from just under 24 hours, and exactly one
        // local notification is set for about 24 hours ahead.
        Assert.StartsWith("23:59:", view.collectButtonTimer.text);
        Assert.InRange(Assert.Single(LocalNotification.scheduled).delay.TotalHours, 23.9, 24);

        // Closing deactivates the object rather than destroying it, so the next Show finds and
        // reuses the same model.
        model.Close();
        EngineHost.Frames(2);
        Assert.False(model.gameObject.activeSelf);

        // Due in a moment: the countdown turns back into the collect button.
        DailyBonus.lastCollectedDB = DateTime.Now.AddDays(-1).AddSeconds(1);
        DailyBonusCanvasModel.Show();
        Assert.True(model.gameObject.activeSelf);
        Assert.False(view.buttonCollect.GetComponent<Button>().interactable);
        System.Threading.Thread.Sleep(1100);
        EngineHost.Frame();
        Assert.True(view.buttonCollect.GetComponent<Button>().interactable);
        // Showing again reuses the one model instead of adding another.
        Assert.Single(Object.FindObjectsOfType<DailyBonusCanvasModel>());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DailyBonusStreakStartsAgainAfterAMissedDayOrAfterDayFive()
    {
        Fresh();
        // Each Collect(null) below comes 25 hours after the previous one, so the three of them
        // carry the streak forward day by day.
        var old = OldDailyBonus();
        for (int day = 1; day <= 3; day++)
        {
            DailyBonus.lastCollectedDB = DateTime.Now.AddHours(-25);
            DailyBonus.Collect(null);
        }
        DailyBonus.lastCollectedDB = DateTime.Now.AddHours(-25);
        old.gameObject.SetActive(true);
        EngineHost.RunSeconds(2f);
        // Two seconds after activation the backdrop is shown and the fourth day's button (index 3)
        // is marked db_green.
        Assert.True(old.black.activeSelf);
        Assert.Equal("db_green", old.buttons[3].transform.Find("bg").GetComponent<UISprite>().spriteName);
        old.CollectDB();
        // After the three streak collections and this fourth one, the balance stands at 500.
        Assert.Equal(500, ProgressManager.instance.game.currency);
        Assert.False(old.buttonCollect.GetComponent<BoxCollider>().enabled);
        old.CloseDB();
        // Closing hides the backdrop within 0.6 s.
        EngineHost.RunSeconds(0.6f);
        Assert.False(old.black.activeSelf);

        DailyBonus.lastCollectedDB = DateTime.Now.AddHours(-25);
        DailyBonus.Collect(null);
        // Right after day 5 is collected the counter reads 6, but once the next day comes the
        // streak starts again at 1.
        Assert.Equal(6, DailyBonus.daysRunning);
        DailyBonus.lastCollectedDB = DateTime.Now.AddHours(-25);
        Assert.Equal(1, DailyBonus.daysRunning);

        // A saved day 3 whose last collection was three days ago counts as a missed day and starts
        // again at 1.
        PlayerPrefs.SetInt("DailyBonusDay", 3);
        DailyBonus.lastCollectedDB = DateTime.Now.AddDays(-3);
        Assert.Equal(1, DailyBonus.daysRunning);

        // Opened by the game while the panel is inactive in the scene.
        old.gameObject.SetActive(false);
        DailyBonusView.Show();
        Assert.True(old.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Passes the callback to Fortune.Show, waits one frame for the wheel to appear and returns the
    /// instance found.
    /// </summary>
    static Fortune ShowFortune(Action onSpinEndOrClose = null)
    {
        Fortune.Show(onSpinEndOrClose);
        EngineHost.Frame();
        return Object.FindObjectOfType<Fortune>();
    }

    [Fact]
    public void FortuneWheelOpensOnceSpinsFreeUntilStoppedAndPaysTheSectorItLandsOn()
    {
        Fresh();
        FortunePrefab();
        int calls = 0;
        // A first Show without a callback followed by a second one must still leave a single
        // wheel, with the screen_on sound playing.
        Fortune.Show();
        var fortune = ShowFortune(() => calls++);
        var view = fortune.GetComponent<FortuneView>();
        Assert.Single(Object.FindObjectsOfType<Fortune>());
        Assert.True(Audio.IsSoundPlaying("screen_on"));
        Assert.True(view.btnFree.interactable);

        // With Only(fortune, 4) the spin is expected to land on sector 4, which pays 300 coins and
        // lights its image.
        Only(fortune, 4);
        // The free spin runs until it is stopped: after one second it still spins, shows the stop
        // button and has paid nothing. StopFakeSpin then lets it land within 2.5 s.
        view.btnFree.onClick.Invoke();
        EngineHost.RunSeconds(1f);
        Assert.True(fortune.isSpinning && view.btnFreeStop.gameObject.activeSelf);
        Assert.Equal(0, ProgressManager.instance.game.currency);
        view.StopFakeSpin();
        EngineHost.RunSeconds(2.5f);
        Assert.False(fortune.isSpinning);
        Assert.Equal(300, ProgressManager.instance.game.currency);
        Assert.True(fortune.sectors[4].imageToActivate[0].activeSelf);
        Assert.False(view.btnFree.interactable);
        // The free spin then goes on its 24-hour cooldown, and the callback has run once, for the
        // spin's end.
        Assert.StartsWith("23:59:", view.txtFreeTimer.text);
        Assert.Equal(1, calls);

        // Closing runs the callback a second time and deactivates the wheel after two frames.
        fortune.btnClose.onClick.Invoke();
        EngineHost.Frames(2);
        Assert.False(fortune.gameObject.activeSelf);
        Assert.Equal(2, calls);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FortuneSpinsFor500CoinsOrAFreeSpinButNeverForAMissingVideo()
    {
        Fresh();
        FortunePrefab();
        var fortune = ShowFortune();
        var view = fortune.GetComponent<FortuneView>();
        var game = ProgressManager.instance.game;
        Only(fortune, 1);
        PlayerPrefs.SetString("fortuneLastFreeSpin", Ago(0));

        // The video button with no available video shows the no-video popup and never starts a
        // spin.
        view.btnVideo.onClick.Invoke();
        EngineHost.Frames(8);
        Assert.False(fortune.isSpinning);
        Assert.NotNull(Object.FindObjectOfType<NoVideoAvailable>());

        game.currency = 600;
        // A bought spin takes 500 of the 600 coins.
        Spin(fortune, view.btnBuy.onClick.Invoke);
        Assert.Equal(100, game.currency);
        // From the 5 fuel a fresh profile holds, each of this test's three spins on sector 1 adds
        // 2: 7 after the first, 11 after the third.
        Assert.Equal(7, GameEnergyLogic.instance.Energy);
        EngineHost.Frame();
        // With 100 coins left, the buy button is disabled a frame later.
        Assert.False(view.btnBuy.interactable);

        // A set p_fb_freeSpin lets the buy button spin without charging coins and sets the flag to
        // -1.
        ProgressManager.instance.facebook.p_fb_freeSpin = 1;
        Spin(fortune, view.btnBuy.onClick.Invoke);
        Assert.Equal(100, game.currency);
        Assert.Equal(-1, ProgressManager.instance.facebook.p_fb_freeSpin);

        // A free spin won in a challenge works during the cooldown and keeps its time.
        string last = PlayerPrefs.GetString("fortuneLastFreeSpin");
        game.freespins = 1;
        EngineHost.Frame();
        Assert.True(view.btnFree.interactable);
        Spin(fortune, view.btnFree.onClick.Invoke);
        Assert.Equal(0, game.freespins);
        // The saved string is compared as written, so the challenge spin must not write the key
        // again.
        Assert.Equal(last, PlayerPrefs.GetString("fortuneLastFreeSpin"));
        Assert.Equal(11, GameEnergyLogic.instance.Energy);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FortunePrizeRulesAndTheTimeToTheNextSpin()
    {
        Fresh();
        FortunePrefab();
        // Before any wheel or video spin, minTimeToFreeOrVideoSpin reports -1.
        Assert.Equal(-1, FortuneView.minTimeToFreeOrVideoSpin());
        var fortune = ShowFortune();
        var view = fortune.GetComponent<FortuneView>();

        // The first spin ever never lands on sectors 0, 7 or 8.
        Only(fortune, 0, 3);
        Spin(fortune, view.btnFree.onClick.Invoke);
        // Sector 3 gives the car discount instead of coins. The discount lasts about 86400 s (24
        // hours, with up to 10 s of slack), its weight drops to 0 and no coins are paid.
        Assert.True(Fortune.DiscountCarsIsAvailable);
        Assert.InRange(Fortune.DiscountCarsSecondsAvailable, 86390, 86400);
        Assert.Equal(0, fortune.weight[3]);
        Assert.Equal(0, ProgressManager.instance.game.currency);

        // While the discount runs, a new wheel shows 1500 coins in its place; unlimited fuel takes fuel off the wheel.
        string now = Ago(0);
        // A video spin stamped now puts the next free or video spin an hour away (3600 s, with up
        // to 10 s of slack).
        PlayerPrefs.SetString("fortuneLastVideoSpin", now);
        Assert.InRange(FortuneView.minTimeToFreeOrVideoSpin(), 3590, 3600);
        // CloseAndDestroy and a frame let ShowFortune build a new wheel, which reads the running
        // discount and the unlimited-fuel flag.
        Fortune.CloseAndDestroy();
        EngineHost.Frame();
        ProgressManager.instance.game.isInfinite = true;
        fortune = ShowFortune();
        Assert.Equal((FortuneSector.SectorType.Coins, 1500), (fortune.sectors[3].sectorType, fortune.sectors[3].amount));
        Assert.True(fortune.sectors[3].transform.Find("2").gameObject.activeSelf);
        // Weights of the new wheel: sector 3 now carries 1500 coins yet has weight 0, like sectors
        // 0, 2 and 5.
        Assert.Equal(new float[] { 0, 1, 0, 0, 1, 0, 1, 1, 1 }, fortune.weight);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Sets every progress counter of a challenge to its kilkist target, whatever its mission type.
    /// </summary>
    static void Reach(ProgressManager.ForChalenges r) => r.collectedCoins = r.collectedCup = r.makeFlip = r.killEnemy = r.kilkist;

    [Fact]
    public void ChallengesAreDrawnShownStartedAndPaidOnce()
    {
        Fresh();
        var panel = Challenges();
        panel.gameObject.SetActive(true);
        var s = ProgressManager.instance.settings;
        // The three daily challenges differ in reward type and in mission type; the week pays
        // coins and differs from the month in mission.
        Assert.Equal(3, new HashSet<ChallengesItem.RewardType>(Array.ConvertAll(s.dailyChal, d => d.RT)).Count);
        Assert.Equal(3, new HashSet<ChallengesItem.MissionType>(Array.ConvertAll(s.dailyChal, d => d.MT)).Count);
        Assert.Equal(ChallengesItem.RewardType.Coin, s.weekChal.RT);
        Assert.NotEqual(s.weekChal.MT, s.monthChal.MT);
        // The expected rewards are the products as written: 4500 for the week and 30000 for the
        // month.
        Assert.Equal(1500 * 3, s.weekChal.revard);
        Assert.Equal(5000 * 6, s.monthChal.revard);
        var week = panel.Week1;
        Assert.Equal("0/" + s.weekChal.kilkist, week.progressText.text);
        Assert.Equal("4500", week.rewardText.text);
        // The weekly card shows 0 progress, the icon of its own mission type and the coin reward
        // icon.
        Assert.True(week.missionIcons[(int)s.weekChal.MT].activeSelf && week.rewardIcons[0].activeSelf && !week.rewardIcons[1].activeSelf);

        // A daily challenge with no available video does not start.
        panel.Day2.Go();
        Assert.False(s.chalengesStart);
        Assert.NotNull(Object.FindObjectOfType<NoVideoAvailable>());

        // Starting the week sets its start flags and only the mission flag that matches
        // weekChal.MT. It also spends one fuel (5 to 4) and loads 1_1.
        week.Go();
        Assert.True(s.chalengesStart && s.StartWeek && !s.StartDailt && !s.StartMonth);
        Assert.Equal(s.weekChal.MT == ChallengesItem.MissionType.Flips, s.StartMissionsFlips);
        Assert.Equal(s.weekChal.MT == ChallengesItem.MissionType.Coins, s.StartMissionsCoin);
        Assert.Equal(s.weekChal.MT == ChallengesItem.MissionType.Cubki, s.StartMissionsCups);
        Assert.Equal(s.weekChal.MT == ChallengesItem.MissionType.Kills, s.StartMissionsKils);
        Assert.Equal(4, GameEnergyLogic.instance.Energy);
        Assert.Equal("1_1", Loaded());

        // Back on the panel with every target reached: each reward is paid once.
        foreach (var d in s.dailyChal) Reach(d);
        Reach(s.weekChal);
        // The new panel is switched off and on again after its first activation, so that any
        // repeated payout would show.
        panel = Challenges();
        panel.gameObject.SetActive(true);
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        // 300 coins from the dailies plus the week's 4500, 3 fuel and one free spin are each paid
        // only once despite two activations. The untouched month stays incomplete.
        Assert.Equal(300 + 4500, ProgressManager.instance.game.currency);
        Assert.Equal(4 + 3, GameEnergyLogic.instance.Energy);
        Assert.Equal(1, ProgressManager.instance.game.freespins);
        Assert.True(s.weekChal.Completed && !s.monthChal.Completed);
        Assert.False(panel.Week1.GoBtnImage.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ChallengesRefreshOnlyWhenTheirPeriodEndsAndWeekAndMonthDiffer()
    {
        Fresh();
        var s = ProgressManager.instance.settings;
        // Each Open builds a panel, activates it so it checks its timers, then destroys it.
        void Open()
        {
            var panel = Challenges();
            panel.gameObject.SetActive(true);
            Object.Destroy(panel.gameObject);
        }
        Open();
        // Week progress and a completed daily are set before the daily timer is pushed two days
        // back.
        s.weekChal.collectedCoins = 5;
        s.dailyChal[0].Completed = true;
        s.TimerDaily = DateTime.Now.AddDays(-2).ToString();
        EngineHost.Frame();
        Open();
        // The dailies were drawn again, while the weekly progress was kept.
        Assert.False(s.dailyChal[0].Completed);
        Assert.Equal(5, s.weekChal.collectedCoins);

        // A new panel draws the week's mission against the saved month's.
        for (int i = 0; i < 20; i++)
        {
            // Twenty rounds give the random draw many chances to repeat the month's Flips, and
            // each expired week also resets its coin progress.
            s.monthChal.MT = ChallengesItem.MissionType.Flips;
            s.TimerWeek = DateTime.Now.AddDays(-8).ToString();
            EngineHost.Frame();
            Open();
            Assert.NotEqual(ChallengesItem.MissionType.Flips, s.weekChal.MT);
            Assert.Equal(0, s.weekChal.collectedCoins);
        }

        // A day saved under one culture reads the same under another: nothing is due again.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        try
        {
            // th-TH defaults to the Thai Buddhist calendar, whose year numbers differ from en-US.
            // The daily timer set under en-US must still read as the same day, so the completed
            // daily is kept.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            s.TimerDaily = DateTime.Now.AddDays(-2).ToString();
            EngineHost.Frame();
            Open();
            s.dailyChal[0].Completed = true;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            EngineHost.Frame();
            Open();
            Assert.True(s.dailyChal[0].Completed);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MapOffersRotateHideWhatIsOwnedAndGrantNothingUnpaidOrWithoutVideo()
    {
        Fresh();
        var game = ProgressManager.instance.game;
        for (int p = 1; p <= 6; p++) Levels.Pack(p);
        Levels.Pack(1).Level(4).isOpen = true;
        var offer = Inactive<LimitOfferForMAp>("LimitOffer");
        // Each offer gets a button and an image named after it, which the offer picks from gos and
        // gosImages.
        foreach (var name in new[] { "pack", "gold", "fuel" })
        {
            offer.gos.Add(Go(name + "Button", offer.transform));
            offer.gosImages.Add(Go(name, offer.transform));
        }
        Wire(offer, offer.transform);
        var shown = new List<string>();
        // Each activation shows the next offer in turn: pack, gold, fuel, then pack again.
        for (int i = 0; i < 4; i++)
        {
            offer.gameObject.SetActive(true);
            shown.Add(offer.gosImages.Find(g => g.activeSelf).name + " " + offer.priceGlobal.text);
            offer.gameObject.SetActive(false);
        }
        Assert.Equal(new[] { "pack $8.00", "gold $4.99", "fuel $2.99", "pack $8.00" }, shown);
        Assert.True(offer.Global.activeSelf);
        // Owning car 2 removes the pack offer, leaving gold and fuel, and the fuel offer is shown
        // next.
        game.boughtCars[2] = true;
        offer.gameObject.SetActive(true);
        Assert.DoesNotContain(offer.gosImages, g => g.name == "pack");
        Assert.True(offer.gosImages[1].activeSelf && offer.icofuel.activeSelf);
        Assert.Equal("$2.99", offer.priceGlobal.text);
        // None of the three buy buttons grants coins, the gold purchase or unlimited fuel without
        // payment.
        offer.btn1BuyImges.onClick.Invoke();
        offer.btn2.onClick.Invoke();
        offer.btn3.onClick.Invoke();
        Assert.Equal(0, game.currency);
        Assert.False(game.buy3gold || game.isInfinite);

        var dragon = Wire(Inactive<ForDragonLimited>("Dragon"), null);
        dragon.GO.SetActive(false);
        // Two losses in a row do not show the dragon offer; three do, and the counter is then
        // reset to 0.
        game.losePodryad = 2;
        dragon.gameObject.SetActive(true);
        Assert.False(dragon.GO.activeSelf);
        dragon.gameObject.SetActive(false);
        game.losePodryad = 3;
        dragon.gameObject.SetActive(true);
        Assert.True(dragon.GO.activeSelf);
        Assert.Equal(0, game.losePodryad);
        Assert.Equal("$3.99", dragon.price.text);
        // The buy button does not give car 3 unpaid.
        dragon.buy.onClick.Invoke();
        Assert.False(game.boughtCars[3]);
        // A boss loss shows it too, and the flag is used up with the losses in a row.
        dragon.gameObject.SetActive(false);
        dragon.GO.SetActive(false);
        game.loseBoss = true;
        game.losePodryad = 1;
        dragon.gameObject.SetActive(true);
        Assert.True(dragon.GO.activeSelf);
        Assert.False(game.loseBoss);
        Assert.Equal(0, game.losePodryad);

        // The video button offers 100 coins. With no video, neither call grants coins or fuel, and
        // neither counts a view.
        var video = Wire(Inactive<ForMapBtnVideo>("MapVideo"), null);
        video.gameObject.SetActive(true);
        EngineHost.Frames(2);
        Assert.Equal("100", video._objNextVideoCoin.text);
        Assert.Equal("WATCH VIDEO", video._textNextVideoCoin.text);
        video.ShowReclama(true);
        video.ShowReclama(false);
        Assert.NotNull(Object.FindObjectOfType<NoVideoAvailable>());
        Assert.Equal((0, 5, 0), (game.currency, GameEnergyLogic.instance.Energy, ProgressManager.instance.settings.CollReclamForRuby));

        // The third video of the hour starts the cooldown; when it has passed the button works again.
        ProgressManager.instance.settings.CollReclamForRuby = 3;
        // A minute into the cooldown the button is disabled and counts down. 1801 s after the
        // stamp it works again and the view count is back to 0.
        ProgressManager.instance.settings.timerForRuby = DateTime.Now.AddSeconds(-60).ToString();
        EngineHost.Frame();
        Assert.False(video._btnFirstVideoCoin.interactable);
        Assert.StartsWith("28:5", video._textNextVideoCoin.text);
        ProgressManager.instance.settings.timerForRuby = DateTime.Now.AddSeconds(-1801).ToString();
        EngineHost.Frame();
        Assert.True(video._btnFirstVideoCoin.interactable);
        Assert.Equal(0, ProgressManager.instance.settings.CollReclamForRuby);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FacebookOnTheMapNeverLogsInAndItsShareTimesOut()
    {
        Fresh();
        var avatars = Inactive<FBAvatarsManager>("FBAvatars");
        Wire(avatars, avatars.transform);
        // One avatar slot for index 5, with a matching frame named f5 under AvatarFrames.
        var slot = Go("slot", avatars.AvatarHolder.transform, typeof(RawImage));
        avatars.avatars.Add(new FBAvatarsManager.FBAvatarHolder(5, slot, slot.GetComponent<RawImage>()));
        Go("f5", avatars.AvatarFrames.transform);
        avatars.gameObject.SetActive(true);
        var map = LevelMap();
        var win = map.win;
        // Logged out, the map offers the +500 login reward and keeps the avatar slot hidden.
        Assert.True(win.fb_btnLoginReward.activeSelf);
        Assert.Equal("+500", win.fb_rewardText.text);
        Assert.False(slot.activeSelf);

        // Two logins and a score load leave the player logged out, with no users and the avatar
        // frame hidden.
        win.Login();
        win.Login();
        FBManager.LoadAppScores();
        Assert.False(FBManager.isLogged);
        Assert.True(win.fb_btnLoginReward.activeSelf && !win.fb_ConnectionSuccess.activeSelf);
        Assert.Empty(FBManager.users);
        Assert.False(avatars.avatars[0].frameOver.activeSelf);

        int fuel = GameEnergyLogic.instance.Energy;
        win.fb_beatFriend.SetActive(true);
        // A share shows the loading indicator. After 5 s with no answer it hides the indicator and
        // the beat-friend panel and gives no fuel.
        win.FacebookShare();
        EngineHost.Frame();
        Assert.True(win.loadingObj.activeSelf);
        EngineHost.RunSeconds(5.1f);
        Assert.False(win.loadingObj.activeSelf || win.fb_beatFriend.activeSelf);
        Assert.Equal(fuel, GameEnergyLogic.instance.Energy);
        win.gameObject.SetActive(false);
        avatars.gameObject.SetActive(false);

        // A failed delete of the player's score reaches the delete listeners.
        bool? deleted = null;
        // The handler is removed right after the call, so the failed result must arrive during
        // DeletePlayerScores itself.
        FBManager.DelUserScoresRequest onDeleted = ok => deleted = ok;
        FBManager.OnUserScoreDeleted += onDeleted;
        FBManager.DeletePlayerScores();
        FBManager.OnUserScoreDeleted -= onDeleted;
        Assert.False(deleted);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnAvatarSlotWipesInEachPictureWholeFromAnyCorner()
    {
        Fresh();
        // W and H are the picture size; the corners below sit one pixel in from each edge.
        const int W = 6, H = 10;
        // Builds a W by H texture filled with one color, pixel by pixel in row order.
        Texture2D Plain(Color c) { var t = new Texture2D(W, H); for (int i = 0; i < W * H; i++) t.SetPixel(i % W, i / W, c); return t; }
        var slot = Go("slot", null, typeof(RawImage));
        // The second call, three frames after the first, starts again with the same two pictures.
        AnimatedRawImage.SetAnimatedTextures(slot, Plain(Color.red), Plain(Color.blue));
        EngineHost.Frames(3);
        AnimatedRawImage.SetAnimatedTextures(slot, Plain(Color.red), Plain(Color.blue));

        // Each wipe of the tall picture first reaches the corner it starts from and ends with every
        // pixel changed; in time each corner starts one.
        var corners = new[] { (1, 1), (W - 2, 1), (1, H - 2), (W - 2, H - 2) };
        var starts = new HashSet<(int, int)>();
        Color shown = Color.red;
        bool started = false;
        // Runs until every corner has started a wipe, for at most 20000 frames.
        for (int f = 0; f < 20000 && starts.Count < 4; f++)
        {
            EngineHost.Frame();
            var tex = (Texture2D)slot.GetComponent<RawImage>().texture;
            // The corners whose pixel already differs from the picture taken as shown.
            var changed = corners.Where(c => tex.GetPixel(c.Item1, c.Item2) != shown).ToList();
            // The first frame of a wipe that touches any corner must touch exactly one, which is
            // recorded as that wipe's start.
            if (!started && changed.Count > 0)
            {
                starts.Add(Assert.Single(changed));
                started = true;
            }
            // Once every pixel differs, the wipe is whole: the other color becomes the shown one
            // and the next wipe may start.
            if (Enumerable.Range(0, W * H).All(i => tex.GetPixel(i % W, i / W) != shown))
            {
                shown = shown == Color.red ? Color.blue : Color.red;
                started = false;
            }
        }
        Assert.Equal(4, starts.Count);
        Assert.Empty(EngineHost.Exceptions);
    }
}
