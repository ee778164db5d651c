/*
 * Runs the race HUD and the post-race bookkeeping for a truck race, sitting between the
 * RaceManager singleton, the shared ProgressManager state and the InterfaceView that draws
 * everything. Start subscribes to the race manager's events, so position, mission, coin and bonus
 * updates arrive as callbacks; in challenge mode Update instead polls every frame and writes
 * challenge progress into the coin label. CalculateResult turns the finished race into rewards,
 * level flags and achievement updates and stores them in the T_ fields. ShowResultView, the
 * level-exit button and the video bonus read those fields later, so CalculateResult has to run
 * before them. The common left and right buttons route to start, resume, restart or exit according
 * to GameManager's current state.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Lives on a scene object and is reached through the static instance property; exactly one is
/// expected, since lookups take whichever FindObjectOfType returns.
/// </summary>
public class InterfaceModel : MonoBehaviour
{
    /// <summary>
    /// Set on enable and cleared on destroy, so the cached reference never outlives the scene
    /// object it points to.
    /// </summary>
    static InterfaceModel p_instance = null;
    public InterfaceView view;
    private RaceManager _raceManager;
    private ShopWindowModel _shopWindowModel;
    static int cbAdDiv = 0;

    /// <summary>
    /// Outcome of the last CalculateResult call; they stay false or zero until it runs, and
    /// ShowResultView, OnButtonLevelsClick and the video bonus all read them.
    /// </summary>
    private bool T_first;
    private bool T_missionWin;
    private bool T_death;
    private int T_firstPlaceCoins;
    private int T_missionCoins;
    private int T_collCoins;
    private int T_enemiesCoins;
    /// <summary>
    /// Coins credited by CalculateResult; the video bonus is a percentage of this figure.
    /// </summary>
    private int T_total;

    public InterfaceModel()
    {
    }

    #region accessing
    /// <summary>
    /// Falls back to a scene search only while nothing is cached, for example when another object
    /// asks before this one's OnEnable has run.
    /// </summary>
    public static InterfaceModel instance
    {
        get
        {
            if (p_instance == null)
                p_instance = FindObjectOfType<InterfaceModel>();
            return p_instance;
        }
    }
    /// <summary>
    /// Cached on first read. SetPositionProgressBar uses the backing field directly, so it depends
    /// on this getter having been read earlier, which Start does while subscribing.
    /// </summary>
    public RaceManager raceManager
    {
        get
        {
            if(_raceManager == null)
                _raceManager = RaceManager.instance;
            return _raceManager;
        }
    }
    #endregion

    /// <summary>
    /// In normal races this does nothing; the HUD there is driven by race manager events instead.
    /// </summary>
    void Update()
    {

        if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            // Hidden every frame during challenges, because position has no meaning there and
            // SetPositionProgressBar also skips challenge mode.
            view.positionLable.transform.parent.gameObject.SetActive(false);

            // Polling stops when the race finishes, so the label keeps its last value on the
            // result screen.
            if (!raceManager.isFinished)
                CHEACK();
        }

    }

    /// <summary>
    /// Writes "progress/target" for the active challenge into the coin label. The daily, weekly or
    /// monthly record is chosen by the StartDailt and StartWeek flags, with monthly as the
    /// fallback. Only the four mission kinds below are handled; with none of their flags set the
    /// label is left as it is.
    /// </summary>
    public void CHEACK()
    {

        int location = 0;

        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1)
            location = 1;
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 2)
            location = 2;
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 3)
            location = 4;
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 4)
            location = 5;
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
            location = 3;


        float coefficient = ChallengesConfig.instance.Coefficient.LocationCoeff*(location-1);


        float coefficientt = 0;

        if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            coefficientt = 0;
        else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            coefficientt = ChallengesConfig.instance.Coefficient.WeeklyCoeff;
        else
            coefficientt = ChallengesConfig.instance.Coefficient.MonthCoeff;




        // Coin challenges add the coins picked up in this race to the stored total, e.g. 30 stored
        // plus 12 now against kilkist 100 shows "42/100".
        if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
        {

            int kilkist = 0;
            // The daily entry is indexed by forDailyStart, so that index must point inside
            // dailyChal whenever StartDailt is set.
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                kilkist = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                kilkist = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            else
                kilkist = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;


            int progress = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                progress = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCoins + raceManager.coins;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                progress = ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCoins + raceManager.coins;
            else
                progress = ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCoins + raceManager.coins;

            view.Coin.text = progress + "/" + kilkist;

        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
        {
            int kilkist = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                kilkist = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                kilkist = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            else
                kilkist = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;


            // The cup count is shown only as stored, with nothing from the current race added, so
            // it does not move during the race.
            int progress = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                progress = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCup;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                progress = ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCup;
            else
                progress = ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCup;

            view.Coin.text = progress + "/" + kilkist;
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
        {

            int kilkist = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                kilkist = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                kilkist = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            else
                kilkist = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;




            // Flip challenges add this race's flipsCount to the stored makeFlip count.
            int progress = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                progress = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].makeFlip + raceManager.flipsCount;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                progress = ProgressBase<ProgressManager>.instance.settings.weekChal.makeFlip + raceManager.flipsCount;
            else
                progress = ProgressBase<ProgressManager>.instance.settings.monthChal.makeFlip + raceManager.flipsCount;

            view.Coin.text = progress + "/" + kilkist;
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
        {

            int kilkist = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                kilkist = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                kilkist = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            else
                kilkist = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;




            // Kill challenges add this race's enemiesKilled to the stored killEnemy count.
            int progress = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
                progress = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].killEnemy + raceManager.enemiesKilled;
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
                progress = ProgressBase<ProgressManager>.instance.settings.weekChal.killEnemy + raceManager.enemiesKilled;
            else
                progress = ProgressBase<ProgressManager>.instance.settings.monthChal.killEnemy + raceManager.enemiesKilled;

            view.Coin.text = progress + "/" + kilkist;
        }
    }

    /// <summary>
    /// Subscribing here, not in Awake, relies on RaceManager.instance already existing once the
    /// scene has started.
    /// </summary>
    void Start()
    {
        raceManager.onShowToDoList += ShowToDoList;
        raceManager.onShowResult += ShowResultView;
        raceManager.OnMissionProgressUpdate += SetMissionProgressBar;
        raceManager.OnPositionProgressUpdate += SetPositionProgressBar;
        raceManager.UpdateCoinLAbelEvent += view.SetCoin;
        raceManager.OnShowBonusMessage += view.SetBonusMessage;

        // CanvasWindows gets the active pack and this level's mission before the to-do list is
        // shown.
        CanvasWindows.instance.Init(ProgressBase<ProgressManager>.instance.levels.active_pack, raceManager.levelData.mission);

        ShowToDoList();

        if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            // Every mission icon is switched off first, so exactly one stays visible afterwards,
            // or none when no challenge flag matches.
            view.MissionProgressIcon.Coins.SetActive(false);
            view.MissionProgressIcon.Flips.SetActive(false);
            view.MissionProgressIcon.Obstacles.SetActive(false);
            view.MissionProgressIcon.Kills.SetActive(false);
            view.MissionProgressIcon.Place.SetActive(false);
            view.MissionProgressIcon.Ram.SetActive(false);
            view.MissionProgressIcon.WinRaces.SetActive(false);
            view.MissionProgressIcon.Time.SetActive(false);
            if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
                view.MissionProgressIcon.Coins.SetActive(true);
            else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
                view.MissionProgressIcon.WinRaces.SetActive(true);
            else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
                view.MissionProgressIcon.Flips.SetActive(true);
            else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
                view.MissionProgressIcon.Kills.SetActive(true);
        }
        else
        {
            // Normal races fill the position and mission labels once at start, so they are correct
            // before the first race event arrives.
            SetPositionProgressBar();
            SetMissionProgressBar();
            view.SetMissionIcon(raceManager.levelData.mission);
        }
        view.CheckControlls();

        // Only timed missions need a clock; the other missions refresh through
        // OnMissionProgressUpdate.
        if (raceManager.levelData.mission == SerializableClasses.LevelData.Mission.Time)
            StartCoroutine(timeCheck());
    }


    /// <summary>
    /// Refreshes the countdown once a second while time remains. WaitForSeconds runs on scaled
    /// time, so the loop slows or stops along with Time.timeScale.
    /// </summary>
    private IEnumerator timeCheck()
    {
        while(raceManager.totalTime - raceManager.timeElapsed > 0)
        {
            SetMissionProgressBar();
            yield return new WaitForSeconds(1);
        } 
            
        // One last refresh after time runs out, so the label shows 00:00 in red rather than the
        // last whole second.
        SetMissionProgressBar();
    }

    /// <summary>
    /// Shows "position/total" and colours it green only for first place; other positions are reset
    /// to white, so the colour follows the car as it gains or loses first.
    /// </summary>
    void SetPositionProgressBar()
    {
        if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            view.positionLable.text = string.Format("{0}/{1}", _raceManager.position, _raceManager.totalCars);

            if (_raceManager.position == 1)
                view.positionLable.color = Color.green;
            else
                view.positionLable.color = Color.white;
        }
    }

    /// <summary>
    /// Builds the mission label for normal races. Counting missions show "count/target" and go
    /// green once the target is met. Place missions compare with &lt;=, so a target of 3 passes at
    /// positions 1 to 3, and they go back to white when the car drops out of range. Time missions
    /// show the remaining clock instead.
    /// </summary>
    void SetMissionProgressBar()
    {
        if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            string attainedTarget = string.Empty;
            bool passed = false;

            switch (raceManager.levelData.mission)
            {
                case SerializableClasses.LevelData.Mission.Coins:
                    attainedTarget = raceManager.coins.ToString() + "/" + ((int)raceManager.levelData.target).ToString();
                    passed = raceManager.coins >= raceManager.levelData.target;
                    break;
                case SerializableClasses.LevelData.Mission.Flips:
                    attainedTarget = raceManager.flipsCount.ToString() + "/" + ((int)raceManager.levelData.target).ToString();
                    passed = raceManager.flipsCount >= raceManager.levelData.target;
                    break;
                case SerializableClasses.LevelData.Mission.Kills:
                // KillBoss shares the kill counter and its target with Kills.
                case SerializableClasses.LevelData.Mission.KillBoss:
                    attainedTarget = raceManager.enemiesKilled.ToString() + "/" + ((int)raceManager.levelData.target).ToString();
                    passed = raceManager.enemiesKilled >= raceManager.levelData.target;
                    break;
                case SerializableClasses.LevelData.Mission.Ram:
                    attainedTarget = raceManager.enemiesRammed.ToString() + "/" + ((int)raceManager.levelData.target).ToString();
                    passed = raceManager.enemiesRammed >= raceManager.levelData.target;
                    break;
                case SerializableClasses.LevelData.Mission.Obstacles:
                    attainedTarget = raceManager.obstaclesCrashed.ToString() + "/" + ((int)raceManager.levelData.target).ToString();
                    passed = raceManager.obstaclesCrashed >= raceManager.levelData.target;
                    break;
                case SerializableClasses.LevelData.Mission.Place:
                    attainedTarget = raceManager.position.ToString() + "/" + ((int)raceManager.levelData.target).ToString();
                    passed = raceManager.position <= raceManager.levelData.target;
                    break;
                case SerializableClasses.LevelData.Mission.Time:
                    // The remaining seconds are truncated to an int, so 12.8 seconds left shows as
                    // 00:12.
                    if (raceManager.totalTime - raceManager.timeElapsed > 0)
                        attainedTarget = FormatedTimeString((int)(raceManager.totalTime - raceManager.timeElapsed));
                    else
                    {
                        attainedTarget = FormatedTimeString(0);
                        // Time missions never set passed, so red is their only colour change and
                        // they are never turned green here.
                        view.MissionProgressLabel.color = Color.red;
                    }
                    break;
            }
            view.SetMissionLabelText(attainedTarget);

            if (passed)
                view.MissionProgressLabel.color = Color.green;
            else if (raceManager.levelData.mission == SerializableClasses.LevelData.Mission.Place)
                view.MissionProgressLabel.color = Color.white;
        }
    }

    /// <summary>
    /// Whole minutes, rounded down: 125 seconds gives 2.
    /// </summary>
    public static int GetMinutes(float seconds)
    {
        return Mathf.FloorToInt(seconds / 60);
    }

    /// <summary>
    /// Remainder after whole minutes, rounded down: 125 seconds gives 5.
    /// </summary>
    public static int GetSeconds(float seconds)
    {
        return Mathf.FloorToInt(seconds % 60);
    }

    public static string FormatedTimeString(int minutes, int seconds)
    {
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    /// <summary>
    /// 125 becomes "02:05". The {0:00} format pads to two digits and still prints wider values, so
    /// 6000 seconds gives "100:00".
    /// </summary>
    public static string FormatedTimeString(int seconds)
    {
        return string.Format("{0:00}:{1:00}", GetMinutes(seconds), GetSeconds(seconds));
    }



    /// <summary>
    /// Leaves the race for the level list, or for the tutorial shop scene when the race tutorial
    /// step is done and the shop step is not.
    /// </summary>
    public void OnButtonLevelsClick()
    {
        ProgressBase<ProgressManager>.instance.game.activeLevelSelected = false;
        // Advances the current level only after a first place or mission win in which the player's
        // car survived; these T_ values come from CalculateResult.
        if (T_first || T_missionWin)
            if (!T_death)
                ProgressBase<ProgressManager>.instance.SetNextLevelAsCurrent();

        Audio.Stop();
        // Cleared here, so the video-bonus flag lasts only until the player next leaves a race
        // through this method.
        ProgressBase<ProgressManager>.instance.game.useBoosterVideo = false;
        if (ProgressBase<ProgressManager>.instance.tutorial.tutorRace == 1 && ProgressBase<ProgressManager>.instance.tutorial.tutorShop == 0)
            GameManager.instance.LoadLevel("ShopNew 2");
        else
            GameManager.instance.LoadLevel("Levels");
    }


    /// <summary>
    /// Loads the shop window scene into the current one, then waits one frame so its objects exist
    /// before FindObjectOfType looks for the ShopWindowView.
    /// </summary>
    IEnumerator InitShopCanvasWindowsAndRun()
    {
        Application.LoadLevelAdditive("ShopCanvasWindow");
        yield return 0;
        GameObject go = FindObjectOfType<ShopWindowView>().gameObject;
        IShopWindowView view = (IShopWindowView)go.GetComponent(typeof(IShopWindowView));
        _shopWindowModel = new ShopWindowModel(view);
        // SaveProgress is handed over as the callback that stores the shop's edited game data back
        // into ProgressManager.
        _shopWindowModel.ShowMainPanel(false, ProgressBase<ProgressManager>.instance.game, SaveProgress);
    }
    /// <summary>
    /// Restarts the level. Pack 5 requires a watched video instead of fuel; every other pack spends
    /// race energy, or opens the shop when there is not enough.
    /// </summary>
    public void OnButtonRestartClick()
    {
        if (ProgressBase<ProgressManager>.instance.levels.active_pack != 5)
        {
            if (!GameEnergyLogic.instance.isEnoughForRace)
            {
                // The shop scene is loaded only the first time; later attempts reuse the model
                // created by the coroutine.
                if (_shopWindowModel == null)
                    StartCoroutine("InitShopCanvasWindowsAndRun");
                else
                    _shopWindowModel.ShowMainPanel(false, ProgressBase<ProgressManager>.instance.game, SaveProgress);
                // No fuel is taken and no restart happens while energy is short; the player has to
                // press restart again after using the shop.
                return;
            }
            GameEnergyLogic.instance.GetFuelForRace();
            // LevelBooster records the abandoned attempt as a loss for this pack and level before
            // the scene reloads.
            LevelBooster.LevelLose(ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level);
            Audio.Stop();
            GameManager.instance.LoadLevel(Application.loadedLevelName);
        }
        else
        {
            // The reload runs only if the callback reports true; a false result leaves the player
            // on the current screen.
            GameManager.instance.ShowDaltavikVideo(false, (watched) =>
            {
                if (watched)
                {
                    LevelBooster.LevelLose(ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level);
                    Audio.Stop();
                    GameManager.instance.LoadLevel(Application.loadedLevelName);
                }
            });
        }
    }

    // Saving game progress over replay
    public void SaveProgress(ProgressManager.Game game)
    {
        // Replaces the whole stored Game object with the one the shop returns, not individual
        // fields.
        ProgressBase<ProgressManager>.instance.game = game;
    }
    /// <summary>
    /// Switches the state to StartCounting before the countdown coroutine starts, so the common
    /// buttons stop acting as the to-do list actions.
    /// </summary>
    public void OnButtonStartClick()
    {
        GameManager.instance.OnStateChange(GameManager.gameState.StartCounting);
        Audio.Play("car_gas");
        view.HideToDoList();
        view.ShowInterfaceBtns();
        StartCoroutine(view.StartCounting());
    }
    /// <summary>
    /// Used both by the pause button and by OnApplicationPause when the app comes back to the
    /// foreground.
    /// </summary>
    public void OnButtonPauseClick()
    {
        GameManager.instance.OnStateChange(GameManager.gameState.Pause);
        view.Pause();
    }
    /// <summary>
    /// Unity calls this with paused false when the app returns; if a started race is still running
    /// (timeScale above zero), the pause menu is opened so play does not resume by itself.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!RaceManager.instance.isStarted)
            return;
        
        if (!paused && Time.timeScale > 0)
            OnButtonPauseClick();
    }
    /// <summary>
    /// Returns to the state saved in previousState rather than a fixed one, then unpauses time,
    /// view and audio.
    /// </summary>
    public void OnButtonResumeClick()
    {
        GameManager.instance.OnStateChange(GameManager.instance.previousState);
        GameManager.instance.TogglePause(false);
        view.Resume();
        Audio.Resume();
    }

    /// <summary>
    /// Left button: exit to the levels from the to-do list or pause screen, restart from the finish
    /// screen; in any other state it does nothing.
    /// </summary>
    public void OnClickButtonCommonLeft()
    {
        switch (GameManager.instance.currentState)
        {
            case GameManager.gameState.ToDoList:
                
                OnButtonLevelsClick();
                break;
            case GameManager.gameState.Pause:
                OnButtonLevelsClick();
                break;
            case GameManager.gameState.Finish:
                ShowAd(OnButtonRestartClick);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Right button: start from the to-do list, resume from pause and exit from the finish screen;
    /// exiting after the video bonus goes through ShowAd first.
    /// </summary>
    public void OnClickButtonCommonRight()
    {
        switch (GameManager.instance.currentState)
        {
            case GameManager.gameState.ToDoList:
                OnButtonStartClick();
                break;
            case GameManager.gameState.Pause:
                OnButtonResumeClick();
                break;
            case GameManager.gameState.Finish:
                if (ProgressBase<ProgressManager>.instance.game.useBoosterVideo)
                {
                    ShowAd(OnButtonLevelsClick);
                }
                else
                {
                    OnButtonLevelsClick();
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Runs the continuation straight away when one is given; with null it does nothing.
    /// </summary>
    void ShowAd(System.Action callNext = null)
    {
        if (callNext != null)
            callNext();
    }
    public void MoreGames()
    {
       
    }
    /// <summary>
    /// Fills the pre-race list with the flags the level had before this race, plus the mission name
    /// and target truncated to an int.
    /// </summary>
    public void ShowToDoList()
    {
        GameManager.instance.OnStateChange(GameManager.gameState.ToDoList);
        view.InitToDoList(ProgressBase<ProgressManager>.instance.levels.Pack().Level().isFirstPlace, ProgressBase<ProgressManager>.instance.levels.Pack().Level().isMissionWin, raceManager.levelData.mission.ToString(), (int)raceManager.levelData.target);
    }
    /// <summary>
    /// Turns the finished race into rewards and saved progress. First place and the mission each
    /// count only if the player's car is still in carTransforms. A flag won on an earlier run still
    /// counts but pays nothing again. Successes outside challenge mode save the level and unlock
    /// the next one; losses update loss counters. Currency is then credited and the T_ fields are
    /// filled for the result screen.
    /// </summary>
    public void CalculateResult()
    {
        // Read before anything below changes the level, so the rating prompt check at the end sees
        // the flags as they were before this race.
        var missionWonBefore = ProgressBase<ProgressManager>.instance.levels.Pack().Level().isMissionWin;
        var firstWonBefore = ProgressBase<ProgressManager>.instance.levels.Pack().Level().isFirstPlace;
        // Finishing the tutorial race (pack 1, level 1, from the comic) ends the race tutorial.
        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1 && ProgressBase<ProgressManager>.instance.levels.active_level == 1)
            ProgressBase<ProgressManager>.instance.tutorial.p_tutorRace = 1;

        bool first = raceManager.position == 1 && raceManager.carTransforms.Contains(raceManager.car);
        bool mission = false;
        // First-place reward is pack*60 + level*pack*9; for pack 2, level 3 that is 120 + 54 =
        // 174.
        int firstCoins = first ? (ProgressBase<ProgressManager>.instance.levels.active_pack * 60 + ProgressBase<ProgressManager>.instance.levels.active_level * ProgressBase<ProgressManager>.instance.levels.active_pack * 9) : 0;
        int missionCoins = raceManager.levelData.reward;
        // Kill coins are 6*pack per kill, or 9 per kill in pack 5, times 20 on level 9 and times 3
        // above level 9. Pack 2, level 9, 4 kills: 6*2*4*20 = 960. Pack 5, level 10, 2 kills:
        // 9*2*3 = 54.
        int enemiesCoins = ProgressBase<ProgressManager>.instance.levels.active_pack != 5 ? 6 * ProgressBase<ProgressManager>.instance.levels.active_pack * raceManager.enemiesKilled * (ProgressBase<ProgressManager>.instance.levels.active_level == 9 ? 20 : 1) * (ProgressBase<ProgressManager>.instance.levels.active_level > 9 ? 3 : 1) : 9 * raceManager.enemiesKilled * (ProgressBase<ProgressManager>.instance.levels.active_level == 9 ? 20 : 1) * (ProgressBase<ProgressManager>.instance.levels.active_level > 9 ? 3 : 1);

        #region define complete mission
        switch (raceManager.levelData.mission)
        {
            case SerializableClasses.LevelData.Mission.Coins:
                mission = raceManager.coins >= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.Flips:
                mission = raceManager.flipsCount >= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.KillBoss:
                mission = raceManager.enemiesKilled >= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.Kills:
                mission = raceManager.enemiesKilled >= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.Ram:
                mission = raceManager.enemiesRammed >= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.Obstacles:
                mission = raceManager.obstaclesCrashed >= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.Place:
                mission = raceManager.position <= raceManager.levelData.target;
                break;
            case SerializableClasses.LevelData.Mission.Time:
                mission = raceManager.timeElapsed <= raceManager.totalTime;
                break;
        }
        #endregion
        // A car no longer in carTransforms fails the mission whatever its counters say, just as it
        // cannot take first place.
        if (!raceManager.carTransforms.Contains(raceManager.car))
            mission = false;
        if (!mission) 
            missionCoins = 0;

        // Flags read from the saved level data, so replaying a level already won keeps the success
        // but pays zero for that part.
        bool first_was = ProgressBase<ProgressManager>.instance.levels.Pack(ProgressBase<ProgressManager>.instance.levels.active_pack).Level(ProgressBase<ProgressManager>.instance.levels.active_level).isFirstPlace;
        bool miss_was = ProgressBase<ProgressManager>.instance.levels.Pack(ProgressBase<ProgressManager>.instance.levels.active_pack).Level(ProgressBase<ProgressManager>.instance.levels.active_level).isMissionWin;

        if (first_was)
        {
            firstCoins = 0;
            first = true;
        }
        if (miss_was)
        {
            missionCoins = 0;
            mission = true;
        }

        if (first || mission)
        {
            if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                raceManager.carController.GhostModule.SaveRecord(3.00f);
                ProgressBase<ProgressManager>.instance.levels.Pack().Level().isComplete = true;
                // A flag that is already true stays true, so a later worse run never clears a past
                // first place or mission win.
                ProgressBase<ProgressManager>.instance.levels.Pack(ProgressBase<ProgressManager>.instance.levels.active_pack).Level(ProgressBase<ProgressManager>.instance.levels.active_level).isFirstPlace = !ProgressBase<ProgressManager>.instance.levels.Pack(ProgressBase<ProgressManager>.instance.levels.active_pack).Level(ProgressBase<ProgressManager>.instance.levels.active_level).isFirstPlace ? first : true;
                ProgressBase<ProgressManager>.instance.levels.Pack(ProgressBase<ProgressManager>.instance.levels.active_pack).Level(ProgressBase<ProgressManager>.instance.levels.active_level).isMissionWin = !ProgressBase<ProgressManager>.instance.levels.Pack(ProgressBase<ProgressManager>.instance.levels.active_pack).Level(ProgressBase<ProgressManager>.instance.levels.active_level).isMissionWin ? mission : true;
                ProgressBase<ProgressManager>.instance.OpenNextLevel();
                ProgressBase<ProgressManager>.instance.Save(ProgressManager.SaveType.Levels);

                AnalyticsManager.LogEvent("results_level", "win", string.Format("{0}_{1}", ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level));

                // The tournament is recorded once every pack 5 level from 1 to 9 has both flags;
                // the loop stops at the first level missing either.
                if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
                {
                    bool tournamentWin = true;
                    for (int i = 1; i <= 9; i++)
                    {
                        if (!ProgressBase<ProgressManager>.instance.levels.Pack(5).Level(i).isFirstPlace || !ProgressBase<ProgressManager>.instance.levels.Pack(5).Level(i).isMissionWin)
                        {
                            tournamentWin = false;
                            break;
                        }
                    }
                    if (tournamentWin && !PlayerPrefs.HasKey("TournamentWon"))
                    {
                        PlayerPrefs.SetInt("TournamentWon", 1);
                    }
                }
                StartCoroutine(TrackEvent(true));
                var pack_level = ProgressBase<ProgressManager>.instance.levels.active_pack;
                var level_level = ProgressBase<ProgressManager>.instance.levels.active_level;
                // Finishing level 9 of a pack marks that pack's world as complete in PlayerPrefs,
                // written only once.
                if (level_level == 9 && PlayerPrefs.GetInt("CompleteWorld" + pack_level.ToString(), 0) == 0)
                {
                    PlayerPrefs.SetInt("CompleteWorld" + pack_level.ToString(), 1);
                }
            }
        }
        else
        {
            // A level 9 loss sets loseBoss even in challenge mode; other losses raise losePodryad
            // only outside challenges.
            if (ProgressBase<ProgressManager>.instance.levels.active_level == 9)
                ProgressBase<ProgressManager>.instance.game.loseBoss = true;
            else if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
                ProgressBase<ProgressManager>.instance.game.losePodryad++;

            AnalyticsManager.LogEvent("results_level", "lose", string.Format("{0}_{1}", ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level));
            StartCoroutine(TrackEvent(false));
        }

        // Normal races pay first place, mission, kill and pickup coins together.
        if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            T_total = firstCoins + missionCoins + enemiesCoins + raceManager.coins;
        else
        {
            firstCoins = 0;
            missionCoins = 0;
            // Challenges pay only pickups and a third of the kill coins, with integer division, so
            // 160 becomes 53.
            enemiesCoins = enemiesCoins / 3;
            T_total = enemiesCoins + raceManager.coins;
        }

        ProgressBase<ProgressManager>.instance.game.currency += T_total;
        // Outside challenges, lifetime coinsEarned counts only the coins picked up on the track,
        // not the reward parts of T_total.
        if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            ProgressBase<ProgressManager>.instance.game.statistics.coinsEarned += raceManager.coins;

        // The achievement and leaderboard are sent the lifetime total after every result, win or
        // lose.
        GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.MAGNAT, ProgressBase<ProgressManager>.instance.game.statistics.coinsEarned);
        GameCenterWrapper.LeaderboardHighscoreSubmit(ProgressBase<ProgressManager>.instance.game.statistics.coinsEarned);

        CheckDeathmatches();
        // Results:
        T_first = first;
        // Stored after the earlier-win overrides, so they are true for any level won before, even
        // if this run lost.
        T_missionWin = mission;
        T_firstPlaceCoins = firstCoins;
        T_missionCoins = missionCoins;
        T_collCoins = raceManager.coins;
        T_enemiesCoins = enemiesCoins;
        // T_death blocks the level advance in OnButtonLevelsClick even when earlier flags make
        // T_first or T_missionWin true.
        T_death = !raceManager.carTransforms.Contains(raceManager.car);

        // The rating prompt flag is set only when level 5 of the active pack was never won before
        // and this run succeeded.
        if (!firstWonBefore && !missionWonBefore)
        {
            if (ProgressBase<ProgressManager>.instance.levels.active_level == 5)
            {
                if (first || mission)
                {
                    RateUs.previousSuccessLevelAndFirstWin = true;
                }
            }
        }
    }
    IEnumerator TrackEvent(bool win)
    {
        // Counts down on unscaled delta time, so the two seconds pass even while Time.timeScale is
        // zero.
        float dt = 2;
        while (dt > 0)
        {
            dt -= Time.unscaledDeltaTime;
            yield return 0;
        }

        if (win)
        {
            
        }
    }
    /// <summary>
    /// Counts levels 10 to 12 in packs 1 to 5 that have both first place and mission win, at most
    /// 15, and reports that count to two achievements.
    /// </summary>
    void CheckDeathmatches()
    {
        int total = 0;
        for (int i = 1; i <= 5; i++)
        {
            for (int j = 10; j <= 12; j++)
            {
                if (ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isFirstPlace && ProgressBase<ProgressManager>.instance.levels.Pack(i).Level(j).isMissionWin)
                {
                    total++;
                }
            }
        }
        GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.BERSERKER, total);
        GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.SURVIVOR, total);
    }
    /// <summary>
    /// Displays whatever CalculateResult last stored; before it has run this shows false flags and
    /// zero coins.
    /// </summary>
    public void ShowResultView()
    {
        view.ShowResultView(T_first, T_missionWin, T_firstPlaceCoins, T_missionCoins, T_collCoins, T_enemiesCoins, T_death);
    }
    public void PostFb()
    {
        int total = T_firstPlaceCoins + T_missionCoins + T_collCoins + T_enemiesCoins;
        string reqTxt = string.Format("I have reached {0} coins in Mad Truck Challange! Get the app now and try to beat my score!\nhttps://itunes.apple.com/app/idYOUR_APP_ID", total);
    }
    public void PostTw()
    {
        int total = T_firstPlaceCoins + T_missionCoins + T_collCoins + T_enemiesCoins;
        string reqTxt = string.Format("I have reached {0} coins in Mad Truck Challange! Get the app now and try to beat my score!\nhttps://itunes.apple.com/app/idYOUR_APP_ID", total);
    }

    void OnDestroy() { p_instance = null; }
    void OnEnable() { p_instance = this; }

    #region Video ads
    public enum VideoAdType
    {
        Default = 0,
        Booster = 1,
        Percents = 2
    };
    /// <summary>
    /// Tells the shared video-close handler which reward to grant; it stays Default when no reward
    /// is pending.
    /// </summary>
    public VideoAdType pVideoAd = VideoAdType.Default;

    /// <summary>
    /// Sets the reward type before the video is requested, because the close callback decides what
    /// to grant from pVideoAd.
    /// </summary>
    public void ShowVideoForCoins()
    {
        pVideoAd = VideoAdType.Percents;
        GameManager.instance.ShowDaltavikVideo(false, Daltavik_OnFyberClosed);
    }

    /// <summary>
    /// Fallback when no video can be shown: plays an AdsWrapper interstitial if one is cached, then
    /// grants the pending reward as if a video was watched.
    /// </summary>
    void DaltavikVideoIsNotAvailable(bool a = true)
    {
        // The interstitial placement is chosen from whether the last result won the mission.
        string name = T_missionWin ? "Level Win" : "Level Lose";
        if(AdsWrapper.ChartboostHasCachedInterstitial(name))
        {
			AdsWrapper.ChartboostShowInterstitial(name, ()=>
			{
				GameManager.PauseAudio();
			},
			()=>
			{
				GameManager.ResumeAudio();
				Daltavik_OnFyberClosed(true);
			});
        }
        else
        {
            // Clearing the pending type means a late close callback grants nothing.
            instance.pVideoAd = VideoAdType.Default;
            NoVideoAvailable.Show();
        }
    }
    
    void Daltavik_OnFyberDissmissed()
    {
    }
    
    /// <summary>
    /// Grants the pending reward when the flag is true. The Percents reward resets pVideoAd before
    /// paying, so if both this and the reward callback fire, only the first one pays. The Booster
    /// branch does not reset it.
    /// </summary>
    void Daltavik_OnFyberClosed(bool watched = true)
    {
        if(watched)
        {
            if(pVideoAd == VideoAdType.Booster)
            {
                CanvasWindows.instance.AddBoosterInSeconds(true);
            }
            else if (pVideoAd == VideoAdType.Percents)
            {
                pVideoAd = VideoAdType.Default;
                // Bonus is a percentage of T_total, truncated: 250 coins at 20 percent gives 50.
                int bonus = (int)((float)T_total * PriceConfig.instance.timers.resultBonusPercents / 100);
                ProgressBase<ProgressManager>.instance.game.currency += bonus;
                ProgressBase<ProgressManager>.instance.game.statistics.coinsEarned += bonus;
                // Marks the bonus as taken, so the finish screen's right button goes through
                // ShowAd; the flag is cleared again when the player leaves for the levels.
                ProgressBase<ProgressManager>.instance.game.useBoosterVideo = true;
                view.AddCoinsForVideo(bonus);
            }
        }
    }
    
    /// <summary>
    /// Undoes the audio pause that the ad-opened handler applies.
    /// </summary>
    void Daltavik_OnAdClosed()
    {
        Audio.Resume();
        Audio.ResumeBackgroundMusic();
    }
    
    void Daltavik_OnAdOpened()
    {
        Audio.Pause();
        Audio.PauseBackgroundMusic();
    }

    /// <summary>
    /// Ignores the reported currency and amount and uses the same grant path as a closed video,
    /// which always passes true.
    /// </summary>
    void Daltavik_OnVideoReward(string currencyName, string currencyId, int reward)
    {
        Daltavik_OnFyberClosed();
    }
    #endregion

    void OnDisable()
    {
    }
}
