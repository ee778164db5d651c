/*
 * Builds the data behind the car selection screen and carries out car purchases. On Start it loads
 * five per-car shop price configs and the saved upgrade state. It then fills one CarInfoPanel per
 * entry in the bought-cars array with prices, availability flags and stat numbers. Drawing and
 * messages go through empty virtual hooks such as InitView, TempRefresh and ShowCoinsPanel, which
 * a subclass overrides. Car 1 is bought with coins once a mission result is reached, cars 2 and 3
 * go through in-app purchases that call BuyCarForRealMoney on success, and car 4 only reports
 * progress. All state lives in the ProgressManager singleton and is saved after each change.
 */
using Lorvizo.DebugModule;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarSelectModel : MonoBehaviour
{
    /// <summary>
    /// Filled from ProgressManager's cars in AutoInit and indexed by car number, in step with
    /// PriceData.
    /// </summary>
    public ProgressManager.CarUpgrades[] CarUpgrades;

    /// <summary>
    /// Indexed by car number; UpdateInfo overwrites existing entries and appends only missing ones,
    /// so repeated refreshes do not grow the list.
    /// </summary>
    public List<CarInfoPanel> CarsInfo = new List<CarInfoPanel>();
    /// <summary>
    /// Five entries, one per car number, from the ShopPricesCar configs; UpdateInfo indexes it by
    /// bought-car slot, so that array must not be longer than five.
    /// </summary>
    private SerializableClasses.ShopData[] PriceData;
    /// <summary>
    /// Rewritten on every TotalStars read, so a value given to the setter is lost at the next read;
    /// the same holds for _totalCups.
    /// </summary>
    private int _totalStars;
    private int _totalCups;
    private int _totalCoins;

    /// <summary>
    /// AutoInit must run first because UpdateInfo and CheckAutoBuy read PriceData and CarUpgrades.
    /// The coroutine argument is read after CheckAutoBuy, so a car 1 auto-bought just now already
    /// counts as owned and only the loop is enabled.
    /// </summary>
    private void Start()
    {
        AutoInit();
        UpdateInfo();
        InitView();
        GameManager.instance.OnStateChange(GameManager.gameState.CarSelect);
        CheckAutoBuy();
        StartCoroutine(waitAndAnimateCups(ProgressBase<ProgressManager>.instance.game.boughtCars[1]));
    }

    /// <summary>
    /// Waits about one second of unscaled time, so a paused timeScale does not stall it. It then
    /// enables the cups animator. Unless onlyLoop is set, it plays the cup clip and afterwards
    /// counts the car 1 cup label up to the current total.
    /// </summary>
    IEnumerator waitAndAnimateCups(bool onlyLoop)
    {
        float dt = 1;

        while (dt > 0)
        {
            dt -= Time.unscaledDeltaTime;
            yield return null;
        }

        CarSelectView view = FindObjectOfType<CarSelectView>();

        if (view != null && view.cupsAnimator != null)
        {
            view.cupsAnimator.enabled = true;

            if (onlyLoop)
            {
                yield break;
            }

            ActiveAnimation anim = ActiveAnimation.Play(view.cupsAnimator, "predatorCup", AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);

            anim.onFinished.Add(new EventDelegate(() =>
            {
                view.cupsAnimator.enabled = true;
                // The count starts from the number before the slash in the label, e.g. "3/10"
                // gives 3. Otherwise it starts from the stored animatedCups value. If the number
                // fails to parse, TryParse leaves it at 0.
                string[] cupsParts = view.CarsViews[1].CupsCostTxt.text.Split('/');
                int from = ProgressBase<ProgressManager>.instance.levels.animatedCups;

                if (cupsParts.Length == 2)
                {
                    Int32.TryParse(cupsParts[0], out from);
                }

                StartCoroutine(AnimateText(view.CarsViews[1].CupsCostTxt, from, TotalCups, CarsInfo[1].CupsPrice));
                // Remembers the total so the next visit counts up from here instead of from the
                // old value.
                ProgressBase<ProgressManager>.instance.levels.animatedCups = TotalCups;
            }
            ));
        }
    }

    /// <summary>
    /// Shows each value from 'from' to 'to' inclusive and holds each one for four frames. For
    /// example, 3 to 5 with max 10 shows "3/10", "4/10" and "5/10" over 12 frames. When from is
    /// greater than to, the text is left as it is.
    /// </summary>
    IEnumerator AnimateText(Text t, int from, int to, int max)
    {
        while (from <= to)
        {
            t.text = string.Format("{0}/{1}", from, max);
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            from++;
        }

        yield break;
    }

    /// <summary>
    /// Loads ShopPricesCar0 to ShopPricesCar4, one per car number, and takes the car upgrade array
    /// from the progress singleton.
    /// </summary>
    void AutoInit()
    {
        SerializableClasses.ShopData[] PriceList = new SerializableClasses.ShopData[5];

        for (int i = 0; i < 5; i++)
        {
            PriceList[i] = Config.Load<SerializableClasses.ShopData>("ShopPricesCar" + i);
        }

        ProgressManager.CarUpgrades[] CarList = ProgressBase<ProgressManager>.instance.cars;
        CarUpgrades = CarList;
        PriceData = PriceList;
    }

    /// <summary>
    /// Rebuilds every car's panel data from PriceData, ownership, upgrade state and the GetCarChar
    /// stats. It must be called after AutoInit.
    /// </summary>
    public void UpdateInfo()
    {
        for (int i = 0; i < ProgressBase<ProgressManager>.instance.game.boughtCars.Length; i++)
        {
            CarInfoPanel t = new CarInfoPanel();
            t.Name = PriceData[i].CarName;
            t.isBuyed = ProgressBase<ProgressManager>.instance.game.boughtCars[i];
            t.isUpgradeAvalible = isUpgradeAvalible(i);
            t.isForRealMoney = PriceData[i].isForRealMoney;
            // Cars sold for real money always count as purchasable; the others depend on
            // isPurchaseAvalible.
            t.isPurchaseAvalible = t.isForRealMoney ? true : isPurchaseAvalible(i);

            // Cars 2 and 3 pick the discounted or the regular store item. They show the store's
            // price when GetPrice returns one, or else the default string from PriceConfig.
            if (i == 2)
            {
                InAppSettings.Purchases id = Fortune.DiscountCarsIsAvailable ? InAppSettings.Purchases.CarAlianDisc : InAppSettings.Purchases.CarAlianAnd;
                string defaultPrice = Fortune.DiscountCarsIsAvailable ? PriceConfig.instance.carPrices.car3DiscPrice : PriceConfig.instance.carPrices.car3DefaultPrice;
                t.RealMoneyPrice = InAppManager.instance.GetPrice(id) ?? defaultPrice;
            }

            if (i == 3)
            {
                InAppSettings.Purchases id = Fortune.DiscountCarsIsAvailable ? InAppSettings.Purchases.CarDragonDisc : InAppSettings.Purchases.CarDragon;
                string defaultPrice = Fortune.DiscountCarsIsAvailable ? PriceConfig.instance.carPrices.car4DicsPrice : PriceConfig.instance.carPrices.car4DefaultPrice;
                t.RealMoneyPrice = InAppManager.instance.GetPrice(id) ?? defaultPrice;
            }

            t.CoinsPrice = PriceData[i].CarPrice;
            t.StarsPrice = PriceData[i].CarStars;
            t.CupsPrice = PriceData[i].CarCups;
            GetCarChar(t, i);

            if (CarsInfo.Count > i)
            {
                CarsInfo[i] = t;
            }
            else
            {
                CarsInfo.Add(t);
            }
        }
    }

    /// <summary>
    /// Fills the four stat numbers from the config entry for the current upgrade level. A level
    /// above zero reads index level minus one, and level zero reads the car's start values. For
    /// example, engine level 2 reads Engine[1], and a value of 250 gives EngineChar 2 through
    /// integer division.
    /// </summary>
    public void GetCarChar(CarInfoPanel c, int id)
    {
        SerializableClasses.CarsValues.StartData start = Config.Load<SerializableClasses.CarsValues.StartData>("CarStartValue_" + id.ToString());
        SerializableClasses.CarData conf = Config.Load<SerializableClasses.CarData>("CarSettings" + id.ToString());

        if (CarUpgrades[id].engineActLev > 0)
        {
            c.EngineChar = (int)conf.Engine[CarUpgrades[id].engineActLev - 1] / 100;
        }
        else
        {
            c.EngineChar = (int)start._engine.MaxSpeed / 100;
        }

        if (CarUpgrades[id].activeWeapon > 0)
        {
            // Each factor is truncated to int before multiplying, so dmg 25 and number 3 give 75 /
            // 10 = 7.
            c.RocketChar = (int)conf.Rockets[CarUpgrades[id].activeWeapon - 1].dmg * (int)conf.Rockets[CarUpgrades[id].activeWeapon - 1].number / 10;
        }
        else
        {
            c.RocketChar = (int)start._rockets._Rocket.dmg * (int)start._rockets._Rocket.number / 10;
        }

        if (CarUpgrades[id].nitroActLev > 0)
        {
            // Turbo is shown as the maximum value minus 90, so a maximum of 100 gives 10, and
            // maxima below 90 give negative numbers.
            c.TurboChar = (int)conf.Turbo[CarUpgrades[id].nitroActLev - 1] - 90;
        }
        else
        {
            c.TurboChar = (int)start._turbo.MaxValue - 90;
        }

        if (CarUpgrades[id].armorActLev > 0)
        {
            c.HealthChar = (int)conf.Health[CarUpgrades[id].armorActLev - 1] / 20;
        }
        else
        {
            c.HealthChar = (int)start._health.BaseValue / 20;
        }
    }

    /// <summary>
    /// Plain record of what one car's panel shows; UpdateInfo creates a new instance per car on
    /// each refresh.
    /// </summary>
    public class CarInfoPanel
    {
        public bool isBuyed;
        public bool isUpgradeAvalible;
        public bool isPurchaseAvalible;
        public bool isForRealMoney;
        public string Name = "";
        public string RealMoneyPrice;
        public int CoinsPrice;
        public int StarsPrice;
        public int CupsPrice;
        public int EngineChar;
        public int RocketChar;
        public int TurboChar;
        public int HealthChar;
    }

    /// <summary>
    /// Counts won missions over packs 1 to 5, starting at level index 1, so each pack's level 0
    /// never counts. The count is redone from scratch on every read.
    /// </summary>
    public int TotalStars
    {
        get
        {
            _totalStars = 0;

            for (int i = 1; i <= 5; i++)
            {
                for (int j = 1; j < ProgressBase<ProgressManager>.instance.levels.Pack(i)._level.Length; j++)
                {
                    _totalStars += ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isMissionWin ? 1 : 0;
                }
            }

            return _totalStars;
        }
        set
        {
            _totalStars = value;
        }
    }

    /// <summary>
    /// Same scan as TotalStars, but it counts first places.
    /// </summary>
    public int TotalCups
    {
        get
        {
            _totalCups = 0;

            for (int i = 1; i <= 5; i++)
            {
                for (int j = 1; j < ProgressBase<ProgressManager>.instance.levels.Pack(i)._level.Length; j++)
                {
                    _totalCups += ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isFirstPlace ? 1 : 0;
                }
            }

            return _totalCups;
        }
        set
        {
            _totalCups = value;
        }
    }

    public int TotalCoins
    {
        get
        {
            return ProgressBase<ProgressManager>.instance.game.currency;
        }
    }

    /// <summary>
    /// Car 1 depends only on a result in pack 2 level 8, not on coins. Other cars need coins, stars
    /// and cups each at least equal to the price, and each total is recounted on the call.
    /// </summary>
    public bool isPurchaseAvalible(int car)
    {
        if (car == 1)
        {
            if (ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(8).isFirstPlace ||
                ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(8).isMissionWin)
            {
                return true;
            }

            return false;
        }

        if (PriceData[car].CarPrice <= TotalCoins &&
            TotalStars >= PriceData[car].CarStars &&
            TotalCups >= PriceData[car].CarCups)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true as soon as any single upgrade is affordable with current coins. For tiered
    /// items, the next tier's price sits at current index plus one and must exist. For example,
    /// armorActLev 1 with three Armor prices checks Armor[2].
    /// </summary>
    public bool isUpgradeAvalible(int car)
    {
        int cu = ProgressBase<ProgressManager>.instance.game.currency;

        if (PriceData[car].Absorbers.Length > CarUpgrades[car].boughtAbsorbers + 1 &&
            PriceData[car].Absorbers[CarUpgrades[car].boughtAbsorbers + 1] <= cu)
        {
            return true;
        }
        if (PriceData[car].Armor.Length > CarUpgrades[car].armorActLev + 1 &&
            PriceData[car].Armor[CarUpgrades[car].armorActLev + 1] <= cu)
        {
            return true;
        }

        // A decal counts when it is not yet bought and its price fits the coins.
        for (int dc = 0; dc < PriceData[car].Decals.Length; dc++)
        {
            if (!CarUpgrades[car].boughtDecals[dc] && PriceData[car].Decals[dc] <= cu)
            {
                return true;
            }
        }

        if (PriceData[car].Engine.Length > CarUpgrades[car].engineActLev + 1 &&
            PriceData[car].Engine[CarUpgrades[car].engineActLev + 1] <= cu)
        {
            return true;
        }
        if (PriceData[car].Nitro.Length > CarUpgrades[car].nitroActLev + 1 &&
            PriceData[car].Nitro[CarUpgrades[car].nitroActLev + 1] <= cu)
        {
            return true;
        }
        if (PriceData[car].Weapons.Length > CarUpgrades[car].boughtWeapons + 1 &&
            PriceData[car].Weapons[CarUpgrades[car].boughtWeapons + 1] <= cu)
        {
            return true;
        }
        if (PriceData[car].Wheels.Length > CarUpgrades[car].boughtWheels + 1 &&
            PriceData[car].Wheels[CarUpgrades[car].boughtWheels + 1] <= cu)
        {
            return true;
        }

        // A ram slot of -1 is treated as not owned and counts when its price is affordable.
        for (int rm = 0; rm < PriceData[car].Ram1.Length; rm++)
        {
            if (CarUpgrades[car].ramSkiner[rm] == -1 && PriceData[car].Ram1[rm] <= cu)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Empty hooks here; a subclass fills them in to draw the screen and show messages.
    /// </summary>
    public virtual void InitView()
    { }

    /// <summary>
    /// Gives car 1 automatically once pack 2 level 9 is won or placed first, if it is not owned and
    /// the coins cover its price. Unlike BuyCar, this leaves activeCar unchanged. TempRefresh runs
    /// in every case, and twice after a purchase.
    /// </summary>
    private void CheckAutoBuy()
    {
        int carnum = 1;

        if (ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(9).isMissionWin ||
            ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(9).isFirstPlace)
        {
            if (!ProgressBase<ProgressManager>.instance.game.boughtCars[carnum] && TotalCoins - PriceData[carnum].CarPrice >= 0)
            {
                ProgressBase<ProgressManager>.instance.game.boughtCars[1] = true;
                ProgressBase<ProgressManager>.instance.game.currency -= PriceData[carnum].CarPrice;
                ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);
                TempRefresh();
            }
        }

        TempRefresh();
    }

    /// <summary>
    /// In debug mode, cars 1, 2 and 3 are granted through a modal button instead of the store or
    /// coin rules. Car 1 is granted for free.
    /// </summary>
    public void BuyCar(int num)
    {
        if (DebugFacade.isDebug)
        {
            if (num == 2 || num == 3)
            {
                if (num == 2)
                {
                    Lorvizo.DebugModule.DebugWindows.ModalWindow.instance.Show("Debug buy car " + num.ToString(), new Lorvizo.DebugModule.DebugWindows.ButtonInfo("Buy", () =>
                    {
                        BuyCarForRealMoney(num, Fortune.DiscountCarsIsAvailable);
                    }));
                }
                if (num == 3)
                {
                    Lorvizo.DebugModule.DebugWindows.ModalWindow.instance.Show("Debug buy car " + num.ToString(), new Lorvizo.DebugModule.DebugWindows.ButtonInfo("Buy", () =>
                    {
                        BuyCarForRealMoney(num, Fortune.DiscountCarsIsAvailable);
                    }));
                }
                return;
            }
        }
        if (DebugFacade.isDebug && num == 1)
        {
            Lorvizo.DebugModule.DebugWindows.ModalWindow.instance.Show("Debug buy car " + num.ToString(), new Lorvizo.DebugModule.DebugWindows.ButtonInfo("Buy", () =>
            {
                Audio.PlayAsync("shop_purchase");
                ProgressBase<ProgressManager>.instance.game.boughtCars[1] = true;
                ProgressBase<ProgressManager>.instance.game.activeCar = num;
                ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);
                TempRefresh();
            }));
            return;
        }

        // Car 1 needs the pack 2 level 9 result and enough coins. Cars 2 and 3 hand
        // BuyCarForRealMoney to the store as the success callback. Car 4 buys nothing here and
        // only reports progress.
        switch (num)
        {
            case 1:
                if (ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(9).isMissionWin ||
                ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(9).isFirstPlace)
                {
                    if (TotalCoins - PriceData[num].CarPrice >= 0)
                    {
                        Audio.PlayAsync("shop_purchase");
                        ProgressBase<ProgressManager>.instance.game.boughtCars[1] = true;
                        ProgressBase<ProgressManager>.instance.game.activeCar = num;
                        ProgressBase<ProgressManager>.instance.game.currency -= PriceData[num].CarPrice;
                        ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);
                        TempRefresh();
                    }
                    else
                    {
                        ShowCoinsPanel();
                    }
                }
                else
                {
                    NoEnoughtCups(PriceData[num].CarCups, TotalCups);
                }
                break;
            case 2:
                if (Fortune.DiscountCarsIsAvailable)
                {
                    InAppManager.instance.Purchase(InAppSettings.Purchases.CarAlianDisc, () => BuyCarForRealMoney(num, true));
                }
                else
                {
                    // Without a discount, car 2's store item depends on the platform, and only
                    // Android and iPhone start a purchase.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        InAppManager.instance.Purchase(InAppSettings.Purchases.CarAlianAnd, () => BuyCarForRealMoney(num));
                    }

                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        InAppManager.instance.Purchase(InAppSettings.Purchases.CarAlianIOS, () => BuyCarForRealMoney(num));
                    }
                }
                break;
            case 3:
                if (Fortune.DiscountCarsIsAvailable)
                {
                    InAppManager.instance.Purchase(InAppSettings.Purchases.CarDragonDisc, () => BuyCarForRealMoney(num, true));
                }
                else
                {
                    InAppManager.instance.Purchase(InAppSettings.Purchases.CarDragon, () => BuyCarForRealMoney(num));
                }
                break;
            case 4:
                // Counts completed pack 5 levels from index 0, leaving out the last two. The count
                // and the full level count go to CompleatNemesis.
                int level = 0;

                for (int j = 0; j < ProgressBase<ProgressManager>.instance.levels.Pack(5)._level.Length - 2; j++)
                {
                    if (ProgressBase<ProgressManager>.instance.levels.Pack(5).Level(j).isComplete)
                    {
                        level++;
                    }
                }

                CompleatNemesis(level, ProgressBase<ProgressManager>.instance.levels.Pack(5)._level.Length);
                break;
        }
    }

    public virtual void NoEnoughtCups(int need, int have)
    { }

    public virtual void CompleatNemesis(int progress, int max)
    { }

    public virtual void TempRefresh()
    { }

    public virtual void ShowCoinsPanel()
    { }

    public virtual void ShowEarnStarsWindow(int stars)
    { }

    /// <summary>
    /// carnum must be 1 to 4 because carIds is indexed by carnum minus one. The car is marked owned
    /// and active and saved, then the review flag records a purchase.
    /// </summary>
    public void BuyCarForRealMoney(int carnum, bool discount = false)
    {
        Audio.PlayAsync("shop_purchase");

        string[] carIds = { "predator", "alien", "dragon", "defender" };
        Debug.Log("Purchased " + carIds[carnum - 1] + (discount ? " discount" : string.Empty));
        AnalyticsManager.LogEvent("premium shop", carIds[carnum - 1], discount ? "purchased_discount" : "purchased");

        ProgressBase<ProgressManager>.instance.game.boughtCars[carnum] = true;
        ProgressBase<ProgressManager>.instance.game.activeCar = carnum;
        ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);

        // The review value is read, changed and assigned back, so the flag reaches the manager
        // even if review is a value type.
        var review = ProgressBase<ProgressManager>.instance.review;
        review.atLeastOnePurchase = true;
        ProgressBase<ProgressManager>.instance.review = review;

        TempRefresh();
        UpdateDiscounts();
    }

    protected virtual void UpdateDiscounts()
    {
    }

    /// <summary>
    /// An owned car becomes the active car, is marked as clicked in PlayerPrefs, and the shop scene
    /// loads. An unowned car goes to the purchase flow.
    /// </summary>
    public void CarSellected(int num)
    {
        if (ProgressBase<ProgressManager>.instance.game.boughtCars[num])
        {
            ProgressBase<ProgressManager>.instance.game.activeCar = num;
            ProgressBase<ProgressManager>.instance.game.RealActiveCar = num;
            PlayerPrefs.SetInt("CarSelectUnlockedClicked_" + num.ToString(), 1);
            GameManager.instance.LoadLevel("ShopNew 2", false);
        }
        else
        {
            BuyCar(num);
        }
    }

    /// <summary>
    /// Returns to the level selection scene without saving anything here.
    /// </summary>
    public void Back()
    {
        GameManager.instance.LoadLevel("Levels", false);
    }
}
