/*
 * Runs the car selection screen. It binds each car's buy and select buttons, spawns a frozen
 * preview of each car into its panel, and repaints prices, stats, badges and discount timers from
 * the inherited CarsInfo list. CarsInfo and CarsViews are matched by index, and only indices
 * present in both get buttons, previews and panel updates. Each purchase, selection, shop callback
 * or fortune callback ends in TempRefresh, which refreshes currency and fuel, reapplies the forced
 * car defaults and then redraws the panels through RefreshStats. The shop window scene is loaded
 * additively the first time it is needed, and its model is kept for later opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class CarSelectView : CarSelectModel
{
    public Color Buyed;
    public Color Closed;
    public Button BackButton;
    public Button AddCoinsButton;
    private ShopWindowModel _shopWindowModel;
    public Text coinsLabel;
    public GameObject infinityFuel;
    public Text FueLabel;
    public GameObject SmallInfoWindow;
    public GameObject SmallInfoWindowBuyPreviousTexts;
    public GameObject SmallInfoWindowEarnCoinsTexts;
    public Text SmallInfoWindowEarnTextLabel;
    [Space(5f)]
    public Button btnFortune;
    public Text fortuneTimer;
    [Space(5f)]
    public Animator cupsAnimator;
    [SerializeField]
    public LockerCarWindow LockedWindow = new LockerCarWindow();
    [SerializeField]
    public List<CarViewPanel> CarsViews = new List<CarViewPanel>();

    public void AtachEvents()
    {
        BackButton.onClick.AddListener(OnBack);
        AddCoinsButton.onClick.AddListener(OnShowCoinsPanelClick);
        for (int i = 0; i < CarsInfo.Count; i++)
        {
            // The count check stops CarsInfo entries that have no panel from indexing past the end
            // of CarsViews.
            if (CarsViews.Count >= i + 1)
            {
                if (CarsViews[i].CarBuyBtn != null)
                {
                    AddOnBuy(i, CarsViews[i].CarBuyBtn);
                }
                if (CarsViews[i].CarSellectBtn != null)
                {
                    AddOnSellect(i, CarsViews[i].CarSellectBtn);
                }
            }
        }
        if (btnFortune != null)
        {
            // After the fortune window calls back, the whole screen is redrawn and the discount
            // badges are rechecked.
            btnFortune.onClick.AddListener(() =>
            {
                Fortune.Show(() =>
                {
                    TempRefresh();
                    RefreshStats();
                    UpdateDiscounts();
                });
            });
        }
    }

    /// <summary>
    /// Passing the index as a parameter gives each listener its own copy. A lambda written directly
    /// inside the for loop would capture the single shared loop variable, and every button would
    /// see its final value.
    /// </summary>
    public void AddOnBuy(int num, Button b)
    {
        b.onClick.AddListener(() => OnBuyCar(num));
    }

    public void AddOnSellect(int num, Button b)
    {
        b.onClick.AddListener(() => OnSellectCar(num));
    }

    /// <summary>
    /// Order matters here. TempRefresh runs before any car exists, so RefreshStats skips the
    /// still-null controllers and SpawnCar sets the shake flag itself. The timer coroutine starts
    /// last and needs btnFortune to be assigned.
    /// </summary>
    public override void InitView()
    {
        AtachEvents();
        TempRefresh();
        for (int i = 0; i < CarsInfo.Count; i++)
        {
            if (CarsViews.Count >= i + 1)
            {
                SpawnCar(i, CarsViews[i].CarSpawnPoint, CarsViews[i].CarSize);
            }
        }
        base.InitView();
        StartCoroutine(iFortuneTimer());
    }

    /// <summary>
    /// Loops every frame for as long as the component runs. It needs btnFortune to have an Art
    /// child holding a Button child with an Animator and a glow child; otherwise Find returns null
    /// and the first access throws.
    /// </summary>
    private IEnumerator iFortuneTimer()
    {
        Transform art = btnFortune.transform.Find("Art");
        Animator animInside = art.Find("Button").gameObject.GetComponent<Animator>();
        GameObject glow = art.Find("glow").gameObject;
        while (true)
        {
            int secs = FortuneView.minTimeToFreeOrVideoSpin();
            // The spin counts as free when no wait remains or free spins are banked. Because of
            // this, zero or negative seconds never reach the DateTime branch.
            bool isFree = secs <= 0 || ProgressManager.instance.game.freespins > 0;
            if (isFree)
            {
                fortuneTimer.text = LanguageManager.Instance.GetTextValue("FREE");
            }
            else
            {
                // Seconds are converted to ticks and formatted as a time of day, so 3725 seconds
                // shows as 01:02:05.
                fortuneTimer.text = new DateTime(secs * TimeSpan.TicksPerSecond).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            }
            animInside.enabled = isFree;
            glow.SetActive(isFree);
            yield return null;
        }
    }

    /// <summary>
    /// Optional widgets are null-checked, but the four stat texts must always be assigned. For
    /// indices 2 and 3, a discount child next to the spawn point's parent must also exist.
    /// </summary>
    public void RefreshStats()
    {
        for (int i = 0; i < CarsInfo.Count; i++)
        {
            if (CarsViews.Count < i + 1)
                continue;

            CarViewPanel panel = CarsViews[i];
            var info = CarsInfo[i];

            if (panel.UpgradeAvailable != null)
            {
                panel.UpgradeAvailable.gameObject.SetActive(UpgragesChecker.IsAnyUpgradeAvailable(i, false));
            }
            if (panel.CarUnlocked != null)
            {
                // The unlocked badge shows for a bought car until a PlayerPrefs key for that index
                // exists, for example CarSelectUnlockedClicked_1 for car 1.
                bool showUnlocked = ProgressManager.instance.game.boughtCars[i] && !PlayerPrefs.HasKey("CarSelectUnlockedClicked_" + i);
                panel.CarUnlocked.SetActive(showUnlocked);
            }
            if (panel.Back != null)
            {
                panel.Back.color = info.isBuyed ? Buyed : Closed;
            }
            if (panel.glowAnimation != null)
            {
                panel.glowAnimation.SetActive(info.isBuyed);
            }
            if (panel.CarHail != null)
            {
                // First set from purchase availability, then forced off below when the car is
                // already bought.
                panel.CarHail.gameObject.SetActive(info.isPurchaseAvalible);
            }

            if (info.isBuyed)
            {
                if (panel.ItemHail != null)
                    panel.ItemHail.gameObject.SetActive(info.isUpgradeAvalible);
                if (panel.CarHail != null)
                    panel.CarHail.gameObject.SetActive(false);
                if (panel.CoinsCostPanel != null)
                    panel.CoinsCostPanel.SetActive(false);
                if (panel.StarsCostPanel != null)
                    panel.StarsCostPanel.SetActive(false);
                if (panel.CupsCostPanel != null)
                    panel.CupsCostPanel.SetActive(false);
            }
            else
            {
                if (panel.ItemHail != null)
                    panel.ItemHail.gameObject.SetActive(false);

                // Real-money cars reuse the coins panel to show the price string and hide the
                // stars panel. The cups panel is left as it was.
                if (info.isForRealMoney)
                {
                    if (panel.StarsCostPanel != null)
                        panel.StarsCostPanel.SetActive(false);
                    if (panel.CoinsCostPanel != null)
                        panel.CoinsCostPanel.SetActive(true);
                    if (panel.CoinsTxt != null)
                        panel.CoinsTxt.text = info.RealMoneyPrice;
                }
                else
                {
                    if (panel.CoinsCostPanel != null)
                        panel.CoinsCostPanel.SetActive(true);
                    if (panel.CoinsTxt != null)
                        panel.CoinsTxt.text = info.CoinsPrice.ToString();
                    if (panel.StarsCostPanel != null)
                        panel.StarsCostPanel.SetActive(true);
                    if (panel.StarsCostTxt != null)
                        panel.StarsCostTxt.text = info.StarsPrice.ToString();
                    if (panel.CupsCostPanel != null)
                        panel.CupsCostPanel.SetActive(true);
                }
            }

            panel.EngineText.text = info.EngineChar.ToString();
            panel.RocketsText.text = info.RocketChar.ToString();
            panel.TurboText.text = info.TurboChar.ToString();
            panel.HealthText.text = info.HealthChar.ToString();

            if (panel.controller != null)
            {
                panel.controller.SuspensionModule.isShake = info.isBuyed;
            }

            // Indices 2 and 3 carry a timed discount badge, shown only while the car is unbought
            // and the fortune discount is available. Each call that shows a badge starts a
            // countdown coroutine for it.
            if (i == 2 || i == 3)
            {
                Transform discount = panel.CarSpawnPoint.parent.Find("discount");
                if (info.isBuyed || !Fortune.DiscountCarsIsAvailable)
                {
                    discount.gameObject.SetActive(false);
                }
                else
                {
                    discount.gameObject.SetActive(true);
                    Text timerText = discount.Find("txt_timer").GetComponent<Text>();
                    StartCoroutine(i == 2 ? ITimerAlienDiscount(timerText) : ITimerDragonDiscount(timerText));
                }
            }
        }
    }

    private IEnumerator ITimerDragonDiscount(Text txt)
    {
        return ITimerDiscount(txt, 3);
    }

    private IEnumerator ITimerAlienDiscount(Text txt)
    {
        return ITimerDiscount(txt, 2);
    }

    /// <summary>
    /// Polls the remaining discount seconds each frame and ends once the value drops below zero,
    /// then hides the given car's badge. A value of 0 still shows as 00:00:00 for a frame.
    /// </summary>
    private IEnumerator ITimerDiscount(Text txt, int carIndex)
    {
        int seconds = Fortune.DiscountCarsSecondsAvailable;
        while (seconds >= 0)
        {
            txt.text = new DateTime(seconds * TimeSpan.TicksPerSecond).ToString("HH:mm:ss");
            yield return null;
            seconds = Fortune.DiscountCarsSecondsAvailable;
        }
        GetDiscount(carIndex).SetActive(false);
    }

    private GameObject GetDiscount(int carIndex)
    {
        return CarsViews[carIndex].CarSpawnPoint.parent.Find("discount").gameObject;
    }

    /// <summary>
    /// After the base update, the badges of already bought cars 2 and 3 are hidden. This needs at
    /// least four CarsInfo entries and four panels.
    /// </summary>
    protected override void UpdateDiscounts()
    {
        base.UpdateDiscounts();
        if (CarsInfo[2].isBuyed)
        {
            GetDiscount(2).SetActive(false);
        }
        if (CarsInfo[3].isBuyed)
        {
            GetDiscount(3).SetActive(false);
        }
    }

    /// <summary>
    /// Loads the prefab named Car_Player_ plus the index from Resources and initialises its modules
    /// with the prefab's own rigidbodies. It then brakes the car and places it under the spawn
    /// point with zero offset, the parent's rotation and a uniform scale.
    /// </summary>
    public void SpawnCar(int _carNum, Transform parent, float scale = 1f)
    {
        GameObject car = (GameObject)Instantiate(Resources.Load("Car_Player_" + _carNum));
        Car2DController controller = car.GetComponent<Car2DController>();
        controller.SuspensionModule.Init(controller.GetComponent<Rigidbody2D>(), controller.WheelsRigitbodies());
        controller.EngineModule.Init(controller.WheelsRigitbodies());
        int[] ramSkins = new int[] { 1, 1, 1, 1 };
        // Only the active colour comes from this car's inherited CarUpgrades entry; the other skin
        // arguments are fixed.
        controller.SkinerModule.Init(5, 5, 5, 5, 5, ramSkins, 3, CarUpgrades[_carNum].activeColor, 3);
        controller.EngineModule.Break(true);
        car.transform.parent = parent;
        car.transform.localPosition = Vector2.zero;
        car.transform.rotation = parent.rotation;
        car.transform.localScale = new Vector3(scale, scale, scale);
        // Stored so RefreshStats can later toggle suspension shaking on this preview.
        CarsViews[_carNum].controller = controller;
        // Making every body static freezes the preview, so the physics simulation cannot move it
        // off the spawn point.
        foreach (Rigidbody2D body in car.GetComponentsInChildren<Rigidbody2D>())
        {
            body.bodyType = RigidbodyType2D.Static;
        }
        controller.SuspensionModule.isShake = CarsInfo[_carNum].isBuyed;
    }

    public void OnShowCoinsPanelClick()
    {
        ShowCoinsPanel();
    }

    public override void ShowCoinsPanel()
    {
        ShowBuyCanvasWindow(true);
        base.ShowCoinsPanel();
    }

    public void ShowBuyCanvasWindow(bool isCoins = false)
    {
        StartCoroutine(LoadBuyCanvasWindow(isCoins));
    }

    /// <summary>
    /// On the first call it waits for InitShopCanvasWindows, started by name as a nested coroutine,
    /// to create the model; later calls reuse it. The callback ignores the game it receives and
    /// just reruns TempRefresh.
    /// </summary>
    public IEnumerator LoadBuyCanvasWindow(bool isCoins = false)
    {
        if (_shopWindowModel == null)
        {
            yield return StartCoroutine("InitShopCanvasWindows");
        }
        _shopWindowModel.ShowMainPanel(isCoins, ProgressManager.instance.game, (ProgressManager.Game game) => TempRefresh());
    }

    private IEnumerator InitShopCanvasWindows()
    {
        // The additive load completes only after this frame, so the one-frame yield comes before
        // looking up ShopWindowView.
        Application.LoadLevelAdditive("ShopCanvasWindow");
        yield return 0;
        GameObject go = FindObjectOfType<ShopWindowView>().gameObject;
        IShopWindowView shopView = (IShopWindowView)go.GetComponent(typeof(IShopWindowView));
        _shopWindowModel = new ShopWindowModel(shopView);
    }

    public override void ShowEarnStarsWindow(int stars)
    {
    }

    /// <summary>
    /// Default upgrades are reapplied and saved before UpdateInfo and RefreshStats run.
    /// </summary>
    public override void TempRefresh()
    {
        base.TempRefresh();
        SetCoins(ProgressManager.instance.game.currency);
        SetFuel(GameEnergyLogic.instance.Energy.ToString());
        CarsDefaultUpgrades.instance.UpdateSettings();
        UpdateInfo();
        RefreshStats();
    }

    public void SetCoins(int coins)
    {
        coinsLabel.text = coins.ToString();
    }

    /// <summary>
    /// With infinite fuel, the icon replaces the label. The label text is still updated, so it is
    /// current if the flag turns off.
    /// </summary>
    public void SetFuel(string fuel)
    {
        bool isInfinite = ProgressManager.instance.game.isInfinite;
        infinityFuel.SetActive(isInfinite);
        FueLabel.gameObject.SetActive(!isInfinite);
        FueLabel.text = fuel;
    }

    /// <summary>
    /// Both handlers delegate to the base model and then redraw, so the panels show whatever the
    /// base call changed.
    /// </summary>
    public void OnBuyCar(int num)
    {
        BuyCar(num);
        TempRefresh();
    }

    public void OnSellectCar(int num)
    {
        CarSellected(num);
        TempRefresh();
    }

    /// <summary>
    /// Counts consecutively finished levels across packs 1 and 2, nine each; a level counts if the
    /// mission was won or first place taken. Counting stops at the first unfinished level and moves
    /// to pack 2 only when pack 1 is complete and open. Example: pack 1 is complete and open, and
    /// pack 2 has levels 1 to 3 done but not 4. That gives lastPack 2, lastLevel 3, and (2 - 1) * 9
    /// + 3 = 12.
    /// </summary>
    public override void NoEnoughtCups(int need, int have)
    {
        int lastPack = 1;
        int lastLevel = 0;
        bool notCompleted = false;
        for (int pack = 1; pack <= 2; pack++)
        {
            lastPack = pack; lastLevel = 0;
            for (int level = 1; level <= 9; level++)
            {
                var levelInfo = ProgressManager.instance.levels.Pack(pack).Level(level);
                if (levelInfo.isMissionWin || levelInfo.isFirstPlace)
                {
                    lastLevel = level;
                }
                else
                {
                    notCompleted = true;
                    break;
                }
            }
            if (ProgressManager.instance.levels.Pack(pack).isOpen && !notCompleted)
            {
                lastPack = pack;
            }
            else
            {
                break;
            }
        }
        int levelsDone = (lastPack - 1) * 9 + lastLevel;
        LockedWindow.Window.SetActive(true);
        LockedWindow.CompleteNemesis.SetActive(false);
        LockedWindow.NoEnoughtCups.SetActive(true);
        LockedWindow.txtLevel.text = string.Format("{0}/{1}", levelsDone, 17);
        base.NoEnoughtCups(need, have);
    }

    /// <summary>
    /// Shows the lock window with the nemesis panel instead of the cups panel, with progress
    /// written as progress/max.
    /// </summary>
    public override void CompleatNemesis(int progress, int max)
    {
        LockedWindow.Window.SetActive(true);
        LockedWindow.CompleteNemesis.SetActive(true);
        LockedWindow.NoEnoughtCups.SetActive(false);
        LockedWindow.NemesisProgress.text = string.Format("{0}/{1}", progress, max);
        base.CompleatNemesis(progress, max);
    }

    public void OnBack()
    {
        Back();
    }

    [Serializable]
    public class CarViewPanel
    {
        public Image Back;
        public Transform CarSpawnPoint;
        public Text CarNameTxt;
        public Button CarSellectBtn;
        public Button CarBuyBtn;
        public Image ItemHail;
        public Image CarHail;
        public GameObject CoinsCostPanel;
        public Text CoinsTxt;
        public GameObject StarsCostPanel;
        public Text StarsCostTxt;
        public GameObject CupsCostPanel;
        public Text CupsCostTxt;
        public Text EngineText;
        public Text RocketsText;
        public Text TurboText;
        public Text HealthText;
        public GameObject glowAnimation;
        [HideInInspector]
        public Car2DController controller;
        public Animator UpgradeAvailable;
        public GameObject CarUnlocked;
        /// <summary>
        /// Passed to SpawnCar as the uniform preview scale.
        /// </summary>
        public float CarSize = 25f;
    }

    [Serializable]
    public class LockerCarWindow
    {
        public GameObject Window;
        public GameObject CompleteNemesis;
        public GameObject NoEnoughtCups;
        public Text NemesisProgress;
        public Text CupsCount;
        public Text txtLevel;
    }
}
