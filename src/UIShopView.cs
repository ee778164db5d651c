/*
 * Draws the shop screen for the current car on top of the UIShopModel rules. InitView checks the
 * tutorial, spawns a display car under CarSpawn, runs RefreshStats and only then wires the
 * buttons. RefreshStats sets up each upgrade row, ram slot and decal from the car's progress. It
 * then updates the coin and fuel labels, reskins the display car and checks achievements. The
 * purchase methods in the model call RefreshStats virtually, so each click redraws this screen. A
 * frame-by-frame coroutine keeps the fortune button's timer and glow current, and the buy-coins
 * window is loaded into an additive scene the first time it is needed.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using SmartLocalization;

using System.Collections.Generic;
using System.Globalization;
using System;

public class UIShopView : UIShopModel {

    [Header("Default")]
    public GameObject TutorialGO;

    public Button BackButton, AddCoinsButton, Race, RACEAD, Levels;

    ShopWindowModel _shopWindowModel;

    public Text coinsLabel;
    public GameObject infinityFuel;
    public Text FueLabel;
    public Color Avalible, NotAvalible, Active;

    /// <summary>
    /// Stays false through the first RefreshStats. That first RefreshCar therefore skips the
    /// impulse and effects, and only later refreshes kick the display car.
    /// </summary>
    bool Inited = false;

    #region Upgrades
    [Header("Upgrades")]
    [Space(10)]
    public Upgrade Engine;
    public Upgrade Nitro;
    public Upgrade Armor;
    public Upgrade Wheels;
    public Upgrade Rockets;
    public Upgrade Absorb;

    [Header("CarSpawn")]
    [Space(10)]
    public Transform CarSpawn;
    Car2DController Controller;

    [Serializable]
    public class Upgrade {
        public Button Upg;
        public GameObject ActiveBtn;
        public GameObject DisActiveBtn;
        public GameObject PricePanel;
        public GameObject UpgradetPanel;
        public Text Price;
        public List<GameObject> Points = new List<GameObject>();
    }
    public List<GameObject> CarNames = new List<GameObject>(); 
    public List<ParticleSystem> UpgradeEffect = new List<ParticleSystem>();
    public List<HingeJoint2D> Joints = new List<HingeJoint2D>();
    public float Scale = 1.5f;
    #endregion

    #region Ram
    [Header("Ram")]
    [Space(10)]
    [SerializeField]
    private List<Ram> Rams = new List<Ram>();
    [Serializable]
    public class Ram {
        public Button Buy;
        public GameObject Avalible;
        public GameObject Activated;
        public GameObject PricePanel;
        public Text Price;
        public List<GameObject> Cars = new List<GameObject>();
    }
    #endregion

    #region Decal
    [Header("Decals")]
    [Space(10)]
    [SerializeField]
    public List<Decal> Decals = new List<Decal>();
    [Serializable]
    public class Decal {
        /// <summary>
        /// Set at runtime by RefreshStats when no entry in Cars matches the current car. Once set,
        /// the flag stays for later refreshes and AddListeners skips the decal.
        /// </summary>
        public bool Blocked;
        public Button Buy;
        public GameObject Avalible;
        public GameObject Activated;
        public GameObject PricePanel;
        public Text Price;
        public List<GameObject> Cars = new List<GameObject>();
    }
    #endregion

    [Space(5)]
    public Button btnFortune;
    public Text fortuneTimer;

    /// <summary>
    /// Sets p_tutorShop and saves PlayerPrefs, while CheckTutorial decides visibility from
    /// tutorShop.
    /// </summary>
    public void TutorialClick()    {
        ProgressBase<ProgressManager>.instance.tutorial.p_tutorShop = 1;
        PlayerPrefs.Save();
        TutorialGO.SetActive(false);
    }

    /// <summary>
    /// RefreshStats runs before AddListeners, so decals blocked during that first refresh get no
    /// click listener.
    /// </summary>
    public override void InitView() {
        CheckTutorial();

        SpawnCar(CurrentCar, CarSpawn, Scale);
        RefreshStats();

        AddListeners();

        base.InitView();

        // When active_pack is 5, RACEAD takes the place of Race. Either one is shown only after a
        // level is selected, and Levels is shown otherwise.
        if (ProgressBase<ProgressManager>.instance.levels.active_pack != 5) {
            Race.gameObject.SetActive(ProgressBase<ProgressManager>.instance.game.activeLevelSelected);
            RACEAD.gameObject.SetActive(false);
        } else {
            Race.gameObject.SetActive(false);
            RACEAD.gameObject.SetActive(ProgressBase<ProgressManager>.instance.game.activeLevelSelected);
        }

        Levels.gameObject.SetActive(!ProgressBase<ProgressManager>.instance.game.activeLevelSelected);

        StartCoroutine(iFortuneTimer());
    }

    void CheckTutorial()
    {
        // Shown only when tutorShop is 0 and the player has at least 100 currency.
        if (ProgressBase<ProgressManager>.instance.tutorial.tutorShop == 0 && ProgressBase<ProgressManager>.instance.game.currency >= 100)
        {
            TutorialGO.SetActive(true);
        }
        else
        {
            TutorialGO.SetActive(false);
        }
    }

    /// <summary>
    /// Polls every frame until TotalCoins differs from its value at start, then marks the shop
    /// tutorial done and saves.
    /// </summary>
    IEnumerator iTutorial() {
        int coins = TotalCoins;
        while (TotalCoins == coins) {
            yield return null;
        }
        ProgressBase<ProgressManager>.instance.tutorial.p_tutorShop = 1;
        ProgressManager.SaveAll();
        TutorialGO.SetActive(false);
    }

    /// <summary>
    /// Runs for the life of the object and updates once per frame. FREE with animation and glow is
    /// shown when the wait is over or free spins remain. Otherwise the seconds are formatted
    /// through DateTime ticks as HH:mm:ss: 3725 shows 01:02:05, and the hours wrap after a day, so
    /// 90000 shows 01:00:00.
    /// </summary>
    IEnumerator iFortuneTimer() {
        var animInside = btnFortune.transform.Find("Art").Find("Button").gameObject.GetComponent<Animator>();
        var glow = btnFortune.transform.Find("Art").Find("glow").gameObject;
        while (true) {
            var secs = FortuneView.minTimeToFreeOrVideoSpin();

            if (secs <= 0) {
                fortuneTimer.text = LanguageManager.Instance.GetTextValue("FREE");
                animInside.enabled = true;
                glow.SetActive(true);
            } else {
                if (ProgressBase<ProgressManager>.instance.game.freespins <= 0) {
                    fortuneTimer.text = new DateTime(secs * TimeSpan.TicksPerSecond).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                    animInside.enabled = false;
                    glow.SetActive(false);
                } else {
                    fortuneTimer.text = LanguageManager.Instance.GetTextValue("FREE");
                    animInside.enabled = true;
                    glow.SetActive(true);
                }
            }
            yield return null;
        }
    }
    #region EventHandler
    /// <summary>
    /// AddListener appends, so each call adds another copy of every handler.
    /// </summary>
    public void AddListeners() {
        BackButton.onClick.AddListener(OnBack);
        Race.onClick.AddListener(OnRace);
        RACEAD.onClick.AddListener(OnRace);
        Levels.onClick.AddListener(OnLevels);

        // Opens the buy window on the coins side, since isCoins is true.
        AddCoinsButton.onClick.AddListener(() => { OnShowCoinsPanelClick(true); });

        Engine.Upg.onClick.AddListener(() => { EngineUpgrade(); });
        Nitro.Upg.onClick.AddListener(() => { NitroUpgrade(); });
        Armor.Upg.onClick.AddListener(() => { HealthUpgrade(); });
        Wheels.Upg.onClick.AddListener(() => { WheelsUpgrade(); });
        Rockets.Upg.onClick.AddListener(() => { RocketsUpgrade(); });
        Absorb.Upg.onClick.AddListener(() => { AbsorbUpgrade(); });

        if (btnFortune != null) {
            btnFortune.onClick.AddListener(() => {
                // After the fortune window, the car, the stats and the labels are redrawn.
                Fortune.Show(() => { RefreshCar(); RefreshStats(); TempRefresh(); });
            });
        }
        // Slot indexes follow list order and are passed through AddRamBtn.
        var i = 0;
        var arr = Rams.ToArray();
        foreach (var ram in arr) {
            AddRamBtn(i++, ram.Buy);
        }

        for (var j = 0; j < Decals.Count; j++) {
            if (!Decals[j].Blocked) {
                AddDecalBtn(j, Decals[j].Buy);
            }
        }
    }

    /// <summary>
    /// Going through a method gives each lambda its own copy of num, so each button keeps its own
    /// slot index.
    /// </summary>
    public void AddRamBtn(int num, Button b) {
        b.onClick.AddListener(() => { RamUpgrade(num); });
    }

    public void AddDecalBtn(int num, Button b) {
        b.onClick.AddListener(() => { DecalUpgrade(num); });
    }
    #endregion

	/// <summary>
	/// The CarNames entry for the active car is switched on here, and other entries are not turned
	/// off.
	/// </summary>
	public override void RefreshStats() {        
        CarNames[ProgressBase<ProgressManager>.instance.game.activeCar].SetActive(true);

        #region Upgrades.Engine
        // All markers are hidden first, and then the first engineActLev are shown. The Count check
        // skips levels that have no marker.
        foreach (var a in Engine.Points)
            a.SetActive(false);

        for (var i = 0; i < CarInfo.CarUpgrades.engineActLev; i++) {
            if (Engine.Points.Count >= i + 1)
                Engine.Points[i].SetActive(true);
        }

        if (CanEngineUpgrade()) {
            Engine.ActiveBtn.SetActive(true);
            Engine.DisActiveBtn.SetActive(false);
        } else {
            Engine.ActiveBtn.SetActive(false);
            Engine.DisActiveBtn.SetActive(true);
        }

        // The next price, at index level + 1, is shown while it exists. For example, with 5
        // prices, level 3 shows price[4], and level 4 switches to UpgradetPanel.
        if (CarInfo.PriceData.Engine.Length > (CarInfo.CarUpgrades.engineActLev + 1)) {
            Engine.PricePanel.SetActive(true);
            Engine.UpgradetPanel.SetActive(false);

            Engine.Price.text = (CarInfo.PriceData.Engine[CarInfo.CarUpgrades.engineActLev + 1]).ToString();
        } else {
            Engine.PricePanel.SetActive(false);
            Engine.UpgradetPanel.SetActive(true);
        }
        #endregion
        #region Upgrades.Nitro
        foreach (var a in Nitro.Points)
            a.SetActive(false);

        for (var i = 0; i < CarInfo.CarUpgrades.nitroActLev; i++) {
            if (Nitro.Points.Count >= i + 1)
                Nitro.Points[i].SetActive(true);
        }

        if (CanNitroUpgrade()) {
            Nitro.ActiveBtn.SetActive(true);
            Nitro.DisActiveBtn.SetActive(false);
        } else {
            Nitro.ActiveBtn.SetActive(false);
            Nitro.DisActiveBtn.SetActive(true);
        }


        if (CarInfo.PriceData.Nitro.Length > (CarInfo.CarUpgrades.nitroActLev + 1)) {
            Nitro.PricePanel.SetActive(true);
            Nitro.UpgradetPanel.SetActive(false);

            Nitro.Price.text = (CarInfo.PriceData.Nitro[CarInfo.CarUpgrades.nitroActLev + 1]).ToString();
        } else {
            Nitro.PricePanel.SetActive(false);
            Nitro.UpgradetPanel.SetActive(true);
        }
        #endregion
        #region Upgrades.Armor
        foreach (var a in Armor.Points)
            a.SetActive(false);

        for (var i = 0; i < CarInfo.CarUpgrades.armorActLev; i++) {
            if (Armor.Points.Count >= i + 1)
                Armor.Points[i].SetActive(true);
        }

        if (CanHealthUpgrade()) {
            Armor.ActiveBtn.SetActive(true);
            Armor.DisActiveBtn.SetActive(false);
        } else {
            Armor.ActiveBtn.SetActive(false);
            Armor.DisActiveBtn.SetActive(true);
        }

        if (CarInfo.PriceData.Armor.Length > (CarInfo.CarUpgrades.armorActLev + 1)) {
            Armor.PricePanel.SetActive(true);
            Armor.UpgradetPanel.SetActive(false);

            Armor.Price.text = (CarInfo.PriceData.Armor[CarInfo.CarUpgrades.armorActLev + 1]).ToString();
        } else {
            Armor.PricePanel.SetActive(false);
            Armor.UpgradetPanel.SetActive(true);
        }
        #endregion
        #region Upgrades.Wheels
        foreach (var a in Wheels.Points)
            a.SetActive(false);

        for (var i = 0; i < CarInfo.CarUpgrades.boughtWheels; i++) {
            if (Wheels.Points.Count >= i + 1)
                Wheels.Points[i].SetActive(true);
        }

        if (CanWheelsUpgrade()) {
            Wheels.ActiveBtn.SetActive(true);
            Wheels.DisActiveBtn.SetActive(false);
        } else {
            Wheels.ActiveBtn.SetActive(false);
            Wheels.DisActiveBtn.SetActive(true);
        }

        if (CarInfo.PriceData.Wheels.Length > (CarInfo.CarUpgrades.boughtWheels + 1)) {
            Wheels.PricePanel.SetActive(true);
            Wheels.UpgradetPanel.SetActive(false);

            Wheels.Price.text = (CarInfo.PriceData.Wheels[CarInfo.CarUpgrades.boughtWheels + 1]).ToString();
        } else {
            Wheels.PricePanel.SetActive(false);
            Wheels.UpgradetPanel.SetActive(true);
        }
        #endregion
        #region Upgrades.Rockets
        foreach (var a in Rockets.Points)
            a.SetActive(false);

        for (var i = 0; i < CarInfo.CarUpgrades.boughtWeapons; i++) {
            if (Rockets.Points.Count >= i + 1)
                Rockets.Points[i].SetActive(true);
        }

        if (CanRocketsUpgrade()) {
            Rockets.ActiveBtn.SetActive(true);
            Rockets.DisActiveBtn.SetActive(false);
        } else {
            Rockets.ActiveBtn.SetActive(false);
            Rockets.DisActiveBtn.SetActive(true);
        }

        if (CarInfo.PriceData.Weapons.Length > (CarInfo.CarUpgrades.boughtWeapons + 1)) {
            Rockets.PricePanel.SetActive(true);
            Rockets.UpgradetPanel.SetActive(false);
            Rockets.Price.text = (CarInfo.PriceData.Weapons[CarInfo.CarUpgrades.boughtWeapons + 1]).ToString();
        } else {
            Rockets.PricePanel.SetActive(false);
            Rockets.UpgradetPanel.SetActive(true);
        }
        #endregion
        #region Upgrades.Absorb
        foreach (var a in Absorb.Points)
            a.SetActive(false);

        for (var i = 0; i < CarInfo.CarUpgrades.boughtAbsorbers; i++) {
            if (Absorb.Points.Count >= i + 1)
                Absorb.Points[i].SetActive(true);
        }

        if (CanAbsorbUpgrade()) {
            Absorb.ActiveBtn.SetActive(true);
            Absorb.DisActiveBtn.SetActive(false);
        } else {
            Absorb.ActiveBtn.SetActive(false);
            Absorb.DisActiveBtn.SetActive(true);
        }

        if (CarInfo.PriceData.Absorbers.Length > (CarInfo.CarUpgrades.boughtAbsorbers + 1)) {
            Absorb.PricePanel.SetActive(true);
            Absorb.UpgradetPanel.SetActive(false);

            Absorb.Price.text = (CarInfo.PriceData.Absorbers[CarInfo.CarUpgrades.boughtAbsorbers + 1]).ToString();
        } else {
            Absorb.PricePanel.SetActive(false);
            Absorb.UpgradetPanel.SetActive(true);
        }
        #endregion

        #region Ram

        // Each ram slot uses ramSkiner[i], so ramSkiner and Ram1 need at least Rams.Count entries.
        // An unbought slot shows its price, and Avalible only when it can be afforded. A bought
        // slot shows Activated whether it is at 0 or 1.
        for (var i = 0; i < Rams.Count; i++) {
            if (CarInfo.CarUpgrades.ramSkiner[i] == -1) {
                if (CanRamUpgrade(i)) {
                    Rams[i].Activated.SetActive(false);
                    Rams[i].Avalible.SetActive(true);
                } else {
                    Rams[i].Activated.SetActive(false);
                    Rams[i].Avalible.SetActive(false);
                }

                Rams[i].PricePanel.SetActive(true);
                Rams[i].Price.text = CarInfo.PriceData.Ram1[i].ToString();
            } else {
                Rams[i].Activated.SetActive(true);
                Rams[i].Avalible.SetActive(false);
                Rams[i].PricePanel.SetActive(false);
            }

            for (var j = 0; j < Rams[i].Cars.Count; j++) {
                // Tinted Avalible or Active after the state above, or white when neither is shown.
                // Only the entry at CurrentCar stays visible.
                Rams[i].Cars[j].GetComponent<Image>().color = Rams[i].Avalible.activeSelf ? Avalible : Rams[i].Activated.activeSelf ? Active : UnityEngine.Color.white;

                if (j != CurrentCar) {
                    Rams[i].Cars[j].SetActive(false);
                } else {
                    Rams[i].Cars[j].SetActive(true);
                }
            }
        }
        #endregion
        #region Decals
        for (var i = 0; i < Decals.Count; i++) {
            if (!Decals[i].Blocked) {
                // An unbought decal shows its price. A bought decal shows Activated when it is the
                // active one and Avalible otherwise, and in both cases the price is hidden.
                if (!CarInfo.CarUpgrades.boughtDecals[i]) {
                    if (CanDecalUpgrade(i)) {
                        Decals[i].Activated.SetActive(false);
                        Decals[i].Avalible.SetActive(true);
                    } else {
                        Decals[i].Activated.SetActive(false);
                        Decals[i].Avalible.SetActive(false);
                    }

                    Decals[i].PricePanel.SetActive(true);
                    Decals[i].Price.text = CarInfo.PriceData.Decals[i].ToString();
                } else {
                    if (CarInfo.CarUpgrades.activeDecal != i) {
                        Decals[i].Activated.SetActive(false);
                        Decals[i].Avalible.SetActive(true);
                        Decals[i].PricePanel.SetActive(false);
                    } else {
                        Decals[i].Activated.SetActive(true);
                        Decals[i].Avalible.SetActive(false);
                        Decals[i].PricePanel.SetActive(false);
                    }
                }

                var avalible = false;
                for (var j = 0; j < Decals[i].Cars.Count; j++) {
                    Decals[i].Cars[j].GetComponent<Image>().color = Decals[i].Avalible.activeSelf ? Avalible : Decals[i].Activated.activeSelf ? Active : UnityEngine.Color.white;
                    if (j != CurrentCar)
                        Decals[i].Cars[j].SetActive(false);
                    else {
                        Decals[i].Cars[j].SetActive(true);
                        avalible = true;
                    }
                }
                // When Cars has no entry at CurrentCar, the decal is marked Blocked and i is
                // stepped back. The same decal is then handled again by the blocked branch below.
                if (!avalible) {
                    if(!Decals[i].Blocked) {
                        Decals[i].Blocked = true;
                        Decals[i].Activated.SetActive(false);
                        Decals[i].Avalible.SetActive(false);
                        --i;
                    }
                }
            } else {
                // A blocked decal shows only its first car image, tinted NotAvalible, with no
                // price. This needs at least one Cars entry.
                Decals[i].Activated.SetActive(false);
                Decals[i].Avalible.SetActive(false);
                Decals[i].Cars[0].SetActive(true);
                Decals[i].PricePanel.SetActive(false);
                Decals[i].Cars[0].GetComponent<Image>().color = NotAvalible;
            }
        }
        #endregion

        // These follow the rows so the labels and the car skin match the progress just drawn.
        // Inited is set after RefreshCar, which keeps the first call free of the impulse.
        TempRefresh();
        RefreshCar();

        Inited = true;

        base.RefreshStats();
        CheckUpgradesAchievements();
	}

    /// <summary>
    /// After setup, each refresh stops the car and gives it a random impulse of mass * 15 on each
    /// axis, up to 2625 for the 175 mass set in SpawnCar, and it turns on every upgrade effect. The
    /// sprites are always reapplied from CarInfo.
    /// </summary>
    public void RefreshCar() {
        if (Inited) {
            Controller.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Controller.GetComponent<Rigidbody2D>().AddForce(Controller.GetComponent<Rigidbody2D>().mass * 15 * new Vector2(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f)), ForceMode2D.Impulse);
            for (var i = 0; i < UpgradeEffect.Count; i++)
                UpgradeEffect[i].gameObject.SetActive(true);
        }

        {
            //Wheels
            Controller.SkinerModule.WheelSkin.SetSprite(CarInfo.CarUpgrades.activeWheel);
            //Absorber
            Controller.SkinerModule.AbsorsesSkin.SetSprite(CarInfo.CarUpgrades.activeAbsorber);
            //Engine
            Controller.SkinerModule.engineSkin.SetSprite(CarInfo.CarUpgrades.engineActLev);
            //Nitro
            Controller.SkinerModule.TurboSkin.SetSprite(CarInfo.CarUpgrades.nitroActLev);
            //Body
            Controller.SkinerModule.BodySkin.SetSprite(CarInfo.CarUpgrades.armorActLev);
            //Ram
            Controller.SkinerModule.TuningSkin.SetSprite(CarInfo.CarUpgrades.ramSkiner);
            //ActiveWeapon
            Controller.SkinerModule.RocketSkin.SetSpriteWeapon(CarInfo.CarUpgrades.activeWeapon);
            //Decal
            if (CarInfo.CarUpgrades.activeDecal >= 0) {
                // The decal sprite is set only when a decal is active, and it depends on the armor
                // level.
                Controller.SkinerModule.PaintsSkin.SetSprite(CarInfo.CarUpgrades.activeDecal, CarInfo.CarUpgrades.armorActLev);
            }
        }
    }
   
    /// <summary>
    /// Loads the prefab named "Car_Player_" plus the car number and keeps its controller for
    /// RefreshCar. It initialises the suspension, engine and skins from the car's progress, then
    /// calls Break(true) on the engine.
    /// </summary>
    public void SpawnCar(int _carNum, Transform parent, float scale = 1.5f) {
        {
            var o = GameObject.Instantiate(Resources.Load("Car_Player_" + _carNum)) as GameObject;
            Car2DController newCar = o.GetComponent<Car2DController>();
            Controller = newCar;
            newCar.SuspensionModule.Init(newCar.GetComponent<Rigidbody2D>(), newCar.WheelsRigitbodies());

            newCar.EngineModule.Init(newCar.WheelsRigitbodies());

            newCar.SkinerModule.Init(
                                      CarInfo.CarUpgrades.armorActLev,
                                      CarInfo.CarUpgrades.activeWheel,
                                      CarInfo.CarUpgrades.nitroActLev,
                                      CarInfo.CarUpgrades.engineActLev,
                                      CarInfo.CarUpgrades.activeAbsorber,
                                      CarInfo.CarUpgrades.ramSkiner,
                                      ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeDecal,
                                      CarInfo.CarUpgrades.activeColor,
                                      ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeWeapon
                                     );
            newCar.EngineModule.Break(true);
            var rb = newCar.GetComponent<Rigidbody2D>();
            // Fixed masses of 175 for the body and 125 for each wheel. The impulse in RefreshCar
            // is scaled by the body mass.
            rb.mass = 175;
            for (var i = 0; i < newCar.WheelsRigitbodies().Count; ++i)
                newCar.WheelsRigitbodies()[i].mass = 125;
            // Parented to the spawn point's parent, with the spawn point's local position and
            // rotation.
            o.transform.parent = parent.parent.transform;
            o.transform.localPosition = parent.localPosition;
            o.transform.rotation = parent.rotation;
            var aspect = (float)Screen.width / Screen.height;
            // Narrow screens get 85 % of the scale: 1024x768 has an aspect of about 1.33, so the
            // default 1.5 becomes 1.275.
            if (aspect < 1.5f) {
                o.transform.localScale = new Vector3(scale * 0.85f, scale * 0.85f, scale * 0.85f);
            } else {
                o.transform.localScale = new Vector3(scale, scale, scale);
            }
            // Every joint in Joints is attached to the car body.
            for (var i = 0; i < Joints.Count; ++i) {
                Joints[i].connectedBody = rb;
            }
        }
    }

    #region Console

    public void OnShowCoinsPanelClick(bool isCoins = false) {
        ShowCoinsPanel(isCoins);
    }

    /// <summary>
    /// The buy window is opened before the base handler runs.
    /// </summary>
    public override void ShowCoinsPanel(bool isCoins = false) {
        ShowBuyCanvasWindow(isCoins);
        base.ShowCoinsPanel(isCoins);
    }



    public void ShowBuyCanvasWindow(bool isCoins = false) {
        StartCoroutine(LoadBuyCanvasWindow(isCoins));
    }

    /// <summary>
    /// The window scene is loaded only the first time. After that, the stored model is reused, and
    /// closing the window triggers RefreshStats.
    /// </summary>
    public IEnumerator LoadBuyCanvasWindow(bool isCoins = false) {
        if (_shopWindowModel == null) {
            yield return StartCoroutine("InitShopCanvasWindows");
        }

        _shopWindowModel.ShowMainPanel(isCoins, ProgressBase<ProgressManager>.instance.game, new System.Action<ProgressManager.Game>((ProgressManager.Game a) => {
            RefreshStats();
        }));
    }

    /// <summary>
    /// Waits one frame after the additive load, then finds the ShopWindowView and wraps it in a
    /// ShopWindowModel.
    /// </summary>
    IEnumerator InitShopCanvasWindows() {
        Application.LoadLevelAdditive("ShopCanvasWindow");
        yield return 0;
        GameObject res = GameObject.FindObjectOfType<ShopWindowView>().gameObject;
        IShopWindowView view = (IShopWindowView)res.GetComponent(typeof(IShopWindowView));
        _shopWindowModel = new ShopWindowModel(view);
    }

    #endregion

    void TempRefresh() {
        SetCoins(ProgressBase<ProgressManager>.instance.game.currency);
        SetFuel(GameEnergyLogic.instance.Energy.ToString());
    }

    public void SetCoins(int coins) {
        coinsLabel.text = coins.ToString();
    }

    public void SetFuel(string fuel) {
        // The infinity icon replaces the fuel label when fuel is infinite, and the label text is
        // still updated.
        infinityFuel.SetActive(ProgressBase<ProgressManager>.instance.game.isInfinite);
        FueLabel.gameObject.SetActive(!ProgressBase<ProgressManager>.instance.game.isInfinite);
        FueLabel.text = fuel;
    }

    public void OnRace() {
        OnPlayBtnClick();
    }
    public void OnLevels() {
        // Loads the Levels scene through GameManager.
        GameManager.instance.LoadLevel("Levels", true);
    }

    public void OnBack() {
        Back();
    }



    public void OnBtnMoreGamesClick() {
    }
}
