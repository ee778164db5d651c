/*
 * Exercises the shop, car select, coins-and-fuel window, fuel logic and legacy shop code end to
 * end inside the test engine host. Each test starts a run with ShopRig.Fresh, sets progress
 * through ProgressManager.instance and builds a view with ShopRig. It then presses buttons or
 * advances frames and simulated seconds, and checks coins, fuel, owned cars, loaded scenes and
 * label texts. Without a PaidStore in InAppManager.instance, paid purchases and video offers grant
 * nothing. Most tests end by asserting that the host recorded no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class ShopTests
{
    /// <summary>
    /// Shorthand for the saved game state that every test reads and writes.
    /// </summary>
    static ProgressManager.Game Game { get { return ProgressManager.instance.game; } }

    /// <summary>
    /// One frame after building lets the view's start-up code fill its labels and buttons before a
    /// test reads them.
    /// </summary>
    static UIShopView OpenShop()
    {
        var shop = ShopRig.BuildShop();
        EngineHost.Frame();
        return shop;
    }

    static CarSelectView OpenCarSelect()
    {
        var view = ShopRig.BuildCarSelect();
        EngineHost.Frame();
        return view;
    }

    /// <summary>
    /// Opens the pack and marks levels from to to, inclusive, as mission wins; Win(2, 1, 3) marks
    /// levels 1, 2 and 3 of pack 2.
    /// </summary>
    static void Win(int pack, int from, int to)
    {
        ProgressManager.instance.levels.Pack(pack).isOpen = true;
        for (int i = from; i <= to; i++) ProgressManager.instance.levels.Pack(pack).Level(i).isMissionWin = true;
    }

    [Fact]
    public void UpgradeShopSpendsCoinsOnPartsRamsAndDecalsAndRefreshesTheView()
    {
        ShopRig.Fresh();
        Game.currency = 1500;
        Game.boughtCars[1] = true;
        Game.activeCar = 1;
        Game.activeLevelSelected = true;
        var shop = OpenShop();
        var car = ProgressManager.instance.cars[1];
        // After the first frame the labels show the coins as set, the starting 5 fuel and 150 for
        // the engine's next level.
        Assert.Equal("1500", shop.coinsLabel.text);
        Assert.Equal("5", shop.FueLabel.text);
        Assert.Equal("150", shop.Engine.Price.text);
        Assert.True(shop.Engine.ActiveBtn.activeSelf);

        // Engine and rockets together cost 370 (150 + 220), so 1500 - 370 = 1130; the engine's
        // price moves on to 380 for its second level.
        ShopRig.Press(shop.Engine.Upg);
        ShopRig.Press(shop.Rockets.Upg);
        Assert.Equal(1, car.engineActLev);
        Assert.Equal(1, car.activeWeapon);
        Assert.True(shop.Engine.Points[0].activeSelf);
        Assert.False(shop.Engine.Points[1].activeSelf);
        Assert.Equal("380", shop.Engine.Price.text);
        Assert.Equal("1130", shop.coinsLabel.text);

        // Rams is read back by field name, as BuildShop stored it.
        var ram = Get<List<UIShopView.Ram>>(shop, "Rams")[0];
        ShopRig.Press(ram.Buy);
        Assert.Equal(1, car.ramSkiner[0]);
        Assert.True(ram.Activated.activeSelf);
        Assert.False(ram.PricePanel.activeSelf);

        // Decal 1 then decal 0 leave 10 coins, so the ram and both decals cost 1120 together;
        // pressing the owned decal 1 again charges nothing and only makes it the active decal.
        ShopRig.Press(shop.Decals[1].Buy);
        ShopRig.Press(shop.Decals[0].Buy);
        Assert.Equal(10, Game.currency);
        ShopRig.Press(shop.Decals[1].Buy);
        Assert.Equal(10, Game.currency);
        Assert.Equal(1, car.activeDecal);
        Assert.True(shop.Decals[1].Activated.activeSelf);
        Assert.True(shop.Decals[0].Avalible.activeSelf);
        // With 10 coins the engine's 380 is out of reach, so its active button is off.
        Assert.False(shop.Engine.ActiveBtn.activeSelf);

        // Wheels are unaffordable: nothing is bought, and after two frames the coins-and-fuel
        // window is open on its coins tab.
        ShopRig.Press(shop.Wheels.Upg);
        EngineHost.Frames(2);
        Assert.Equal(0, car.boughtWheels);
        Assert.Equal(10, Game.currency);
        var window = ShopRig.Window;
        Assert.True(window.MainPanel.activeSelf);
        Assert.True(Get<GameObject>(window, "_getCoinsContent").activeSelf);

        // Health, nitro and absorbers rise a level each, at the next level's price of "ShopPricesCar1".
        var prices = Config.Load<SerializableClasses.ShopData>("ShopPricesCar1");
        // Levels are read before the presses, so the prices checked are those of the level each
        // part moves to.
        var (armor, nitro, absorb) = (car.armorActLev, car.nitroActLev, car.boughtAbsorbers);
        Game.currency = 1000;
        ShopRig.Press(shop.Armor.Upg);
        ShopRig.Press(shop.Nitro.Upg);
        ShopRig.Press(shop.Absorb.Upg);
        Assert.Equal((armor + 1, nitro + 1, absorb + 1), (car.armorActLev, car.nitroActLev, car.boughtAbsorbers));
        Assert.Equal(1000 - prices.Armor[armor + 1] - prices.Nitro[nitro + 1] - prices.Absorbers[absorb + 1], Game.currency);
        Assert.Equal(Game.currency.ToString(), shop.coinsLabel.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ShopTutorialAndButtonsFollowTheProgress()
    {
        ShopRig.Fresh();
        Game.currency = 99;
        var shop = OpenShop();
        // With 99 coins and no level chosen, the tutorial stays hidden and only Levels shows;
        // pressing it loads Preloader and then Levels within five frames.
        Assert.False(shop.TutorialGO.activeSelf);
        Assert.True(shop.Levels.gameObject.activeSelf);
        Assert.False(shop.Race.gameObject.activeSelf);
        ShopRig.Press(shop.Levels);
        EngineHost.Frames(5);
        Assert.Equal(new[] { "Preloader", "Levels" }, ShopRig.Scenes.ToArray());

        Game.currency = 100;
        Game.activeLevelSelected = true;
        // With a chosen level in pack 5, the video race button RACEAD replaces Race and the
        // tutorial shows.
        ProgressManager.instance.levels.active_pack = 5;
        shop = OpenShop();
        Assert.True(shop.TutorialGO.activeSelf);
        Assert.True(shop.RACEAD.gameObject.activeSelf);
        Assert.False(shop.Race.gameObject.activeSelf);
        // TutorialClick hides the tutorial and records the shop tutorial in tutorShop.
        shop.TutorialClick();
        Assert.False(shop.TutorialGO.activeSelf);
        Assert.Equal(1, ProgressManager.instance.tutorial.tutorShop);

        // Pack 5 races need a video: there is none, so nothing is spent or loaded.
        ShopRig.Press(shop.RACEAD);
        EngineHost.RunSeconds(1);
        Assert.Equal(5, GameEnergyLogic.instance.Energy);
        Assert.Equal("Levels", Application.loadedLevelName);

        // Back loads CarSelect normally, and Levels once isTurnire is set.
        ShopRig.Press(shop.BackButton);
        Assert.Equal("CarSelect", Application.loadedLevelName);
        ProgressManager.instance.levels.isTurnire = true;
        shop = OpenShop();
        ShopRig.Press(shop.BackButton);
        Assert.Equal("Levels", Application.loadedLevelName);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlayFromTheShopSpendsFuelAndLoadsTheLevelOrOpensTheFuelWindow()
    {
        ShopRig.Fresh();
        Game.activeLevelSelected = true;
        ProgressManager.instance.levels.active_pack = 2;
        ProgressManager.instance.levels.active_level = 3;
        // No fuel, and the refill clock starts now, so no unit comes back during the test.
        Game.energy = 0;
        Game.lastAddedDate = Ago(0);
        var shop = OpenShop();

        // Without fuel, Race plays the no-oil sound and loads only the coins-and-fuel window, open
        // on its fuel tab.
        ShopRig.Press(shop.Race);
        EngineHost.Frames(2);
        Assert.True(Audio.IsSoundPlaying("no_oil_to_start"));
        Assert.True(Get<GameObject>(ShopRig.Window, "_getFuelContent").activeSelf);
        Assert.Equal(new[] { "ShopCanvasWindow" }, ShopRig.Scenes.ToArray());

        // With 2 fuel the press spends one at once, leaving 1; a second later Preloader and the
        // level scene, named pack_level as 2_3, have loaded.
        GameEnergyLogic.instance.AddFuel(2);
        ShopRig.Press(shop.Race);
        Assert.Equal(1, GameEnergyLogic.instance.Energy);
        EngineHost.RunSeconds(1);
        Assert.Equal(new[] { "ShopCanvasWindow", "Preloader", "2_3" }, ShopRig.Scenes.ToArray());

        // From the menu: the last open level but the ninth, level 8 of pack 1, is saved and loaded.
        for (int i = 2; i <= 9; i++) ProgressManager.instance.levels.Pack(1).Level(i).isOpen = true;
        GameManager.instance.OnStateChange(GameManager.gameState.Menu);
        shop = OpenShop();
        ShopRig.Press(shop.Race);
        EngineHost.RunSeconds(1);
        Assert.Equal("1_8", ShopRig.Scenes.Last());
        Assert.Equal(8, ProgressManager.instance.levels.active_level);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CarSelectShowsEachCarSelectsAnOwnedOneAndBuysCarOneForCoins()
    {
        ShopRig.Fresh();
        Game.currency = 2000;
        // Both packs are won in full, yet opening leaves car 1 unowned and the coins untouched.
        Win(1, 1, 9);
        Win(2, 1, 9);
        var view = OpenCarSelect();
        Assert.False(Game.boughtCars[1]);
        Assert.Equal(2000, Game.currency);
        // Car 0 is owned, so its coin price is hidden and its upgrade hint shows; car 1 costs 3000
        // coins and car 2 shows a store price.
        Assert.True(view.CarsViews[0].UpgradeAvailable.gameObject.activeSelf);
        Assert.False(view.CarsViews[0].CoinsCostPanel.activeSelf);
        Assert.Equal("3000", view.CarsViews[1].CoinsTxt.text);
        Assert.Equal("$4.99", view.CarsViews[2].CoinsTxt.text);
        Assert.Equal(2, ProgressManager.instance.cars[1].boughtWeapons);
        Assert.Equal(6, ProgressManager.instance.cars[3].engineActLev);
        Assert.Equal(4, ProgressManager.instance.cars[4].armorActLev);

        // Too few coins: the window opens on its coins tab, nothing is bought.
        ShopRig.Press(view.CarsViews[1].CarBuyBtn);
        EngineHost.Frames(2);
        Assert.False(Game.boughtCars[1]);
        Assert.True(ShopRig.Window.MainPanel.activeSelf);
        Assert.True(Get<GameObject>(ShopRig.Window, "_getCoinsContent").activeSelf);

        // 3500 - 3000 leaves 500, and car 1's coin panel hides once it is owned.
        Game.currency = 3500;
        ShopRig.Press(view.CarsViews[1].CarBuyBtn);
        Assert.True(Game.boughtCars[1]);
        Assert.Equal(500, Game.currency);
        Assert.False(view.CarsViews[1].CoinsCostPanel.activeSelf);

        // With two pack 5 levels complete, selecting locked car 4 opens the nemesis part of the
        // locked window, its count starting "2/".
        ProgressManager.instance.levels.Pack(5).Level(1).isComplete = true;
        ProgressManager.instance.levels.Pack(5).Level(2).isComplete = true;
        ShopRig.Press(view.CarsViews[4].CarSellectBtn);
        Assert.True(view.LockedWindow.CompleteNemesis.activeSelf);
        Assert.StartsWith("2/", view.LockedWindow.NemesisProgress.text);

        // Selecting owned car 1 makes it both the active and the real active car and loads ShopNew
        // 2.
        ShopRig.Press(view.CarsViews[1].CarSellectBtn);
        Assert.Equal(1, Game.activeCar);
        Assert.Equal(1, Game.RealActiveCar);
        Assert.Equal("ShopNew 2", Application.loadedLevelName);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CarOneNeedsPackTwoLevelNineAndIsBoughtByItselfOnlyOnce()
    {
        ShopRig.Fresh();
        Game.currency = 7000;
        Win(1, 1, 9);
        Win(2, 1, 3);
        // This first place gives the one cup counted later.
        ProgressManager.instance.levels.Pack(1).Level(1).isFirstPlace = true;
        var view = OpenCarSelect();
        // Each car's cups are its "CarCups"; the cups panel shows on car 1, which is bought for coins and cups, until it is owned.
        Assert.Equal(new[] { 0, 17, 0, 0, 0 }, view.CarsInfo.Select(c => c.CupsPrice).ToArray());
        Assert.True(view.CarsViews[1].CupsCostPanel.activeSelf);
        // After a second the cups won count up on car 1's panel, and the count is kept.
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("1/17", view.CarsViews[1].CupsCostTxt.text);
        Assert.Equal(1, ProgressManager.instance.levels.animatedCups);
        Assert.False(view.CarsViews[0].CupsCostPanel.activeSelf);
        // With pack 2 level 9 not won, the press buys nothing despite 7000 coins and shows the
        // not-enough-cups part of the locked window.
        ShopRig.Press(view.CarsViews[1].CarBuyBtn);
        Assert.False(Game.boughtCars[1]);
        Assert.True(view.LockedWindow.NoEnoughtCups.activeSelf);
        Assert.Equal("12/17", view.LockedWindow.txtLevel.text);

        // Winning pack 2 level 9 and reopening buys car 1 by itself: 7000 - 3000 = 4000; a further
        // opening charges nothing more.
        Win(2, 9, 9);
        view = OpenCarSelect();
        Assert.True(Game.boughtCars[1]);
        Assert.False(view.CarsViews[1].CupsCostPanel.activeSelf);
        Assert.Equal(4000, Game.currency);
        OpenCarSelect();
        Assert.Equal(4000, Game.currency);
    }

    [Fact]
    public void PremiumCarsAndTheMegapackAreGrantedOnlyByAPaidPurchase()
    {
        ShopRig.Fresh();
        var view = OpenCarSelect();
        // The megapack offer is built on an inactive panel and switched on once its fields are
        // set; without a PaidStore its price reads $8.00.
        var panel = Go("Megapack", view.transform);
        panel.SetActive(false);
        var megapack = panel.AddComponent<DiscondForCarSellect>();
        megapack.discond = Go("Offer", panel.transform);
        megapack.Goldcount = Txt("Gold", megapack.discond.transform);
        megapack.Price = Txt("Price", megapack.discond.transform);
        megapack.Buy = Btn("Buy", megapack.discond.transform);
        megapack.CSV = view;
        panel.SetActive(true);
        Assert.Equal("$8.00", megapack.Price.text);

        // Without a PaidStore, buying car 2, selecting car 3 and buying the megapack grant no car,
        // no coins and no purchase flag.
        ShopRig.Press(view.CarsViews[2].CarBuyBtn);
        ShopRig.Press(view.CarsViews[3].CarSellectBtn);
        ShopRig.Press(megapack.Buy);
        Assert.False(Game.boughtCars[2] || Game.boughtCars[3]);
        Assert.Equal(0, Game.currency);
        Assert.False(ProgressManager.instance.review.atLeastOnePurchase);

        var store = new PaidStore();
        InAppManager.instance = store;
        // TempRefresh redraws the car panels, so they now show PaidStore prices such as "CarDragon
        // price".
        view.TempRefresh();
        Assert.Equal("CarAlianAnd price", view.CarsViews[2].CoinsTxt.text);
        Assert.Equal("CarDragon price", view.CarsViews[3].CoinsTxt.text);
        // The paid buy records one CarDragon purchase, owns and activates car 3 and sets the
        // purchase flag.
        ShopRig.Press(view.CarsViews[3].CarBuyBtn);
        Assert.Equal(new[] { "CarDragon" }, store.bought.ToArray());
        Assert.True(Game.boughtCars[3]);
        Assert.Equal(3, Game.activeCar);
        Assert.True(ProgressManager.instance.review.atLeastOnePurchase);
        Assert.False(view.CarsViews[3].CoinsCostPanel.activeSelf);

        // The megapack then grants car 2 and coinsPack4 coins on top of 0, and hides its offer.
        ShopRig.Press(megapack.Buy);
        Assert.True(Game.boughtCars[2]);
        Assert.Equal(PriceConfig.instance.currency.coinsPack4, Game.currency);
        Assert.False(megapack.discond.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CoinsAndFuelWindowSellsFuelForCoinsAndHandsBackTheGame()
    {
        ShopRig.Fresh();
        Game.currency = 1000;
        Game.energy = 2;
        Game.lastAddedDate = Ago(0);
        var view = ShopRig.BuildShopWindow();
        // The model drives the window built above, which stays closed until ShowMainPanel.
        var model = new ShopWindowModel(view);
        Assert.False(view.MainPanel.activeSelf);
        ProgressManager.Game changed = null;
        // With false the panel opens on its fuel tab, and the callback captures the game object
        // the model changes.
        model.ShowMainPanel(false, Game, g => changed = g);
        EngineHost.Frame();
        var fuel = Get<List<Button>>(view, "_buyFuelBtns");
        var coins = Get<List<Button>>(view, "_buyCoinsBtns");
        Assert.True(Get<GameObject>(view, "_getFuelContent").activeSelf);
        Assert.True(Get<Button>(view, "_fuelTimerBtn").gameObject.activeSelf);
        // Fuel offer 2 costs 400 coins for 15 fuel; offer 4 is sold for money at $2.99.
        Assert.Equal("400", fuel[2].GetComponentInChildren<Text>().text);
        Assert.Equal("15", Get<List<Text>>(view, "_fuelValues")[2].text);
        Assert.Equal("$2.99", fuel[4].GetComponentInChildren<Text>().text);
        Assert.Equal("2", Get<Text>(view, "_fuelText").text);

        // 1000 - 400 = 600 coins and 2 + 15 = 17 fuel, both shown on the labels, and the fuel
        // timer button hides.
        ShopRig.Press(fuel[2]);
        EngineHost.Frame();
        Assert.Same(Game, changed);
        Assert.Equal(600, Game.currency);
        Assert.Equal(17, GameEnergyLogic.instance.Energy);
        Assert.Equal("600", Get<Text>(view, "_coinsText").text);
        Assert.Equal("17", Get<Text>(view, "_fuelText").text);
        Assert.False(Get<Button>(view, "_fuelTimerBtn").gameObject.activeSelf);

        // Too few coins for 30 fuel: the coins tab instead.
        ShopRig.Press(fuel[3]);
        Assert.Equal(600, Game.currency);
        Assert.True(Get<GameObject>(view, "_getCoinsContent").activeSelf);
        var amounts = Get<List<Text>>(view, "_currencyPacksAmount");
        // The first coin slot shows the config's video coin amount; slot 1 sells 2000 coins for
        // $0.99.
        Assert.Equal(ConfigFormap.instance.currency.CollCoinZaREclamu.ToString(), amounts[0].text);
        Assert.Equal("2000", amounts[1].text);
        Assert.Equal("$0.99", coins[1].GetComponentInChildren<Text>().text);

        // Unpaid purchases and no video: nothing is given.
        ShopRig.Press(coins[1]);
        ShopRig.Press(coins[0]);
        ShopRig.Press(fuel[4]);
        Assert.Equal(600, Game.currency);
        Assert.False(Game.isInfinite);
        Assert.Equal(0, ProgressManager.instance.settings.CollReclamForRuby);

        // Closing hides the main panel after two frames.
        ShopRig.Press(Get<Button>(view, "_closeBtn"));
        EngineHost.Frames(2);
        Assert.False(view.MainPanel.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PaidPacksGrantTheirOwnCoinsAndUnlimitedFuel()
    {
        ShopRig.Fresh();
        var store = new PaidStore();
        InAppManager.instance = store;
        var view = ShopRig.BuildShopWindow();
        var model = new ShopWindowModel(view);
        // Purchases through PaidStore succeed at once.
        model.ShowMainPanel(true, Game, null);
        // Coin button 3 buys product Moneytier3 and grants coinsPack4 coins, starting from 0.
        ShopRig.Press(Get<List<Button>>(view, "_buyCoinsBtns")[3]);
        Assert.Equal(new[] { "Moneytier3" }, store.bought.ToArray());
        Assert.Equal(PriceConfig.instance.currency.coinsPack4, Game.currency);
        Assert.True(ProgressManager.instance.review.atLeastOnePurchase);

        // Switches to the fuel tab; unlimited fuel from offer 4 disables offer 0 but leaves video
        // offer 1 usable, and after a frame the label shows ∞.
        model.OnFuelButtonClick();
        var fuel = Get<List<Button>>(view, "_buyFuelBtns");
        ShopRig.Press(fuel[4]);
        Assert.True(Game.isInfinite);
        Assert.False(fuel[0].interactable);
        Assert.True(fuel[1].interactable);
        EngineHost.Frame();
        Assert.Equal("∞", Get<Text>(view, "_fuelText").text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void VideoButtonsLockAfterTheirCountUntilTheCooldownEnds()
    {
        ShopRig.Fresh();
        var limits = ConfigFormap.instance.currency;
        var settings = ProgressManager.instance.settings;
        // The coin video count is at its limit with its timer started 100 s ago; the fuel count is
        // at its limit, but its cooldown ended a second ago.
        settings.CollReclamForRuby = limits.CollReclamToTimerCoin;
        settings.timerForRuby = System.DateTime.Now.AddSeconds(-100).ToString();
        settings.CollReclamForFuel = limits.CollReclamToTimerFuel;
        settings.timerForFuel = System.DateTime.Now.AddSeconds(-limits.TimeFuelInSeconds - 1).ToString();
        var view = ShopRig.BuildShopWindow();
        new ShopWindowModel(view).ShowMainPanel(true, Game, null);
        EngineHost.Frame();

        // The coin video is locked with a mm:ss countdown of TimeCoinInSeconds - 100, or a second
        // less if the clock ticked; the fuel video is usable again and its count is back to 0.
        Assert.False(Get<List<Button>>(view, "_buyCoinsBtns")[0].interactable);
        Assert.True(view.CoinsVideoTimerObj.activeSelf);
        var left = System.TimeSpan.FromSeconds(limits.TimeCoinInSeconds - 100);
        Assert.Contains(view.CoinsVideoTimerObj.GetComponent<Text>().text, new[] { left, left.Add(System.TimeSpan.FromSeconds(-1)) }.Select(t => string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds)));
        Assert.True(Get<List<Button>>(view, "_buyFuelBtns")[1].interactable);
        Assert.True(view.FuelVideoTextObj.activeSelf);
        Assert.Equal(0, settings.CollReclamForFuel);
    }

    [Fact]
    public void FuelIsSpentPerRaceComesBackOverTimeAndIsSaved()
    {
        ShopRig.Fresh();
        var fuel = GameEnergyLogic.instance;
        // A fresh run starts with 5 fuel, and each race spends one: 5 - 2 = 3.
        Assert.Equal(5, fuel.Energy);
        fuel.GetFuelForRace();
        fuel.GetFuelForRace();
        Assert.Equal(3, fuel.Energy);

        // One unit came back 300 s into the next one.
        Game.lastAddedDate = Ago(900);
        // The asserts fit a 600 s refill: 900 s is one unit plus 300 s, leaving about 300 s, shown
        // as 05:00 to 04:58.
        Assert.Equal(4, fuel.Energy);
        Assert.InRange(fuel.GetTotalTime(), 299, 302);
        Assert.Contains(fuel.FuelTimer, new[] { "05:00", "04:59", "04:58" });
        // A long wait refills only up to 5, while AddFuel goes past it; 5 + 10 = 15 survives
        // Restart.
        Game.lastAddedDate = Ago(100000);
        Assert.Equal(5, fuel.Energy);

        fuel.AddFuel(10);
        Restart();
        Assert.Equal(15, fuel.Energy);

        // At 0 fuel no race is possible until isInfinite is set; Reset puts fuel back to 5.
        fuel.AddFuel(-15);
        Assert.False(fuel.isEnoughForRace);
        Game.isInfinite = true;
        Assert.True(fuel.isEnoughForRace);
        fuel.GetFuelForRace();
        Assert.Equal(0, fuel.Energy);
        GameEnergyLogic.Reset();
        Assert.Equal(5, fuel.Energy);

        // The cheat switch logs each change of the fuel, and only when it is on.
        Assert.DoesNotContain("Energy", Logged(() => fuel.AddFuel(1)));
        fuel.isDebug = true;
        // After Reset, 5 + 1 = 6, so the logged add reports Energy 7 with the added 1 in brackets.
        Assert.Contains("Energy 7 (1)", Logged(() => fuel.AddFuel(1)));
    }

    [Fact]
    public void LegacyShopLoadsItsDataAndInAppControlAddsCoinsWhenPaidOrByItsCheat()
    {
        ShopRig.Fresh();
        // The legacy shop parts are added to an inactive root, wired, then switched on, and
        // start-up must raise no exception.
        var root = new GameObject("Shop");
        root.SetActive(false);
        var model = root.AddComponent<ShopModel>();
        root.AddComponent<ShopIniter>().Model = model;
        var control = root.AddComponent<InAppControl>();
        root.SetActive(true);
        Assert.Empty(EngineHost.Exceptions);

        // Billing answers unpaid; the cheat adds the coin pack its button names.
        control.BuyCoinsForRealMoney(new GameObject("4"));
        Assert.Equal(0, Game.currency);
        Assert.False(ProgressManager.instance.review.atLeastOnePurchase);
        // The button object's name picks the pack: the cheat for 2 adds 6000, and a paid 4 adds
        // 20000 (6000 to 26000) and sets the purchase flag.
        control.BuyCoinsCheat(new GameObject("2"));
        Assert.Equal(6000, Game.currency);

        InAppManager.instance = new PaidStore();
        control.BuyCoinsForRealMoney(new GameObject("4"));
        Assert.Equal(26000, Game.currency);
        Assert.True(ProgressManager.instance.review.atLeastOnePurchase);
    }
}
