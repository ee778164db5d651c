/*
 * Drives the level-selection screen: each frame it mirrors fuel and coins, and on request it shows
 * a pre-race briefing with the location, mission goal, a frozen preview of the player's car and
 * buttons leading to a race, the car shop or the garage. Init must run first; it stores the
 * ILevelsController that gets back and purchase clicks, wires the panel buttons and starts the
 * fortune-wheel countdown. The buy-pack, no-cups, congrats and tournament-opened panels each call
 * HideAllWindows first, so opening one closes the others. Facebook login, share and beat-a-friend
 * panels react to FBManager events that are subscribed in OnEnable and removed in OnDisable. The
 * coin and fuel shop scene is loaded additively on first use and reused afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;

public class GalleryCanvasViewWindows : MonoBehaviour, ILevelsWindowsView
{
    /// <summary>
    /// Receives back and purchase clicks; it stays null until Init runs, and OnBuyClick and
    /// OnBackClick log an error instead of calling it while it is null.
    /// </summary>
    [Space(10)]
    private ILevelsController controller;

    public Text txtFuel;
    public Text txtCoins;
    public GameObject fuelInfinity;

    public Text cupsCountText;
    public Text starsCountText;
    public Button BackButton;
    public GameObject BuyPackPanel;
    public Button BuyPackBuyButton;
    public Button CloseBuyPackButton;

    public GameObject NoCupsPanel;
    public Button NoCupsBuyButton;
    public Text NoCupsText;
    public Button CloseNoCupsButton;
    public GameObject CongratsPanel;
    public Button CloseCongratsButton;

    public Button btnLeaderboard;
    public Button btnAchievements;

    public Animator animatorCarShopUpgAvailable;

    [Header("Turnire")]
    [Space(10)]
    public GameObject TurniresPanel;
    public Button TurnireButton;
    public Button TurnireExitButton;
    public List<Button> TurnireLVLButtons = new List<Button>();
    /// <summary>
    /// Set once the tournament level buttons have listeners, so reopening the tournament panel does
    /// not register the same handlers again.
    /// </summary>
    bool TurnireInited;
    public GameObject TurnireOpenedWindow;
    public GameObject TurnireWinWindow;

    public GameObject fb_LoginPanel;
    public GameObject fb_btnLogin;
    public GameObject fb_btnLoginReward;

    public GameObject fb_beatFriend;

    public GameObject fb_ConnectionFailed;
    public GameObject fb_ConnectionSuccess;

    public Text fb_rewardText;

    [Space(5)]
    public Button btnFortune;
    public Text fortuneTimer;
    /// <summary>
    /// Time of the last free fortune spin, read from PlayerPrefs in OnEnable; DateTime.MinValue
    /// means no spin has been stored.
    /// </summary>
    private DateTime lastFreeSpin = DateTime.MinValue;

    [Space(5)]
    public GameObject loadingObj;

    [Header("New Facebook")]
    [Space(10)]
    public GameObject fbNewObj;
    public GameObject fbNewObjConnected;


    [Header("TODO List")]
    [Space(5)]
    public Button btnToDoCarShop;
    public Color btnCarShopColorNoUpgrades;
    public Color btnCarShopColorUpgradesAvailable;
    public Button btnToDoGarage;
    public Button btnToDoRace;
    public Button btnToDoRaceADS;
    public Color btnRaceColorNoUpgrades;
    public Color btnRaceColorUpgradesAvailable;
    public Button btnToDoOverCar;

    [Space(5)]
    public Animator ToDoAnimator;
    public Text ToDoCaptionText;

    public Transform todoSpawnPoint;

    [Space(5)]
    public CanvasGroup Cup;
    public Animator CupAnim;
    public Text CupText;
    public Animator CupTextAnim;
    public CanvasGroup Star;
    public Animator StarAnim;
    public Text StarText;
    public Animator StarTextAnim;

    public Animator ToDoUpgradeAvailable;
    public Animator ToDoUpgradeAvailable2;

    [Space(5)]
    public interfacesLocalizator Localizator;

    public CanvasWindows.RaceMissionImages missionImages1_4 = new CanvasWindows.RaceMissionImages();
    public CanvasWindows.RaceMissionImages missionImages5_5 = new CanvasWindows.RaceMissionImages();

    public GameObject[] locationimages = new GameObject[0];

    public GameObject[] toDoCars = new GameObject[0];
    /// <summary>
    /// Per-car preview scale indexed by car number; ShowToDo falls back to a scale of 17 when the
    /// active car's index is past the end of this array.
    /// </summary>
    public float[] toDoCarScales = new float[0];

    [Space(5)]
    public GameObject globalBtn;

    /// <summary>
    /// Controller of the preview car made by SpawnCar; CloseToDoList destroys its GameObject and
    /// clears this reference.
    /// </summary>
    private Car2DController todoCar;
    private SerializableClasses.LevelData leveData;

    /// <summary>
    /// Format of the last-free-spin timestamp in PlayerPrefs; reading and the default value both
    /// use it with the invariant culture, so they must stay in step.
    /// </summary>
    const string dateTimeFormat = "yyyy.dd.MM HH:mm:ss";

    /// <summary>
    /// Untouched NoCupsText template, captured on the first ShowNoCups call so later calls can
    /// still find the "*" placeholder after it has been replaced.
    /// </summary>
    private string originText;

    public bool isFirstFbLogin;

    /// <summary>
    /// Tracks a Facebook post: FacebookShare sets Processing, OnPostComplete sets Ended, and
    /// IWaitFBPostTimeout stops waiting once it leaves Processing.
    /// </summary>
    private FBPostState fbPostState = FBPostState.Default;

    /// <summary>
    /// Built lazily by InitShopCanvasWindows the first time the shop is opened and reused
    /// afterwards.
    /// </summary>
    private ShopWindowModel _shopWindowModel;

    private enum FBPostState
    {
        Default,
        Processing,
        Ended
    }

    /// <summary>
    /// Last seen coin balance; Update compares against it so the upgrade-availability check runs
    /// only when currency changes, not every frame.
    /// </summary>
    private int pCurrency;

    void Update()
    {
        if (txtFuel != null)
        {
            // With infinite fuel the number is hidden and the infinity icon shown; activeSelf
            // checks avoid calling SetActive every frame when nothing changed.
            if (ProgressBase<ProgressManager>.instance.game.isInfinite)
            {
                if (txtFuel.gameObject.activeSelf)
                    txtFuel.gameObject.SetActive(false);
                if (!fuelInfinity.activeSelf)
                    fuelInfinity.SetActive(true);
            }
            else
            {
                txtFuel.text = GameEnergyLogic.instance.Energy.ToString();
                if (fuelInfinity.activeSelf)
                    fuelInfinity.SetActive(false);
            }
        }

        if (txtCoins != null)
            txtCoins.text = ProgressBase<ProgressManager>.instance.game.currency.ToString();

        // Spending or earning coins can change whether any upgrade is affordable, so the car-shop
        // hint is refreshed on each change of the balance.
        if (pCurrency != ProgressBase<ProgressManager>.instance.game.currency)
        {
            pCurrency = ProgressBase<ProgressManager>.instance.game.currency;
            animatorCarShopUpgAvailable.gameObject.SetActive(UpgragesChecker.IsAnyUpgradeAvailable());
        }
    }

    public void CloseToDoList()
    {
        if (ToDoAnimator.gameObject.activeSelf)
        {
            // Plays the briefing animation backwards; the window is deactivated only when it
            // finishes, so the closing animation stays visible.
            var anim = ActiveAnimation.Play(ToDoAnimator, "NewBriefingWindow", AnimationOrTween.Direction.Reverse, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
            anim.onFinished.Add(new EventDelegate(() =>
             {
                 ToDoAnimator.gameObject.SetActive(false);
                 if (todoCar != null)
                     Destroy(todoCar.gameObject);
                 todoCar = null;
                 leveData = null;
             }));


        }
    }

    /// <summary>
    /// Fills and opens the briefing window for lData in order: location art, mission icon, goal
    /// texts, car preview, upgrade hints, then button visibility. It ends with the forward
    /// animation and a sound.
    /// </summary>
    public void ShowToDo(SerializableClasses.LevelData lData)
    {
        leveData = lData;
        ProgressBase<ProgressManager>.instance.settings.chalengesStart = false;
        SetLocationImage(ProgressBase<ProgressManager>.instance.levels.active_pack);
        SetMissionImage(ProgressBase<ProgressManager>.instance.levels.active_pack, leveData.mission);
        SetToDoTexts(ProgressBase<ProgressManager>.instance.levels.Pack().Level().isFirstPlace, ProgressBase<ProgressManager>.instance.levels.Pack().Level().isMissionWin, leveData.mission, (int)leveData.target);
        SetToDoActiveCar(ProgressBase<ProgressManager>.instance.game.activeCar);
        SpawnCar(ProgressBase<ProgressManager>.instance.game.activeCar, todoSpawnPoint, toDoCarScales.Length > ProgressBase<ProgressManager>.instance.game.activeCar ? toDoCarScales[ProgressBase<ProgressManager>.instance.game.activeCar] : 17);

        bool upgradesAvailable = UpgragesChecker.IsAnyUpgradeAvailable();
        // In pack 5 without the bonus car, the upgrade check uses the IsAnyUpgradeAvailable(4,
        // true) call instead of the default one.
        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5 && !ProgressBase<ProgressManager>.instance.game.BonusCarAdded)
            upgradesAvailable = UpgragesChecker.IsAnyUpgradeAvailable(4, true);

        ToDoUpgradeAvailable.gameObject.SetActive(upgradesAvailable);
        ToDoUpgradeAvailable2.gameObject.SetActive(upgradesAvailable);
        // Backdrop colors follow the same flag as the upgrade markers, so shop, garage and race
        // buttons all switch between their two color sets together.
        if (upgradesAvailable)
        {
            btnToDoCarShop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnCarShopColorUpgradesAvailable;
            btnToDoGarage.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnCarShopColorUpgradesAvailable;
            btnToDoRace.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnRaceColorUpgradesAvailable;
        }
        else
        {
            btnToDoCarShop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnCarShopColorNoUpgrades;
            btnToDoGarage.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnCarShopColorNoUpgrades;
            btnToDoRace.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnRaceColorNoUpgrades;
        }

        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
        {
            btnToDoRace.gameObject.SetActive(false);
            btnToDoRaceADS.gameObject.SetActive(true);
        }
        else
        {
            btnToDoRace.gameObject.SetActive(true);
            btnToDoRaceADS.gameObject.SetActive(false);
        }

        // During a tournament the garage button replaces the car-shop button; exactly one of the
        // two is active.
        btnToDoCarShop.gameObject.SetActive(!ProgressBase<ProgressManager>.instance.levels.isTurnire);
        btnToDoGarage.gameObject.SetActive(ProgressBase<ProgressManager>.instance.levels.isTurnire);

        btnToDoCarShop.animator.enabled = upgradesAvailable;
        btnToDoGarage.animator.enabled = upgradesAvailable;

        // Listeners are cleared before adding, so repeated ShowToDo calls leave one handler; it
        // routes to the garage whenever the garage button is the visible one.
        if (btnToDoOverCar != null)
        {
            btnToDoOverCar.onClick.RemoveAllListeners();
            btnToDoOverCar.onClick.AddListener(() => { ToDoCarShop(btnToDoGarage.gameObject.activeSelf); });
        }

        Audio.PlayAsync("screen_on");
        ToDoAnimator.gameObject.SetActive(true);
        ActiveAnimation.Play(ToDoAnimator, "NewBriefingWindow", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
    }


    /// <summary>
    /// Builds a display-only car: loads the prefab "Car_Player_" plus the car number from
    /// Resources, e.g. 3 gives "Car_Player_3", initializes its modules, brakes it and makes every
    /// rigidbody static so physics does not move it.
    /// </summary>
    public void SpawnCar(int _carNum, Transform parent, float scale = 1)
    {
        GameObject _spawnedCar;
        _spawnedCar = (GameObject)Instantiate(Resources.Load("Car_Player_" + _carNum));
        Car2DController _carController = _spawnedCar.GetComponent<Car2DController>();
        _carController.SuspensionModule.Init(_carController.GetComponent<Rigidbody2D>(), _carController.WheelsRigitbodies());
        _carController.EngineModule.Init(_carController.WheelsRigitbodies());
        int[] ramSkiners = new int[] { ProgressBase<ProgressManager>.instance.cars[_carNum].ramSkiner[0], ProgressBase<ProgressManager>.instance.cars[_carNum].ramSkiner[1], ProgressBase<ProgressManager>.instance.cars[_carNum].ramSkiner[2], ProgressBase<ProgressManager>.instance.cars[_carNum].ramSkiner[3] };
        // Skins are applied only when the active car is not 2 or 3 and this GameObject is not
        // named "Ghost". The skin values come from the active car's progress data, not from
        // _carNum.
        if ((ProgressBase<ProgressManager>.instance.game.activeCar != 2) && (ProgressBase<ProgressManager>.instance.game.activeCar != 3) && (gameObject.name != "Ghost"))
        {
            _carController.SkinerModule.Init(ProgressBase<ProgressManager>.instance.Car.armorActLev, ProgressBase<ProgressManager>.instance.Car.activeWheel, 
            ProgressBase<ProgressManager>.instance.Car.nitroActLev, ProgressBase<ProgressManager>.instance.Car.engineActLev, ProgressBase<ProgressManager>.instance.Car.activeAbsorber, ProgressBase<ProgressManager>.instance.Car.ramSkiner,
            ProgressBase<ProgressManager>.instance.Car.activeDecal, -1, ProgressBase<ProgressManager>.instance.Car.activeWeapon);
            // Only car 0 gets a custom body color applied on top of the skin.
            if (ProgressBase<ProgressManager>.instance.game.activeCar == 0)
                _carController.SkinerModule.BodySkin.SetBodyColor(ProgressBase<ProgressManager>.instance.Car.activeColor);
        }
        _carController.EngineModule.Break(true);
        foreach (Rigidbody2D body in _spawnedCar.GetComponentsInChildren<Rigidbody2D>())
        {
            // Static bodies ignore gravity and forces, so the preview stays where it is placed
            // under the spawn point.
            body.bodyType = RigidbodyType2D.Static;
        }
        // The car is parented first, then placed at the parent's origin with its rotation and a
        // uniform scale, so it follows the spawn point's transform.
        _spawnedCar.transform.parent = parent;
        _spawnedCar.transform.localPosition = new Vector2(0f, 0f);
        _spawnedCar.transform.rotation = parent.rotation;
        _spawnedCar.transform.localScale = new Vector3(scale, scale, scale);
        // Overwrites the stored preview reference; CloseToDoList later destroys the car held here.
        todoCar = _carController;
    }

    /// <summary>
    /// Starts the briefed level. Packs other than 5 need enough fuel, which is spent before
    /// loading; pack 5 first plays a video, and the level loads only if the callback reports
    /// success.
    /// </summary>
    public void ToDoLoadLevel()
    {
        ProgressBase<ProgressManager>.instance.game.activeLevelSelected = true;
        if (leveData == null)
            return;
        ProgressBase<ProgressManager>.instance.settings.chalengesStart = false;
        if (ProgressBase<ProgressManager>.instance.levels.active_pack != 5)
        {
            // Without enough fuel, the shop opens on its non-coin panel and the race is not
            // started.
            if (!GameEnergyLogic.instance.isEnoughForRace)
            {
                StartCoroutine(LoadBuyCanvasWindow(false));
                Audio.PlayAsync("no_oil_to_start");
                return;
            }
            GameEnergyLogic.instance.GetFuelForRace();
            Audio.Play("car_gas");
            // Scene name is pack and base level joined by an underscore: pack 2 with baseLevel 7
            // gives "2_7".
            string _levelToLoad = string.Format("{0}_{1}", ProgressBase<ProgressManager>.instance.levels.active_pack, leveData.baseLevel.ToString());
            Debug.Log("lev ==> " + _levelToLoad);
            GameManager.instance.LoadLevel(_levelToLoad, true);
        }
        else
        {
            GameManager.instance.ShowDaltavikVideo(false, (bool success) =>
            {
                if (success)
                {
                    Audio.Play("car_gas");
                    string _levelToLoad = string.Format("{0}_{1}", ProgressBase<ProgressManager>.instance.levels.active_pack, leveData.baseLevel.ToString());
                    GameManager.instance.LoadLevel(_levelToLoad, true);
                }
            });
        }
    }

    /// <summary>
    /// In pack 5 without the bonus car, both routes lead to "ShopNew 2"; otherwise the flag picks
    /// "ShopNew 2" (garage) or "CarSelect".
    /// </summary>
    public void ToDoCarShop(bool toGarage = false)
    {
        ProgressBase<ProgressManager>.instance.game.activeLevelSelected = true;
        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5 && !ProgressBase<ProgressManager>.instance.game.BonusCarAdded)
        {
            GameManager.instance.LoadLevel("ShopNew 2");
            return;
        }
        if (toGarage)
            GameManager.instance.LoadLevel("ShopNew 2");
        else
            GameManager.instance.LoadLevel("CarSelect");
    }

    /// <summary>
    /// Activates only the image whose index is CurrentLocation minus 1: location 3 shows
    /// locationimages[2]; location 0 shows none, because it matches no index after clamping.
    /// </summary>
    private void SetLocationImage(int CurrentLocation)
    {
        CurrentLocation = Mathf.Clamp(CurrentLocation, 0, locationimages.Length);

        for (int i = 0; i < locationimages.Length; i++)
        {
            if (i == CurrentLocation - 1)
                locationimages[i].SetActive(true);
            else
                locationimages[i].SetActive(false);
        }
    }

    private void SetToDoActiveCar(int activeCar)
    {
        Array.ForEach(toDoCars, c => c.gameObject.SetActive(false));
    }

    /// <summary>
    /// Hides every mission icon in both sets first, so only the one chosen for this mission stays
    /// visible afterwards.
    /// </summary>
    private void SetMissionImage(int CurrentLocation, SerializableClasses.LevelData.Mission CurrentRaceTipe)
    {
        missionImages1_4.Coins.gameObject.SetActive(false);
        missionImages1_4.Flips.gameObject.SetActive(false);
        missionImages1_4.Kills.gameObject.SetActive(false);
        missionImages1_4.Place.gameObject.SetActive(false);
        missionImages1_4.Time.gameObject.SetActive(false);
        missionImages1_4.Ram.gameObject.SetActive(false);
        missionImages1_4.Obstacles.gameObject.SetActive(false);

        missionImages5_5.Coins.gameObject.SetActive(false);
        missionImages5_5.Flips.gameObject.SetActive(false);
        missionImages5_5.Kills.gameObject.SetActive(false);
        missionImages5_5.Place.gameObject.SetActive(false);
        missionImages5_5.Time.gameObject.SetActive(false);
        missionImages5_5.Ram.gameObject.SetActive(false);
        missionImages5_5.Obstacles.gameObject.SetActive(false);

        for (int i = 0; i < missionImages1_4.Boss.Length; i++)
            missionImages1_4.Boss[i].gameObject.SetActive(false);
        for (int i = 0; i < missionImages5_5.Boss.Length; i++)
            missionImages5_5.Boss[i].gameObject.SetActive(false);
        // Packs 1 to 4 use missionImages1_4 and pack 5 uses missionImages5_5; a mission value that
        // matches no case leaves all icons hidden.
        if (CurrentLocation != 5)
        {
            switch (CurrentRaceTipe)
            {
                case SerializableClasses.LevelData.Mission.Coins:
                    missionImages1_4.Coins.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Flips:
                    missionImages1_4.Flips.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Kills:
                    missionImages1_4.Kills.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Place:
                    missionImages1_4.Place.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Time:
                    missionImages1_4.Time.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Ram:
                    missionImages1_4.Ram.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Obstacles:
                    missionImages1_4.Obstacles.gameObject.SetActive(true);
                    break;
                // The boss icon is chosen by location: location 2 shows Boss[1]. A location past
                // the array length shows no boss icon.
                case SerializableClasses.LevelData.Mission.KillBoss:
                    for (int i = 0; i < missionImages1_4.Boss.Length; i++)
                    {
                        if (i == CurrentLocation - 1)
                            missionImages1_4.Boss[i].gameObject.SetActive(true);
                    }
                    break;
            }
        }
        else
        {
            switch (CurrentRaceTipe)
            {
                    
                case SerializableClasses.LevelData.Mission.Coins:
                    missionImages5_5.Coins.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Flips:
                    missionImages5_5.Flips.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Kills:
                    missionImages5_5.Kills.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Place:
                    missionImages5_5.Place.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Time:
                    missionImages5_5.Time.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Ram:
                    missionImages5_5.Ram.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.Obstacles:
                    missionImages5_5.Obstacles.gameObject.SetActive(true);
                    break;
                case SerializableClasses.LevelData.Mission.KillBoss:
                    // Pack 5 always shows the fifth boss icon, so missionImages5_5.Boss must hold
                    // at least five entries.
                    missionImages5_5.Boss[4].gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Goals already reached (cup for first place, star for the mission) are faded to half alpha
    /// with their animations stopped. Goals still open are fully opaque and animated.
    /// </summary>
    private void SetToDoTexts(bool isCup, bool isStar, SerializableClasses.LevelData.Mission CurrentRaceTipe, int target)
    {
        ToDoCaptionText.text = Localizator.GetWord(Localizator.Goals);
        CupText.text = Localizator.GetWord(Localizator.WinTheRace);
        if (isCup)
        {
            Cup.alpha = 0.5f;
            CupAnim.enabled = false;
            CupTextAnim.enabled = false;
        }
        else
        {
            Cup.alpha = 1f;
            CupAnim.enabled = CupTextAnim.enabled = true;
        }
        if (isStar)
        {
            Star.alpha = 0.5f;
            StarAnim.enabled = false;
            StarTextAnim.enabled = false;
        }
        else
        {
            Star.alpha = 1f;
            StarAnim.enabled = StarTextAnim.enabled = true;
        }

        // Picks the localized mission template; if the mission matches no case, StarText keeps its
        // previous text before the placeholder step.
        switch (CurrentRaceTipe)
        {
            case SerializableClasses.LevelData.Mission.Coins:
                StarText.text = Localizator.GetWord(Localizator.CoinsMission);
                break;
            case SerializableClasses.LevelData.Mission.Flips:
                StarText.text = Localizator.GetWord(Localizator.FlipsMission);
                break;
            case SerializableClasses.LevelData.Mission.Kills:
                StarText.text = Localizator.GetWord(Localizator.KillsMission);
                break;
            case SerializableClasses.LevelData.Mission.Place:
                StarText.text = Localizator.GetWord(Localizator.PlaceMission);
                break;
            case SerializableClasses.LevelData.Mission.Time:
                StarText.text = Localizator.GetWord(Localizator.TimeMission);
                break;
            case SerializableClasses.LevelData.Mission.KillBoss:
                StarText.text = Localizator.GetWord(Localizator.KillBossMission);
                break;
            case SerializableClasses.LevelData.Mission.Ram:
                StarText.text = Localizator.GetWord(Localizator.RamMission);
                break;
            case SerializableClasses.LevelData.Mission.Obstacles:
                StarText.text = Localizator.GetWord(Localizator.ObstaclesMission);
                break;
        }

        // Each "*" in the template becomes the target: with target 30, "*" turns into "30".
        StarText.text = StarText.text.Replace("*", target.ToString());
    }

    /// <summary>
    /// Listeners are added, not replaced, so each further Init call registers another set of button
    /// handlers and starts another fortune-timer coroutine.
    /// </summary>
    public void Init(ILevelsController cont)
    {
        HideAllWindows();
        if (cupsCountText != null)
            cupsCountText.text = string.Empty;
        if (starsCountText != null)
            starsCountText.text = string.Empty;
        controller = cont;
        AttachButtons();

        StartCoroutine(iFortuneTimer());

        ProgressBase<ProgressManager>.instance.game.activeLevelSelected = false;
    }

    /// <summary>
    /// Runs once per frame for as long as this object is active. It shows "FREE" with the glow and
    /// animation when the wait is over or free spins remain, and otherwise shows a countdown.
    /// </summary>
    IEnumerator iFortuneTimer()
    {
        Animator animInside = btnFortune.transform.Find("Art").Find("Button").gameObject.GetComponent<Animator>();
        GameObject glow = btnFortune.transform.Find("Art").Find("glow").gameObject;

        while (true)
        {
            int secs = FortuneView.minTimeToFreeOrVideoSpin();

            if (secs <= 0)
            {
                fortuneTimer.text = SmartLocalization.LanguageManager.Instance.GetTextValue("FREE");
                animInside.enabled = true;
                glow.SetActive(true);
            }
            else if(ProgressBase<ProgressManager>.instance.game.freespins <= 0)
            {

                // The remaining seconds become ticks of a DateTime counted from year 1, so its
                // time part reads as a clock: 3725 seconds prints "01:02:05".
                var time = new DateTime(secs * TimeSpan.TicksPerSecond);
                fortuneTimer.text = time.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                animInside.enabled = false;
                glow.SetActive(false);
            }
            else
            {
                fortuneTimer.text = SmartLocalization.LanguageManager.Instance.GetTextValue("FREE");
                animInside.enabled = true;
                glow.SetActive(true);

            }
            yield return null;
        }
    }


    /// <summary>
    /// Fills the cup and star counters; a missing text reference is logged and the other counter is
    /// still set.
    /// </summary>
    public void SetCupsStar(string cupsText, string starText)
    {
        if (cupsCountText != null)
            cupsCountText.text = cupsText;
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (starsCountText != null)
            starsCountText.text = starText;
        else
        {
            Debug.LogError("Not all object all references!!!");
        }
    }

    /// <summary>
    /// Opens the buy-pack panel alone and writes the price into the first Text found under its buy
    /// button.
    /// </summary>
    public void ShowBuyPack(string price)
    {
        HideAllWindows();

        BuyPackPanel.SetActive(true);
        if (BuyPackBuyButton != null)
        {
            Text t = BuyPackBuyButton.GetComponentInChildren<Text>();
            if (t != null)
                t.text = price;
            else
            {
                Debug.LogError("Not all object all references!!!");
                return;
            }
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
            return;
        }
    }

    /// <summary>
    /// The win window is shown on top of the opened window only once the bonus car has been added.
    /// </summary>
    public void ShowTurnireOpened()
    {
        HideAllWindows();
        TurnireOpenedWindow.SetActive(true);
        if (ProgressBase<ProgressManager>.instance.game.BonusCarAdded)
            TurnireWinWindow.SetActive(true);
    }

    public void ShowNoCups(string _needCups, string price)
    {
        HideAllWindows();
        NoCupsPanel.SetActive(true);
        if (originText == null)
            originText = NoCupsText.text;
        // Because originText keeps the template, repeated calls replace "*" afresh: _needCups "12"
        // turns "*" into "12" each time.
        NoCupsText.text = originText.Replace("*", _needCups);
        if (NoCupsBuyButton != null)
        {
            Text t = NoCupsBuyButton.GetComponentInChildren<Text>();
            if (t != null)
                t.text = price;
            else
            {
                Debug.LogError("Not all object all references!!!");
                return;
            }
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
            return;
        }
    }

    public void ShowCongrats()
    {
        HideAllWindows();
        CongratsPanel.SetActive(true);
    }

    /// <summary>
    /// Links each panel button to its handler and logs an error for each missing required
    /// reference; the leaderboard, achievements and fortune buttons are simply skipped when
    /// missing.
    /// </summary>
    void AttachButtons()
    {
        if (BackButton != null)
        {
            BackButton.onClick.AddListener(OnBackClick);
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (BuyPackBuyButton != null)
        {
            BuyPackBuyButton.onClick.AddListener(OnBuyClick);
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (NoCupsBuyButton != null)
        {
            NoCupsBuyButton.onClick.AddListener(OnBuyClick);
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (CloseBuyPackButton != null)
        {
            CloseBuyPackButton.onClick.AddListener(() => { HideAllWindows(); Audio.PlayAsync("btn_push"); });
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (CloseNoCupsButton != null)
        {
            CloseNoCupsButton.onClick.AddListener(() => { HideAllWindows(); Audio.PlayAsync("btn_push"); });
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (CloseCongratsButton != null)
        {
            CloseCongratsButton.onClick.AddListener(() => { HideAllWindows(); Audio.PlayAsync("btn_push"); });
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (TurnireButton != null)
        {
            TurnireButton.onClick.AddListener(ShowTurnires);
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }
        if (TurnireExitButton != null)
        {
            TurnireExitButton.onClick.AddListener(HideTurnires);
        }
        else
        {
            Debug.LogError("Not all object all references!!!");
        }

        if (btnLeaderboard != null)
        {
            btnLeaderboard.onClick.AddListener(() => {
                GameCenterWrapper.LeaderboardUIShow();
            });
        }

        if (btnAchievements != null)
        {
            btnAchievements.onClick.AddListener(() => {
                GameCenterWrapper.AchievementsShow();
            });
        }


        if (btnFortune != null)
        {
            btnFortune.onClick.AddListener(() => {
                Fortune.Show();
            });
        }

    }

    /// <summary>
    /// Button i is renamed to its index and labeled i + 1. The index string is captured per
    /// iteration, so button 0 loads tournament level 1, button 1 level 2, and so on.
    /// </summary>
    public void AttachTurnireBtns()
    {
        for (int i = 0; i < TurnireLVLButtons.Count; i++)
        {
            TurnireLVLButtons[i].gameObject.name = i.ToString();
            TurnireLVLButtons[i].GetComponentInChildren<Text>().text = (i + 1).ToString();
            string loc = TurnireLVLButtons[i].gameObject.name;
            TurnireLVLButtons[i].onClick.AddListener(() => { Loadlevel(int.Parse(loc) + 1); });
        }
    }

    /// <summary>
    /// Switches progress to tournament mode (car 4, pack 5, level levelnum) and builds the scene
    /// name from the config's base level. For levelnum 3 that is packs[4].levels[2].baseLevel,
    /// prefixed by "5_".
    /// </summary>
    public void Loadlevel(int levelnum)
    {
        Debug.Log(levelnum);
        ProgressBase<ProgressManager>.instance.game.activeCar = 4;
        ProgressBase<ProgressManager>.instance.levels.active_level = (byte)levelnum;
        ProgressBase<ProgressManager>.instance.levels.isTurnire = true;
        ProgressBase<ProgressManager>.instance.levels.active_pack = 5;
        string _levelToLoad = ProgressBase<ProgressManager>.instance.levels.active_pack + "_" + Config.Load<SerializableClasses.GameData>("LevelData").packs[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].levels[ProgressBase<ProgressManager>.instance.levels.active_level - 1].baseLevel;
        GameManager.instance.LoadLevel(_levelToLoad);
    }

    public void ShowTurnires()
    {
        TurniresPanel.SetActive(true);

        if (!TurnireInited)
        {
            AttachTurnireBtns();
            TurnireInited = true;
        }
    }

    public void HideTurnires()
    {
        TurniresPanel.SetActive(false);
    }

    /// <summary>
    /// Closes the four modal panels; the tournament list panel, Facebook panels and briefing window
    /// are not touched.
    /// </summary>
    void HideAllWindows()
    {
        BuyPackPanel.SetActive(false);
        NoCupsPanel.SetActive(false);
        CongratsPanel.SetActive(false);
        TurnireOpenedWindow.SetActive(false);
    }

    void OnBuyClick()
    {
        if (controller != null)
            controller.OnPurchaseClick();
        else
            Debug.LogError("controller is not inited");
    }

    void OnBackClick()
    {
        if (controller != null)
            controller.OnBackClick();
        else
            Debug.LogError("controller is not inited");
    }

    void Awake()
    {

        // Caching the balance here keeps the first Update from treating the starting balance as a
        // change.
        pCurrency = ProgressBase<ProgressManager>.instance.game.currency;
        animatorCarShopUpgAvailable.gameObject.SetActive(UpgragesChecker.IsAnyUpgradeAvailable());
        // The reward label is amountPrefix followed by FirstLoginReward, and it is hidden until
        // the reward-login branch shows it.
        fb_rewardText.text = PriceConfig.instance.facebook.amountPrefix + PriceConfig.instance.facebook.FirstLoginReward;
        fb_rewardText.transform.parent.gameObject.SetActive(false);
        fb_LoginPanel.SetActive(false);

        if (!FBManager.isLogged)
        {
            // A stored fb_id means the player has logged in before, so the plain login button is
            // shown; otherwise the reward login button and label are shown.
            if (!string.IsNullOrEmpty(ProgressBase<ProgressManager>.instance.facebook.fb_id))
            {
                fb_btnLogin.SetActive(true);
            }
            else
            {
                fb_rewardText.transform.parent.gameObject.SetActive(true);
                fb_btnLoginReward.SetActive(true);

                // Advances the stage one step at a time: level 3 of pack 1 open at stage 0 writes
                // 1, and level 3 of pack 2 open at stage 1 writes 2.
                if (ProgressBase<ProgressManager>.instance.levels.Pack(1).Level(3).isOpen
                    && ProgressBase<ProgressManager>.instance.facebook.fb_newWindow == 0)
                {
                    ProgressBase<ProgressManager>.instance.facebook.p_fb_newWindow = 1;
                }
                else if (ProgressBase<ProgressManager>.instance.levels.Pack(2).Level(3).isOpen
                    && ProgressBase<ProgressManager>.instance.facebook.fb_newWindow == 1)
                {
                    ProgressBase<ProgressManager>.instance.facebook.p_fb_newWindow = 2;
                }

            }

        }

        // While fbNewObj is inactive, at most one popup opens here: the rate prompt takes
        // priority, and the beat-a-friend window opens only for a logged-in user with a score
        // entry.
        if (!fbNewObj.activeSelf)
        {
            if (RateUs.previousSuccessLevelAndFirstWin)
            {
                RateUs.RateApp(15);
            }
            else if (FBManager.isLogged)
            {
                FBUserScore score = FBManager.users.Find(u => u.isMe);
                if (score != null)
                {
                    if (FBManager.usersCanBeat.Count > 0)
                    {
                        ShowBeatWindow(score.image, FBManager.usersCanBeat[0].image, score.Score, FBManager.usersCanBeat[0].Score);
                        // Clearing the list after showing the first beatable friend keeps the same
                        // window from reopening on the next Awake.
                        FBManager.usersCanBeat.Clear();
                    }
                }
            }
        }
    }


    void OnEnable()
    {
        // The globalBtn stays hidden until level 6 of pack 1 is open.
        if (ProgressBase<ProgressManager>.instance.levels.Pack(1).Level(6).isOpen)
        {
            globalBtn.SetActive(true);
        }
        else
        {
            globalBtn.SetActive(false);
        }


        // Paired with the removal in OnDisable, so a disabled or destroyed screen does not get
        // login callbacks.
        FBManager.OnLogged += OnLogged;

        int freeFortuneTime = PriceConfig.instance.timers.freeFortune; //Timers from PriceConfig
        // With no saved value, the default string is DateTime.MinValue in the same format, so the
        // parse succeeds and produces year 1, January 1.
        lastFreeSpin = DateTime.ParseExact(PlayerPrefs.GetString("fortuneLastFreeSpin", DateTime.MinValue.ToString(dateTimeFormat, CultureInfo.InvariantCulture)), dateTimeFormat, CultureInfo.InvariantCulture);
        TimeSpan sinceLastFreeSpin = DateTime.Now - lastFreeSpin;

        if (lastFreeSpin.Day == 1 && lastFreeSpin.Month == 1 && lastFreeSpin.Year == 1) { /* not show first time*/ }
        else if (sinceLastFreeSpin.TotalSeconds >= freeFortuneTime)
        {
           Fortune.Show();
        }
    }

    void OnDisable()
    {
        FBManager.OnLogged -= OnLogged;
    }

    /// <summary>
    /// isFirstFbLogin is set before logging in, because OnLogged reads it to pick the panel to
    /// show.
    /// </summary>
    public void Login()
    {
        isFirstFbLogin = string.IsNullOrEmpty(ProgressBase<ProgressManager>.instance.facebook.fb_id);
        FBManager.LogIn();
    }

    /// <summary>
    /// Only acts for players with a stored fb_id; first-time logins must go through Login directly.
    /// </summary>
    public void FbLoginClick()
    {
        if (!string.IsNullOrEmpty(ProgressBase<ProgressManager>.instance.facebook.fb_id))
        {
            Login();
        }
    }

    /// <summary>
    /// On success the login buttons and panels are hidden. A returning player sees the
    /// connection-success panel, a first-time login sees fbNewObjConnected, and the fortune view is
    /// closed.
    /// </summary>
    private void OnLogged(bool success)
    {
        if (success)
        {
            fbNewObj.SetActive(false);
            fb_LoginPanel.SetActive(false);

            fb_btnLogin.SetActive(false);
            fb_btnLoginReward.SetActive(false);

            if (!isFirstFbLogin)
                fb_ConnectionSuccess.SetActive(true);
            else
                fbNewObjConnected.SetActive(true);

            Fortune.CloseAndDestroy();
        }
    }

    /// <summary>
    /// Turns each raw score into a display level. Each full 100 above 100 raises the level by one,
    /// then the level is (level - 1) * 9 plus the remainder; 250 gives level 2, remainder 50, and
    /// "59".
    /// </summary>
    public void ShowBeatWindow(Texture2D myTexture, Texture2D friendTexture, int meScore, int frScore)
    {
        int level = 0;

        while (meScore > 100)
        {
            level++;
            meScore = meScore - 100;
        }


        // Five or more steps above 100 (a score of 501 or more) ends the method without showing
        // the window.
        if (level == 5)
        {
            return;
        }

        string lev_me = ((((level - 1) * 9)) + (meScore)).ToString();

        level = 0;

        while (frScore > 100)
        {
            level++;
            frScore = frScore - 100;
        }

        if (level == 5)
        {
            return;
        }

        // The loop only runs while the score is over 100, so a remainder below 1 occurs only when
        // the friend's score was 0 or less.
        if (frScore < 1)
        {
            return;
        }

        string lev_friend = ((((level - 1) * 9)) + (frScore)).ToString();

        fb_beatFriend.transform.Find("Frame_me").Find("Avatar_me").GetComponent<RawImage>().texture = myTexture;
        fb_beatFriend.transform.Find("Frame_friend").Find("avatar_friend").GetComponent<RawImage>().texture = friendTexture;
        fb_beatFriend.transform.Find("level_me").GetComponent<Text>().text = lev_me.ToString();
        fb_beatFriend.transform.Find("level_friend").GetComponent<Text>().text = lev_friend.ToString();

        fb_beatFriend.SetActive(true);

    }

    /// <summary>
    /// Starts a post and a 5-second wait in parallel; the handler is removed before being added, so
    /// repeated shares keep one subscription.
    /// </summary>
    public void FacebookShare()
    {
        fbPostState = FBPostState.Processing;
        StartCoroutine(IWaitFBPostTimeout());

        FBManager.OnPostComplete -= OnPostComplete;
        FBManager.OnPostComplete += OnPostComplete;
        FBManager.Post(string.Empty);
    }

    /// <summary>
    /// Marks the post ended so the timeout coroutine stops, unsubscribes, and on success closes the
    /// beat window and grants 5 fuel.
    /// </summary>
    void OnPostComplete(bool success)
    {
        fbPostState = FBPostState.Ended;

        FBManager.OnPostComplete -= OnPostComplete;
        if (success)
        {
            fb_beatFriend.SetActive(false);
            Audio.PlayAsync("fuel");
            GameEnergyLogic.instance.AddFuel(5);
        }
    }

    /// <summary>
    /// Shows the loading object for up to 5 seconds of unscaled time, so it still counts down when
    /// timeScale is 0. It then hides the beat window and loader whether or not the post finished.
    /// </summary>
    IEnumerator IWaitFBPostTimeout()
    {
        loadingObj.SetActive(true);

        float dt = 5f;

        while (fbPostState == FBPostState.Processing && dt > 0f)
        {
            yield return null;
            dt -= Time.unscaledDeltaTime;
        }

        fb_beatFriend.SetActive(false);
        loadingObj.SetActive(false);

    }

    public void btnCarShopClick()
    {
        ProgressBase<ProgressManager>.instance.game.activeLevelSelected = false;
        GameManager.instance.LoadLevel("CarSelect", false);
    }

    public void btnShopClick()
    {
        StartCoroutine(LoadBuyCanvasWindow(true));
    }

    public void btnShopClick2(bool check)
    {
        StartCoroutine(LoadBuyCanvasWindow(check));
    }

    /// <summary>
    /// Loads the shop scene only when no model exists yet and waits for that to finish before
    /// showing the panel; isCoins picks the coin panel.
    /// </summary>
    public IEnumerator LoadBuyCanvasWindow(bool isCoins = false)
    {
        if (_shopWindowModel == null)
            yield return StartCoroutine("InitShopCanvasWindows");

        _shopWindowModel.ShowMainPanel(isCoins, ProgressBase<ProgressManager>.instance.game, null);
    }

    private IEnumerator InitShopCanvasWindows()
    {
        // Adds the shop scene to the current one, then waits a frame so its objects exist before
        // FindObjectOfType looks for the ShopWindowView.
        Application.LoadLevelAdditive("ShopCanvasWindow");
        yield return 0;

        GameObject go = FindObjectOfType<ShopWindowView>().gameObject;

        // The view is taken through its IShopWindowView interface and wrapped in the model stored
        // for later LoadBuyCanvasWindow calls.
        IShopWindowView view = (IShopWindowView)go.GetComponent(typeof(IShopWindowView));
        _shopWindowModel = new ShopWindowModel(view);
    }
}
