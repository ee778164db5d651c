/*
 * Runs the car-upgrade shop screen for the active car. On Start it loads that car's price table
 * from config and pairs it with the car's saved upgrade state in CarInfo, then lets subclasses
 * build the view. Each purchase method compares the next price in a per-category price array with
 * the player's currency, deducts it, raises the upgrade level, saves through RefreshStats, plays a
 * sound and logs an analytics event; when coins fall short it calls the overridable ShowCoinsPanel
 * instead. Coins and stars are read live from the ProgressManager singleton. The play button
 * spends fuel or, for pack 5, waits on a video callback, then a coroutine turns the pack and level
 * into a scene name and loads it.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIShopModel : MonoBehaviour
{
    /// <summary>
    /// Holds the active car's name, saved upgrade state and price table. AutoInit fills it in
    /// Start, so every purchase method expects AutoInit to have run first.
    /// </summary>
    public UIShopModel.CarInfoPanel CarInfo = new UIShopModel.CarInfoPanel();
    /// <summary>
    /// Scratch total for TotalStars; the getter resets and refills it on each read.
    /// </summary>
    private int _totalStars;

    /// <summary>
    /// Counts won missions over packs 1 to 4, adding one per level whose isMissionWin is set. Level
    /// indexes start at 1, so entry 0 of each pack's _level array is never counted. Because the
    /// getter recounts every time, a value given to the setter lasts only until the next read.
    /// </summary>
    public int TotalStars
    {
        get
        {
            this._totalStars = 0;
            for (int pack = 1; pack <= 4; ++pack)
            {
                for (int level = 1; level < ProgressBase<ProgressManager>.instance.levels.Pack(pack)._level.Length; ++level)
                    this._totalStars += !ProgressBase<ProgressManager>.instance.levels.Pack(pack).Level(level).isMissionWin ? 0 : 1;
            }
            return this._totalStars;
        }
        set
        {
            this._totalStars = value;
        }
    }

    /// <summary>
    /// Reads and writes the game's currency directly, so subtracting a price here changes saved
    /// progress once RefreshStats runs.
    /// </summary>
    public int TotalCoins
    {
        get
        {
            return ProgressBase<ProgressManager>.instance.game.currency;
        }
        set
        {
            int num = value;
            ProgressBase<ProgressManager>.instance.game.currency = num;
        }
    }

    public int CurrentCar
    {
        get
        {
            return ProgressBase<ProgressManager>.instance.game.activeCar;
        }
    }

    /// <summary>
    /// AutoInit must come before InitView so an overriding view finds CarInfo filled in; the state
    /// change to Shop comes last.
    /// </summary>
    private void Start()
    {
        this.AutoInit();
        this.InitView();
        GameManager.instance.OnStateChange(GameManager.gameState.Shop);
    }

    private void AutoInit()
    {
        SerializableClasses.ShopData shopData = new SerializableClasses.ShopData();
        // The config name is built from the active car's index, so car 2 loads "ShopPricesCar2".
        SerializableClasses.ShopData settings = Config.Load<SerializableClasses.ShopData>("ShopPricesCar" + this.CurrentCar);
        ProgressManager.CarUpgrades carUpgrades = ProgressBase<ProgressManager>.instance.cars[this.CurrentCar];
        this.CarInfo.CarUpgrades = carUpgrades;
        this.CarInfo.PriceData = settings;
        // The display name comes from the loaded price data, and every analytics event sent by the
        // purchase methods uses it.
        this.CarInfo.Name = this.CarInfo.PriceData.CarName;
    }

    public virtual void InitView()
    {
    }

    public virtual void ShowCoinsPanel(bool isCoins = false)
    {
    }

    public virtual void ShowEarnStarsWindow(int stars)
    {
    }

    /// <summary>
    /// Returns to the "Levels" scene only when tournament mode is on and a level is already
    /// selected; in every other case it goes to "CarSelect".
    /// </summary>
    public void Back()
    {
        if (ProgressBase<ProgressManager>.instance.levels.isTurnire && ProgressBase<ProgressManager>.instance.game.activeLevelSelected)
            GameManager.instance.LoadLevel("Levels", false);
        else
            GameManager.instance.LoadLevel("CarSelect", false);
    }

    /// <summary>
    /// Maps car indexes 0 to 4 to fixed names; any other index gives an empty string.
    /// </summary>
    private string ActiveCarName
    {
        get
        {
            switch (ProgressBase<ProgressManager>.instance.game.activeCar)
            {
                case 0:
                    return "monstro";
                case 1:
                    return "predator";
                case 2:
                    return "alien";
                case 3:
                    return "dragon";
                case 4:
                    return "defender";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Writes the "fisrtUpgrade" flag the first time a purchase succeeds; once the stored value is
    /// nonzero, later calls return at once.
    /// </summary>
    private void SendFirstUpgrade()
    {
        if (PlayerPrefs.GetInt("fisrtUpgrade", 0) != 0)
            return;
        PlayerPrefs.SetInt("fisrtUpgrade", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each price array holds one entry per level, and the price of the next level sits at the
    /// current level plus one. For example, with Engine = {0, 100, 250} and engineActLev = 1, the
    /// next price is Engine[2] = 250. At the top level the length check fails and the method
    /// returns false.
    /// </summary>
    public bool CanEngineUpgrade()
    {
        if (this.CarInfo.PriceData.Engine.Length > this.CarInfo.CarUpgrades.engineActLev + 1 && this.CarInfo.PriceData.Engine[this.CarInfo.CarUpgrades.engineActLev + 1] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// Repeats the CanEngineUpgrade test before buying. With 300 coins and the example prices,
    /// coins drop to 50 and engineActLev becomes 2. A later call then fails the length check, falls
    /// through both branches and returns false without opening the coins panel.
    /// </summary>
    public bool EngineUpgrade()
    {
        if (this.CarInfo.PriceData.Engine.Length > this.CarInfo.CarUpgrades.engineActLev + 1 && this.CarInfo.PriceData.Engine[this.CarInfo.CarUpgrades.engineActLev + 1] <= this.TotalCoins)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Engine[this.CarInfo.CarUpgrades.engineActLev + 1];
            ++this.CarInfo.CarUpgrades.engineActLev;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "engine", -1);
            return true;
        }
        // The coins panel opens only when a next level exists but costs more than the player has;
        // a maxed-out engine gets no prompt.
        if (this.CarInfo.PriceData.Engine.Length > this.CarInfo.CarUpgrades.engineActLev + 1 && this.CarInfo.PriceData.Engine[this.CarInfo.CarUpgrades.engineActLev + 1] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    public bool CanHealthUpgrade()
    {
        if (this.CarInfo.PriceData.Armor.Length > this.CarInfo.CarUpgrades.armorActLev + 1 && this.CarInfo.PriceData.Armor[this.CarInfo.CarUpgrades.armorActLev + 1] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// Works like EngineUpgrade, but reads the Armor price array and raises armorActLev.
    /// </summary>
    public bool HealthUpgrade()
    {
        if (this.CarInfo.PriceData.Armor.Length > this.CarInfo.CarUpgrades.armorActLev + 1 && this.CarInfo.PriceData.Armor[this.CarInfo.CarUpgrades.armorActLev + 1] <= this.TotalCoins)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Armor[this.CarInfo.CarUpgrades.armorActLev + 1];
            ++this.CarInfo.CarUpgrades.armorActLev;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "armor", -1);
            return true;
        }
        if (this.CarInfo.PriceData.Armor.Length > this.CarInfo.CarUpgrades.armorActLev + 1 && this.CarInfo.PriceData.Armor[this.CarInfo.CarUpgrades.armorActLev + 1] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    public bool CanAbsorbUpgrade()
    {
        if (this.CarInfo.PriceData.Absorbers.Length > this.CarInfo.CarUpgrades.boughtAbsorbers + 1 && this.CarInfo.PriceData.Absorbers[this.CarInfo.CarUpgrades.boughtAbsorbers + 1] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// Works like EngineUpgrade, but the count of bought absorbers is the level. The new absorber
    /// is also made active, so a purchase equips it at once.
    /// </summary>
    public bool AbsorbUpgrade()
    {
        if (this.CarInfo.PriceData.Absorbers.Length > this.CarInfo.CarUpgrades.boughtAbsorbers + 1 && this.CarInfo.PriceData.Absorbers[this.CarInfo.CarUpgrades.boughtAbsorbers + 1] <= this.TotalCoins)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Absorbers[this.CarInfo.CarUpgrades.boughtAbsorbers + 1];
            ++this.CarInfo.CarUpgrades.boughtAbsorbers;
            this.CarInfo.CarUpgrades.activeAbsorber = this.CarInfo.CarUpgrades.boughtAbsorbers;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "absorbers", -1);
            return true;
        }
        if (this.CarInfo.PriceData.Absorbers.Length > this.CarInfo.CarUpgrades.boughtAbsorbers + 1 && this.CarInfo.PriceData.Absorbers[this.CarInfo.CarUpgrades.boughtAbsorbers + 1] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    public bool CanNitroUpgrade()
    {
        if (this.CarInfo.PriceData.Nitro.Length > this.CarInfo.CarUpgrades.nitroActLev + 1 && this.CarInfo.PriceData.Nitro[this.CarInfo.CarUpgrades.nitroActLev + 1] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// Works like EngineUpgrade, but reads the Nitro price array and raises nitroActLev.
    /// </summary>
    public bool NitroUpgrade()
    {
        if (this.CarInfo.PriceData.Nitro.Length > this.CarInfo.CarUpgrades.nitroActLev + 1 && this.CarInfo.PriceData.Nitro[this.CarInfo.CarUpgrades.nitroActLev + 1] <= this.TotalCoins)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Nitro[this.CarInfo.CarUpgrades.nitroActLev + 1];
            ++this.CarInfo.CarUpgrades.nitroActLev;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "nitro", -1);
            return true;
        }
        if (this.CarInfo.PriceData.Nitro.Length > this.CarInfo.CarUpgrades.nitroActLev + 1 && this.CarInfo.PriceData.Nitro[this.CarInfo.CarUpgrades.nitroActLev + 1] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    public bool CanWheelsUpgrade()
    {
        if (this.CarInfo.PriceData.Wheels.Length > this.CarInfo.CarUpgrades.boughtWheels + 1 && this.CarInfo.PriceData.Wheels[this.CarInfo.CarUpgrades.boughtWheels + 1] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// Works like AbsorbUpgrade for wheels: the count goes up and the newest wheel becomes
    /// activeWheel.
    /// </summary>
    public bool WheelsUpgrade()
    {
        if (this.CarInfo.PriceData.Wheels.Length > this.CarInfo.CarUpgrades.boughtWheels + 1 && this.CarInfo.PriceData.Wheels[this.CarInfo.CarUpgrades.boughtWheels + 1] <= this.TotalCoins)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Wheels[this.CarInfo.CarUpgrades.boughtWheels + 1];
            ++this.CarInfo.CarUpgrades.boughtWheels;
            this.CarInfo.CarUpgrades.activeWheel = this.CarInfo.CarUpgrades.boughtWheels;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "wheels", -1);
            return true;
        }
        if (this.CarInfo.PriceData.Wheels.Length > this.CarInfo.CarUpgrades.boughtWheels + 1 && this.CarInfo.PriceData.Wheels[this.CarInfo.CarUpgrades.boughtWheels + 1] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    public bool CanRocketsUpgrade()
    {
        if (this.CarInfo.PriceData.Weapons.Length > this.CarInfo.CarUpgrades.boughtWeapons + 1 && this.CarInfo.PriceData.Weapons[this.CarInfo.CarUpgrades.boughtWeapons + 1] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// Works like AbsorbUpgrade for the Weapons price array; the newest weapon becomes
    /// activeWeapon, and the analytics event is tagged "rocket".
    /// </summary>
    public bool RocketsUpgrade()
    {
        if (this.CarInfo.PriceData.Weapons.Length > this.CarInfo.CarUpgrades.boughtWeapons + 1 && this.CarInfo.PriceData.Weapons[this.CarInfo.CarUpgrades.boughtWeapons + 1] <= this.TotalCoins)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Weapons[this.CarInfo.CarUpgrades.boughtWeapons + 1];
            ++this.CarInfo.CarUpgrades.boughtWeapons;
            this.CarInfo.CarUpgrades.activeWeapon = this.CarInfo.CarUpgrades.boughtWeapons;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "rocket", -1);
            return true;
        }
        if (this.CarInfo.PriceData.Weapons.Length > this.CarInfo.CarUpgrades.boughtWeapons + 1 && this.CarInfo.PriceData.Weapons[this.CarInfo.CarUpgrades.boughtWeapons + 1] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    /// <summary>
    /// Unlike the levelled upgrades, rams are indexed by num directly. This check does not look at
    /// ownership, so it returns true for an owned ram whenever coins cover its price.
    /// </summary>
    public bool CanRamUpgrade(int num)
    {
        if (this.CarInfo.PriceData.Ram1.Length > num && this.CarInfo.PriceData.Ram1[num] <= this.TotalCoins)
            return true;
        return false;
    }

    /// <summary>
    /// A value of 1 in ramSkiner marks a ram as owned. A purchase sets it and charges Ram1[num]. An
    /// owned ram returns true after only a button sound, with no charge or save. The ownership read
    /// at the second branch indexes ramSkiner by num before any range check on Ram1.
    /// </summary>
    public bool RamUpgrade(int num)
    {
        if (this.CarInfo.PriceData.Ram1.Length > num && this.CarInfo.PriceData.Ram1[num] <= this.TotalCoins && this.CarInfo.CarUpgrades.ramSkiner[num] != 1)
        {
            this.TotalCoins -= this.CarInfo.PriceData.Ram1[num];
            this.CarInfo.CarUpgrades.ramSkiner[num] = 1;
            this.RefreshStats();
            Audio.PlayAsync("shop_upgrade");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "ram", -1);
            return true;
        }
        if (this.CarInfo.CarUpgrades.ramSkiner[num] == 1)
        {
            Audio.PlayAsync("btn_push");
            return true;
        }
        if (this.CarInfo.PriceData.Ram1.Length > num && this.CarInfo.PriceData.Ram1[num] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    /// <summary>
    /// A decal can be bought only if its index is in the price table, the player can pay, and it is
    /// not already owned.
    /// </summary>
    public bool CanDecalUpgrade(int num)
    {
        if (this.CarInfo.PriceData.Decals.Length > num && this.CarInfo.PriceData.Decals[num] <= this.TotalCoins && !this.CarInfo.CarUpgrades.boughtDecals[num])
            return true;
        return false;
    }

    /// <summary>
    /// The first branch buys the decal and selects it. The second branch handles decals already
    /// owned: it only selects the decal and saves, without charging. The coins panel opens only for
    /// an unowned decal the player cannot afford.
    /// </summary>
    public bool DecalUpgrade(int num)
    {
        if (this.CarInfo.PriceData.Decals.Length > num && this.CarInfo.PriceData.Decals[num] <= this.TotalCoins && !this.CarInfo.CarUpgrades.boughtDecals[num])
        {
            this.TotalCoins -= this.CarInfo.PriceData.Decals[num];
            this.CarInfo.CarUpgrades.boughtDecals[num] = true;
            this.CarInfo.CarUpgrades.activeDecal = num;
            this.RefreshStats();
            Audio.PlayAsync("shop_painting");
            this.SendFirstUpgrade();
            AnalyticsManager.LogEvent("Upgrade", this.CarInfo.Name, "stickers", -1);
            return true;
        }
        if (this.CarInfo.CarUpgrades.boughtDecals[num])
        {
            this.CarInfo.CarUpgrades.activeDecal = num;
            Audio.PlayAsync("shop_painting");
            this.RefreshStats();
            return true;
        }
        if (this.CarInfo.PriceData.Decals.Length > num && this.CarInfo.PriceData.Decals[num] > this.TotalCoins)
        {
            this.ShowCoinsPanel(true);
            Audio.PlayAsync("btn_push");
        }
        return false;
    }

    /// <summary>
    /// Every successful purchase relies on this to save the upgrade state and the spent coins, so
    /// overrides should keep both Save calls. Upgrades are saved before the game data.
    /// </summary>
    public virtual void RefreshStats()
    {
        ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.CarUpgrades);
        ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);
    }

    /// <summary>
    /// Outside pack 5 a race needs enough fuel. If fuel is short, the coins panel opens in its
    /// non-coin mode (false) and an out-of-fuel sound plays. Pack 5 skips the fuel check and starts
    /// only if the video callback reports true.
    /// </summary>
    public void OnPlayBtnClick()
    {
        if (ProgressBase<ProgressManager>.instance.levels.active_pack != 5)
        {
            if (!GameEnergyLogic.instance.isEnoughForRace)
            {
                this.ShowCoinsPanel(false);
                Audio.PlayAsync("no_oil_to_start");
                return;
            }
            // Fuel is taken before saving, so the save also records the reduced fuel.
            GameEnergyLogic.instance.GetFuelForRace();
            this.RefreshStats();
            this.StartCoroutine(this.StartRace());
        }
        else
            GameManager.instance.ShowDaltavikVideo(false, new Action<bool>(a =>
            {
                if (!a)
                    return;
                this.RefreshStats();
                this.StartCoroutine(this.StartRace());
            }));
    }

    private IEnumerator StartRace()
    {
        // The short wait comes before the engine sound and the scene load.
        yield return Utilities.WaitForRealSeconds(0.5f);
        Audio.Play("car_gas");
        byte pack = ProgressBase<ProgressManager>.instance.levels.active_pack;
        byte number = ProgressBase<ProgressManager>.instance.levels.active_level;
        // Coming from the main menu, the saved selection is replaced with the last available
        // level; level 9 is lowered to 8, and zeros for pack or level become 1.
        if (GameManager.instance.previousState == GameManager.gameState.Menu)
        {
            ProgressManager.Levels lvl = ProgressBase<ProgressManager>.instance.levels;
            ProgressBase<ProgressManager>.instance.levels.SetActiveLastAvailable(out pack, out number);
            lvl.active_pack = pack;
            // The chained assignment also updates the local number, so the scene name below uses
            // the lowered level.
            lvl.active_level = number = number == 9 ? (byte)8 : number;
            if (lvl.active_level == 0)
                lvl.active_level = 1;
            if (lvl.active_pack == 0)
                lvl.active_pack = 1;
            // Assigning lvl back keeps the chosen pack and level even if ProgressManager.Levels is
            // a value type.
            ProgressBase<ProgressManager>.instance.levels = lvl;
        }
        // These guards cover zero values on every path, because the menu branch fixes only lvl and
        // not the local pack.
        if (number == 0)
            number = 1;
        if (pack == 0)
            pack = 1;
        string level = string.Empty;
        // Pack and level are 1-based, so they are lowered by one to index the LevelData config.
        // For example, pack 2 and level 3 read packs[1].levels[2]; if its baseLevel is 7, the
        // scene name is "2_7".
        level = pack.ToString() + "_" + Config.Load<SerializableClasses.GameData>("LevelData").packs[pack - 1].levels[number - 1].baseLevel.ToString();
        // Saves again right before the scene load, so the menu-branch level choice is kept too.
        ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.CarUpgrades);
        ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Game);
        GameManager.instance.LoadLevel(level, true);
    }

    /// <summary>
    /// Adds up upgrade counts across cars and sends the same total to three achievements. Car 0
    /// always counts. Car 1 counts only if bought, with 2 taken from each of its three bought
    /// counts. Car 4 counts only if bought, with 4 taken from all six values. Cars 2 and 3 add
    /// nothing. For example, car 1 with boughtWheels 3 adds 1 for wheels.
    /// </summary>
    protected void CheckUpgradesAchievements()
    {
        int upgradeCount = 0;
        for (int index = 0; index < 5; ++index)
        {
            ProgressManager.CarUpgrades car = ProgressBase<ProgressManager>.instance.cars[index];
            if (index == 0)
            {
                upgradeCount += car.boughtWheels;
                upgradeCount += car.boughtWeapons;
                upgradeCount += car.boughtAbsorbers;
                upgradeCount += car.engineActLev;
                upgradeCount += car.armorActLev;
                upgradeCount += car.nitroActLev;
            }
            else if (index == 1 && ProgressBase<ProgressManager>.instance.game.boughtCars[1])
            {
                upgradeCount += car.boughtWheels - 2;
                upgradeCount += car.boughtWeapons - 2;
                upgradeCount += car.boughtAbsorbers - 2;
                upgradeCount += car.engineActLev;
                upgradeCount += car.armorActLev;
                upgradeCount += car.nitroActLev;
            }
            else if (index == 4 && ProgressBase<ProgressManager>.instance.game.boughtCars[4])
            {
                upgradeCount += car.boughtWheels - 4;
                upgradeCount += car.boughtWeapons - 4;
                upgradeCount += car.boughtAbsorbers - 4;
                upgradeCount += car.engineActLev - 4;
                upgradeCount += car.armorActLev - 4;
                upgradeCount += car.nitroActLev - 4;
            }
        }
        GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.TRAINE_MECHANIC, upgradeCount);
        GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.JUNIOR_MECHANIC, upgradeCount);
        GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.SENIOR_MECHANIC, upgradeCount);
    }

    /// <summary>
    /// Plain container that AutoInit fills; the shop methods read prices from PriceData and change
    /// CarUpgrades.
    /// </summary>
    public class CarInfoPanel
    {
        public string Name = string.Empty;
        public ProgressManager.CarUpgrades CarUpgrades;
        public SerializableClasses.ShopData PriceData;
    }
}
