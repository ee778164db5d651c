/*
 * Runs one race scene. Awake freezes time. Start loads the active level's data and spawns the HUD,
 * the player, an optional ghost, the AI enemies, the camera, the object activator and the
 * parallax, then unfreezes time and waits for the race state before StartRace releases the brake.
 * During the race, pickups, kills, flips and time bonuses arrive through AddBoost and the On...
 * methods, which update the counters and raise events for the interface. The race ends through
 * OnFinish, or through OnDie when TakeRevive is set; both add the counters to the active challenge
 * and run showPausedResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lorvizo.DebugModule;
using System;

/// <summary>
/// Base gameplay logic (setup and control level elements)
/// inherits from RaceManagerBase
/// </summary>
public class RaceManager : RaceManagerBase
{
	#region MEMBERS
	/// <summary>
	/// Controller of the player car built by SpawnPlayer in Start; show, StartRace, fixWheels and
	/// AddBoost use it without a null check, so they assume Start has run.
	/// </summary>
	[HideInInspector]
	public Car2DController carController;

	/// <summary>
	/// Stays null unless the ghost setting is on and SpawnGhost finds a saved run; StartRace checks
	/// it before playing the ghost.
	/// </summary>
	[HideInInspector]
	private Car2DController ghostController;
	/// <summary>
	/// Transform of the object tagged Start, found in Start and used as the spawn point for the
	/// player and for the start collider.
	/// </summary>
	[HideInInspector]
	public Transform start;
	/// <summary>
	/// singletone instance reference
	/// </summary>
	private static RaceManager _instance;
	/// <summary>
	/// is the race finished?
	/// </summary>
	public bool isFinished = false;

	/// <summary>
	/// global event handeling ShowResult
	/// </summary>
	public event ShowResult onShowResult;
	/// <summary>
	/// global event handeling ShowToDoList
	/// </summary>
	public event ShowToDoList onShowToDoList;
	/// <summary>
	/// global event handeling UpdateMissionProgress
	/// </summary>
	public event UpdateMissionProgress OnMissionProgressUpdate;
	/// <summary>
	/// global event handeling UpdatePositionProgress
	/// </summary>
	public event UpdatePositionProgress OnPositionProgressUpdate;
	/// <summary>
	/// global event handeling UpdateCoinLabel
	/// </summary>
	public event UpdateCoinLabel UpdateCoinLAbelEvent;
	/// <summary>
	/// global event handeling ShowBonusMessage
	/// </summary>
	public event ShowBonusMessage OnShowBonusMessage;
	/// <summary>
	/// global event handeling ShowTutorial
	/// </summary>
	public event ShowTutorialD onShowTutorial;
	/// <summary>
	/// amount of collected coins in current race
	/// </summary>
	private int _coins = 0;
	/// <summary>
	/// amount of killed enemies
	/// </summary>
	private int _enemiesKilled = 0;
	/// <summary>
	/// amount of rammed enemies
	/// </summary>
	private int _enemiesRammed = 0;
	/// <summary>
	/// amount of crashed obstacles
	/// </summary>
	private int _obstaclesCrashed = 0;
	/// <summary>
	/// current available time
	/// </summary>
	private float _totalTime = 0;
	/// <summary>
	/// amount of complete flips
	/// </summary>
	private int _flipsCount = 0;
	/// <summary>
	/// level data
	/// </summary>
	private SerializableClasses.LevelData _levelData = null;

	public int coins
	{
		get { return _coins; }
		set { _coins = value; }
	}

	public int enemiesKilled
	{
		get { return _enemiesKilled; }
		set { _enemiesKilled = value; }
	}

	public int enemiesRammed
	{
		get { return _enemiesRammed; }
		set { _enemiesRammed = value; }
	}

	public int obstaclesCrashed
	{
		get { return _obstaclesCrashed; }
		set { _obstaclesCrashed = value; }
	}

	/// <summary>
	/// For Time missions, Start seeds this with levelData.target, and OnTimeAdd adds bonus seconds
	/// to it.
	/// </summary>
	public float totalTime
	{
		get { return _totalTime; }
		set { _totalTime = value; }
	}

	public int flipsCount
	{
		get { return _flipsCount; }
		set { _flipsCount = value; }
	}

	public SerializableClasses.LevelData levelData
	{
		get { return _levelData; }
		set { _levelData = value; }
	}

	/// <summary>
	/// singletone instance
	/// </summary>
	public static RaceManager instance
	{
		get
		{
			// Found with FindObjectOfType on first access and cached; OnDestroy clears the cache
			// so the manager of a reloaded scene is found again. Returns null while no RaceManager
			// exists.
			if (_instance == null)
				_instance = FindObjectOfType(typeof(RaceManager)) as RaceManager;

			return _instance;
		}
	}
		
	/// <summary>
	/// Transform of the ghost car, set by SpawnGhost and kept inactive until StartRace turns it on.
	/// </summary>
	public Transform ghost; //!!
	/// <summary>
	/// Chooses OnDie's branch: true ends the race and shows results, false hides the car and opens
	/// the revive window.
	/// </summary>
	public bool TakeRevive;
	#endregion

	private void OnDestroy()
	{
		// Clears the cached singleton so the instance getter does not return a destroyed manager
		// after a scene change.
		_instance = null;
	}
	
	void Awake()
	{
		// Time stays frozen from Awake until Start has spawned everything, so no physics step runs
		// on a half-built scene; Start sets it back to 1.
		Time.timeScale = 0;
		if (DebugFacade.isDebug) 
		{
			CreateDebugEventSystem();
		}
	}

	/// <summary>
	/// Creates game object with event handlers for debugging
	/// </summary>
	private void CreateDebugEventSystem()
	{
		// Builds a standalone event system with both standalone and touch input modules so UI
		// input works in debug mode.
		GameObject debugEventSystem = new GameObject("EventSystem");
		debugEventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
		debugEventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
		debugEventSystem.AddComponent<UnityEngine.EventSystems.TouchInputModule>();
	}

	private void Start()
	{
		// Pack and level numbers are 1-based: pack 2, level 3 reads packs[1].levels[2] from the
		// LevelData config.
		byte active_pack = ProgressBase<ProgressManager>.instance.levels.active_pack;
		byte active_level = ProgressBase<ProgressManager>.instance.levels.active_level;

		_levelData = Config.Load<SerializableClasses.GameData>("LevelData").packs[active_pack - 1].levels[active_level - 1];

		// Each clip used later in the race is started once here with 0 as the second argument;
		// AddBoost later plays the bonus clips with 0.4f.
		Audio.PlayAsync("bns_money", 0);
		Audio.PlayAsync("bns_health", 0);
		Audio.PlayAsync("bns_nitro", 0);
		Audio.PlayAsync("bns_ammo", 0);
		Audio.PlayAsync("crash_car1", 0);
		Audio.PlayAsync("col_carscar1", 0);
		Audio.PlayAsync("col_metal", 0);
		Audio.PlayAsync("col_stone", 0);
		Audio.PlayAsync("col_wood", 0);
		Audio.PlayAsync("crash_barrel", 0);
		Audio.PlayAsync("crash_bones", 0);
		Audio.PlayAsync("crash_box", 0);
		Audio.PlayAsync("crash_box2", 0);
		Audio.PlayAsync("crash_brick", 0);
		Audio.PlayAsync("crash_car2", 0);
		Audio.PlayAsync("crash_car3", 0);
		Audio.PlayAsync("crash_coffin", 0);
		Audio.PlayAsync("crash_glass", 0);
		Audio.PlayAsync("crash_ice", 0);
		Audio.PlayAsync("crash_ice2", 0);
		Audio.PlayAsync("crash_stone", 0);
		Audio.PlayAsync("crash_wood", 0);
		Audio.PlayAsync("game_egg", 0);
		Audio.PlayAsync("car_damage", 0);
		Audio.PlayAsync("game_gate", 0);
		Audio.PlayAsync("exp_volcano", 0);
		Audio.PlayAsync("game_start2", 0);
		Audio.PlayAsync("music_gameplay", 0);
		Audio.PlayAsync("music_interface", 0);

		if (levelData.mission == SerializableClasses.LevelData.Mission.Time)
		{
			totalTime = levelData.target;
		}

		//preload lables
		Pool.Init();

		//disable shadows
		ShadowPool.DisableHighObjects(10f);
		ShadowPool.DisableSizeLess(0.05f);
		ShadowPool.StartShadows();

        // SpawnGUI must run before SpawnPlayer and SpawnEnemies, because it sets RTHUD and CamHud,
        // which their position labels copy.
        SpawnGUI();
		start = GameObject.FindGameObjectWithTag("Start").transform;
		carController = SpawnPlayer(start);
		carController.Init ();
		// OnDie is subscribed to the player's death event, and the brake is then held on until
		// StartRace releases it after the countdown state.
		carController.HealthModule.OnDieEvent += OnDie;

		carController.EngineModule.Break(true);
		if (ProgressBase<ProgressManager>.instance.settings.isGhost) {
			ghostController = SpawnGhost ();
		}

		// Stays an empty list when the level has no enemies, so Init still receives a valid, empty
		// array.
		List<Transform> enemiesTransform = new List<Transform>();
		if (levelData.enemies.Length>0) {
			enemiesTransform = SpawnEnemies();
		}

		Transform finish = GameObject.FindGameObjectWithTag("Finish").transform;

		Init(carController.transform, finish, enemiesTransform.ToArray());

		SpawnCamera();
		InitObjectsActivator();
		SpawnParallax(active_pack);

		// carTransforms comes from the base class; the finish transform is skipped so that only
		// cars are added to the shadow pool.
		foreach (var car in carTransforms)
			if (car != finish)
				ShadowPool.Add(car, 1);
		Camera.main.gameObject.AddComponent<AIMove>();
		// Time resumes only here. waitForStart polls with WaitForFixedUpdate, which does not
		// advance while timeScale is 0, so this line must come before the coroutine starts.
		Time.timeScale = 1;
		StartCoroutine(waitForStart());
		position = totalCars;
		// In the tutorial, both the turbo and the weapon barrels are emptied before Turbo and Fire
		// are called on the player car.
		if (TutorialInterface.isTutorial) {
			carController.TurboModule.barrel.Value = 0;
			carController.Turbo(true);
			carController.TurboModule.Increase (0);
			carController.WeaponModule.barrel.Value = 0;
			carController.Fire ();
			carController.WeaponModule.Increase (0, false);
		}
		SpawnStartCollider (start.transform);
	}

	private void SpawnStartCollider(Transform start)
	{
		GameObject colliderObject = new GameObject("_startCollider");
		// The collider sits 20 units left of the start point and is 5 wide and 50 tall with no
		// offset. For a start at (0, 0), it spans x from -22.5 to -17.5 and y from -25 to 25.
		colliderObject.transform.position = start.position + Vector3.left * 20;
		BoxCollider2D collider = colliderObject.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(5, 50);
		collider.offset = Vector2.zero;
	}
	/// <summary>
	/// Spawns car bots
	/// </summary>
	public List<Transform> SpawnEnemies()
	{
		List<Transform> enemiesTransform = new List<Transform>();
		// Each comma-separated entry is read by character: character 0 picks the prefab and
		// character 2 is a one-digit speed. For example, entry "2_3" in pack 1 loads
		// "Car_Enemy_1_2" with speed 2.
		string[] cars = levelData.enemies.Split(',');
		GameObject start = GameObject.FindGameObjectWithTag("Start");
		int currentPack = ProgressBase<ProgressManager>.instance.levels.active_pack;
		for (int i = 0; i < cars.Length; i++)
		{
			string prefabName = "Car_Enemy_" + string.Format ("{0}_{1}", currentPack, cars [i] [0]);

			GameObject carReference = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(prefabName));

			GameObject label = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("NumberCarPosition"));
			label.transform.SetParent(InterfaceModel.instance.view.FORNUMBER.transform); //FORNUMBER

			NumberCarPosition numberPosition = label.GetComponent<NumberCarPosition>();
			// The digit is lowered by one, so "1" gives difficulty 0. The same value is passed for
			// all three Difficuld arguments.
			int speed = int.Parse(cars[i][2].ToString()) - 1;
			carReference.GetComponent<Car2DAIController>().Init();
			carReference.GetComponent<Car2DAIController>().Difficuld(speed,speed,speed);
			carReference.GetComponent<Car2DAIController>().HealthLabel();
			// Each enemy gets its own render depth step: the first gets 10, the second 20 and the
			// third 30.
			carReference.GetComponent<Car2DAIController>().SkinerModule.Render.SetLayerDepth(carReference.transform, (i + 1) * 10);
			// Enemies are placed 100 units above the start, with x offset 10, or 25 when isTurnire
			// is set, plus i times enemies_delta. With a delta of 15, the third enemy (i = 2) gets
			// an x offset of 40.
			carReference.transform.position = start.transform.position + new Vector3((ProgressBase<ProgressManager>.instance.levels.isTurnire ? 25 : 10) + i * levelData.enemies_delta, 100);
			carReference.transform.rotation = Quaternion.identity;
			carReference.SetActive(true);

			numberPosition._canvas = RTHUD;
			numberPosition._camera = CamHud;
			numberPosition.target = carReference.transform;

			enemiesTransform.Add(carReference.transform);
		}

		return enemiesTransform;
	}

	/// <summary>
	/// Coroutine waiting for race start
	/// </summary>
	private IEnumerator waitForStart()
	{
		// Polls once per physics step until the game manager enters the Race state, and only then
		// calls StartRace.
		while (GameManager.instance.currentState != GameManager.gameState.Race)
			yield return new WaitForFixedUpdate();

		StartRace();
	}

	/// <summary>
	/// On player died
	/// </summary>
	public void OnDie()
	{
		// OnDie is hooked to the player's death event in Start.
		if (TakeRevive)
		{

			// The player's transform is removed from the race list before the results are shown.
			carTransforms.Remove(car);

			//DailyTask
			if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
			{
				if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
				{
					if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
					{
						ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCoins += coins;
					}
					else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
					{
						ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].makeFlip += flipsCount;
					}
					else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
					{
						ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].killEnemy += enemiesKilled;
					}
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
				{
					if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
					{
						ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCoins += coins;
					}
					else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
					{
						ProgressBase<ProgressManager>.instance.settings.weekChal.makeFlip += flipsCount;
					}
					else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
					{
						ProgressBase<ProgressManager>.instance.settings.weekChal.killEnemy += enemiesKilled;
					}
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMonth)
				{
					if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
					{
						ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCoins += coins;
					}
					else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
					{
						ProgressBase<ProgressManager>.instance.settings.monthChal.makeFlip += flipsCount;
					}
					else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
					{
						ProgressBase<ProgressManager>.instance.settings.monthChal.killEnemy += enemiesKilled;
					}
				}
			}

			StartCoroutine(showPausedResult());
		}
		else
		{
			// Without TakeRevive, the car is only hidden and not removed from the race list; show
			// reactivates it and refills its modules.
			car.gameObject.SetActive(false);
			InterfaceModel.instance.view.ReviveForUi.StartWindow();
		}
	}

	public IEnumerator show()
	{
        // Waits one frame, then places the car 10 units right of and 10 units above where it was
        // hidden, upright and active again.
        yield return 0;
		carController.transform.position = new Vector3(carController.transform.position.x+10, carController.transform.position.y+10, carController.transform.position.z);
		carController.transform.rotation = Quaternion.identity;
		carController.transform.gameObject.SetActive(true);
		carController.HealthModule.MaxValue = carController.maxHp;
		carController.HealthModule.Value = carController.maxHp;
		// Health max and value are assigned both before and after HealthModule.Init, so they equal
		// maxHp once Init has run.
		carController.HealthModule.Init(carController.SkinerModule.BodySkin.CheckBodyDetail, carController.BodyObjects(), 3);
		carController.HealthModule.MaxValue = carController.maxHp;
		carController.HealthModule.Value = carController.maxHp;
		// The revived car also gets 50 turbo and 1 weapon unit, added through Increase on each
		// module.
		carController.TurboModule.Increase(50);

		// A new element entry is appended, but the values are written to index 0, which is the new
		// entry only when the list was empty.
		carController.HealthModule.ElementHealth.Add(new Car2DHealthModuleBase.ElementInfo());

		carController.HealthModule.ElementHealth[0].Value = carController.maxHp;
		carController.HealthModule.ElementHealth[0].MaxValue = carController.maxHp;

		carController.WeaponModule.Increase(1, false);
		AnalyticsManager.LogEvent("video", "ads_watched", "revive", -1);
	}

	public IEnumerator showPausedResult()
	{
		// Switches the game to Finish and calculates results at once; results appear 2 seconds
		// later and time freezes 1 second after that.
		GameManager.instance.OnStateChange(GameManager.gameState.Finish);
		InterfaceModel.instance.CalculateResult();
		if (FBManager.isLogged) FBManager.SubmitScore(FBManager.GetLastAvailableScore());
		// WaitForSeconds counts scaled time, so these 3 seconds pass only while timeScale is above
		// zero.
		yield return new WaitForSeconds(2);
		onShowResult();
		yield return new WaitForSeconds(1);
		Time.timeScale = 0;
	}

	/// <summary>
	/// Creates UI canvas
	/// </summary>
	public void SpawnGUI()
	{
		// The HUD canvas is placed at x -2000, away from the race scene, and its RectTransform and
		// child camera are kept for the car position labels.
		GameObject HUD = Instantiate<GameObject>(Resources.Load<GameObject>("CanvasHUD"), new Vector3(-2000, 0, 0), Quaternion.identity);
        HUD.SetActive(true);

        RTHUD = HUD.GetComponent<RectTransform>();
        CamHud = HUD.GetComponentInChildren<Camera>();
        

		// A pool of 20 labels is parented under the HUD, with its local scale and position reset
		// so it aligns with the canvas.
		var labelContainer = LabelPool.Init(20);
		labelContainer.transform.parent = HUD.transform;
		labelContainer.transform.localScale = Vector3.one;
		labelContainer.transform.localPosition = Vector3.zero;
    }


	public void SpawnCamera()
	{
		CarFollow cF = null;
		// Reuses a CarFollow already on the main camera, or adds one, then points it at the player
		// car with a speed zoom of 11.
		if (Camera.main.gameObject.GetComponent<CarFollow>() != null)
		{
			cF = Camera.main.gameObject.GetComponent<CarFollow>();
		}
		else
		{
			cF = Camera.main.gameObject.AddComponent<CarFollow>();
		}
		cF.car = car;
		cF.StartFollow();
		cF.zoom.ZoomOnSpeed = 11f;
	}

	/// <summary>
	/// Creates 2d background layers
	/// </summary>
	public void SpawnParallax(int location = 1)
	{
		ParallaxSystem.Create(Camera.main.transform, location);
	}
    private RectTransform RTHUD;
    private Camera CamHud;

	/// <summary>
	/// Creates main player car
	/// </summary>
	public Car2DController SpawnPlayer(Transform spawnPoint)
	{
		// The prefab name follows the active car index; for example, car 2 loads "Car_Player_2".
		// It spawns 3 units above the given point.
		GameObject carPrefab = Resources.Load<GameObject>("Car_Player_" + ProgressBase<ProgressManager>.instance.game.activeCar);
		GameObject car = GameObject.Instantiate(carPrefab);
		car.transform.position = spawnPoint.position + new Vector3(0, 3, 0);
		// Flips detected by the added CarObserver are forwarded to the car controller's OnFlip.
		car.AddComponent<CarObserver>().OnFlipevent += car.GetComponent<Car2DController>().OnFlip;
		car.SetActive(true);

		GameObject label = Instantiate<GameObject>(Resources.Load<GameObject>("NumberCarPosition"));
		label.transform.SetParent(InterfaceModel.instance.view.FORNUMBER.transform); //FORNUMBER
		// Like the enemy labels, this label draws through the HUD canvas and camera set by
		// SpawnGUI and follows the player car.
		NumberCarPosition numberPosition = label.GetComponent<NumberCarPosition>();
		numberPosition._canvas = RTHUD;
		numberPosition._camera = CamHud;
		numberPosition.target = car.transform;
		return car.GetComponent<Car2DController>();
	}

	/// <summary>
	/// Creates main ghost car
	/// </summary>
	public Car2DController SpawnGhost()
	{
		GameObject spawnPoint = GameObject.FindGameObjectWithTag("Start");

		bool isFinded = false;
		Car2DController carGhostController = null;
		// Checks car indices 0 to 3 for a saved-run key "pack_level_index", and only the first
		// match is used. For pack 2, level 5 with keys for cars 1 and 3, it loads "Car_Player_1"
		// with id "2_5_1".
		for (int i = 0; i < 4; i++)
		{
			if(PlayerPrefs.HasKey(ProgressBase<ProgressManager>.instance.levels.active_pack + "_" + ProgressBase<ProgressManager>.instance.levels.active_level + "_" + i) && !isFinded)
			{
				GameObject carPrefab = Resources.Load<GameObject>("Car_Player_" + i);
				GameObject ghostCar = Instantiate(carPrefab);
				ghostCar.name = "Ghost";
				carGhostController = ghostCar.GetComponent<Car2DController>();
				carGhostController.GhostModule.Enabled = true;
				carGhostController.Init();
				carGhostController.GhostModule.id = ProgressBase<ProgressManager>.instance.levels.active_pack + "_" + ProgressBase<ProgressManager>.instance.levels.active_level + "_" + i;
				carGhostController.SkinerModule.Render.GhostAlpha(ghostCar.transform);
				ghost = carGhostController.gameObject.transform;   
				// The ghost starts hidden, 3 units above the start like the player, and appears
				// only when StartRace begins playback.
				ghost.gameObject.SetActive(false);
				ghost.position = spawnPoint.transform.position + new Vector3(0, 3, 0);
				isFinded = true;
			}
		}


		// Returns null when no key matched, which leaves ghostController null for StartRace's
		// check.
		return carGhostController;
	}

	/// <summary>
	/// Allows car to move, records ghost
	/// </summary>
	public override void StartRace()
	{
		// Resets the boss-loss flag, releases the brake held since Start, starts recording this
		// run, starts ghost playback if one exists, and enables control.
		base.StartRace();
		ProgressBase<ProgressManager>.instance.game.loseBoss = false;
		carController.EngineModule.Break(false);

		carController.GhostModule.StartRecording();
		if (ghostController != null)
		{
			ghost.gameObject.SetActive(true);
			ghostController.GhostModule.StartPlay();
		}

		carController.Enabled = true;
		StartCoroutine(fixWheels());
	}
	/// <summary>
	/// Turns each wheel's physics simulation off for one frame and back on for the next, one wheel
	/// at a time; four wheels take eight frames.
	/// </summary>
	private IEnumerator fixWheels()
	{
		List<Rigidbody2D> wheels = carController.WheelsRigitbodies();
		foreach(Rigidbody2D wheel in wheels)
		{
			wheel.simulated = false;
			yield return 0;
			wheel.simulated = true;
			yield return 0;
		}
	}

	/// <summary>
	/// When race is finished
	/// </summary>
	public override void OnFinish()
	{
		// Stops the camera from following the car and marks the race finished before the counters
		// are added and results are shown.
		base.OnFinish();
		Debug.Log("Finish");
		CarFollow cF = Camera.main.gameObject.GetComponent<CarFollow>();
		cF.StopFollow();
		isFinished = true;
		// Finishing resets losePodryad to 0.
		ProgressBase<ProgressManager>.instance.game.losePodryad = 0;
		// Same challenge selection as in OnDie, except that a cups mission is checked second and
		// adds exactly one cup per finish.
		if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
		{
			if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
			{
				if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
				{
					ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCoins += coins;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
				{
					ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCup++;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
				{
					ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].makeFlip += flipsCount;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
				{
					ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].killEnemy += enemiesKilled;
				}
			}
			else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
			{
				if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
				{
					ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCoins += coins;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
				{
					ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCup++;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
				{
					ProgressBase<ProgressManager>.instance.settings.weekChal.makeFlip += flipsCount;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
				{
					ProgressBase<ProgressManager>.instance.settings.weekChal.killEnemy += enemiesKilled;
				}
			}
			else if (ProgressBase<ProgressManager>.instance.settings.StartMonth)
			{
				if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
				{
					ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCoins += coins;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
				{
					ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCup++;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
				{
					ProgressBase<ProgressManager>.instance.settings.monthChal.makeFlip += flipsCount;
				}
				else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
				{
					ProgressBase<ProgressManager>.instance.settings.monthChal.killEnemy += enemiesKilled;
				}
			}
		}
		// Player control is disabled before the results coroutine starts.
		car.gameObject.GetComponent<Car2DController>().Enabled = false;
		StartCoroutine(showPausedResult());
	}

	private void InitObjectsActivator()
	{
		// Creates the activator around the main camera, with 3 as its second argument.
		ObjectsActivator activator = ObjectsActivator.Create(Camera.main.gameObject.transform, 3);
		// Difficulty 1 removes objects tagged both Medium and Hard, difficulty 2 removes only
		// Hard, and any other value keeps all of them.
		switch (levelData.difficulty)
		{
			case 1: //medium.
				activator.DeactivateObjectsWithTag("Objects_Medium");
				activator.DeactivateObjectsWithTag("Objects_Hard");
				break;
			case 2: //hard.
				activator.DeactivateObjectsWithTag("Objects_Hard");
				break;
		}
		var objs = FindObjectsOfType<EasyHill2DNode>();

		foreach (var hill in objs)
		{
			// All hills move to the Ground sorting layer; those without an EdgeCollider2D are
			// raised one sorting order above the hills that have one.
			hill.gameObject.GetComponent<Renderer>().sortingLayerName = "Ground";
			if (hill.gameObject.GetComponent<EdgeCollider2D>() == null)
			{
				hill.gameObject.GetComponent<Renderer>().sortingOrder += 1;
			}
		}
		// Registers actors, boosts, groups, hills and untagged sprites with the activator before
		// activation starts.
		activator.SetObjects<ObjectActor>();
		activator.SetObjects<Boosts>();
		activator.SetObjects<ObjectGroup>();
		activator.SetObjects<EasyHill2DNode>();
		activator.SetUntaggedSprites();
		activator.StartActivation();
	}

	public override void OnPositionChanged()
	{
		base.OnPositionChanged();
		// Both progress events are raised after the base class has handled the position change.
		OnMissionProgressUpdate();
		OnPositionProgressUpdate();
	}

	public override void OnLose()
	{
		base.OnLose();
	}

	/// <summary>
	/// Increments coins and updates labels
	/// </summary>
	public void OnCoinsAdd(int count)
	{
		// Replaces the total rather than adding to it; AddBoost passes the current total plus the
		// pickup value.
		_coins = count;
		// During a challenge, the counter still changes, but the coin label and mission progress
		// events are not raised.
		if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
		{
			UpdateCoinLAbelEvent(_coins);
			OnMissionProgressUpdate();
		}
	}

	/// <summary>
	/// delegate type EnemyKilled
	/// </summary>
	public delegate void EnemyKilled();

	/// <summary>
	/// event handeling OnEnemyKilled
	/// </summary>
	public event EnemyKilled onEnemyKilledEvent;

	/// <summary>
	/// Increments killed enemies and updates labels
	/// </summary>
	public void OnEnemyKill()
	{
		// Counts the kill for the mission, shows a bonus message, and notifies optional kill
		// listeners. It then raises the lifetime kill total and submits it to the leaderboard.
		_enemiesKilled++;
		OnMissionProgressUpdate();
		OnShowBonusMessage("Kill", InterfaceView.AnimStyle.BonusMessageAnim2);
		if (onEnemyKilledEvent != null)
		{
			onEnemyKilledEvent();
		}
        ProgressBase<ProgressManager>.instance.game.statistics.totalKills++;
        GameCenterWrapper.LeaderboardKillsSubmit(ProgressBase<ProgressManager>.instance.game.statistics.totalKills);
	}
	public void OnAIDie(Transform t)
	{
		// Removes a destroyed AI car from the race list.
		carTransforms.Remove(t);
	}

	/// <summary>
	/// Adds time and updates labels
	/// </summary>
	public void OnTimeAdd(float seconds)
	{
		// Adds bonus seconds to the time available and refreshes mission progress.
		_totalTime += seconds;
		OnMissionProgressUpdate();
	}

	/// <summary>
	/// Increments flips and updates labels
	/// </summary>
	public void OnFlipAdd(int dir)
	{
		_flipsCount++;
		// Each flip also drops nitro at the car: a positive dir grants the front-flip amount, and
		// any other value grants the back-flip amount.
		BoostsPool.AddBoost(Boosts.enBoost.Nitro, (dir > 0) ? CarObserver.NitroForFrontFlip : CarObserver.NitroForBackFlip, true, car.position);
		OnMissionProgressUpdate();
		OnShowBonusMessage("Flip", InterfaceView.AnimStyle.BonusMessageAnim);
        ProgressBase<ProgressManager>.instance.game.statistics.flipsDone++;
		GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.FLIPPER, ProgressBase<ProgressManager>.instance.game.statistics.flipsDone);
		GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.ACE, ProgressBase<ProgressManager>.instance.game.statistics.flipsDone);
    }

	/// <summary>
	/// Adds boost to car
	/// </summary>
	public void AddBoost(Boosts.enBoost _type, float _cost, Transform _transform = null)
	{
		switch (_type)
		{
			case Boosts.enBoost.Coin:
				// The cost is truncated to whole coins: a cost of 2.7 with 10 coins gives 12.
				OnCoinsAdd(_coins + (int)_cost);
				Audio.PlayAsync("bns_money", 0.4f);
				break;
			case Boosts.enBoost.Health:
				carController.HealthModule.IncreaseHealth(_cost);
				Audio.PlayAsync("bns_health", 0.4f);
				if (car != null)
					Pool.Animate(Pool.Explosion.exp3, car);
				break;
			case Boosts.enBoost.Nitro:
				carController.TurboModule.Increase(_cost);
				Audio.PlayAsync("bns_nitro", 0.4f);
				if (car != null)
					Pool.Animate(Pool.Explosion.exp2, car);
				break;
			case Boosts.enBoost.Rocket:
				// The second argument is true only when there is no pickup transform. An explosion
				// is shown only for picked-up rockets.
				carController.WeaponModule.Increase(_cost, _transform == null);  
				Audio.PlayAsync("bns_ammo", 0.4f);
				if (car != null && _transform != null)
					Pool.Animate(Pool.Explosion.exp4, car);
				break;
		}

		// A picked-up object is reported to the activator and then deactivated, so it is not
		// collected twice.
		if (_transform != null)
		{
			ObjectsActivator.activator.DestroyedTransform(_transform);
			_transform.gameObject.SetActive(false);
		}
	}

	public void OnBossKilled()
	{
		// Counts as a kill for the mission but, unlike OnEnemyKill, raises no kill event and
		// leaves the lifetime statistics unchanged.
		_enemiesKilled ++;
		OnMissionProgressUpdate();
		OnShowBonusMessage(" Boss killed", InterfaceView.AnimStyle.BonusMessageAnim2);
		// Packs 1 to 5 each unlock their own achievement, and any other pack unlocks none.
		switch (ProgressBase<ProgressManager>.instance.levels.active_pack) {
		case 1:
			GameCenterWrapper.AchievementUpdate (GameCenterWrapper.AchievementType.STRONGMAN, 1);
			break;
		case 2:
			GameCenterWrapper.AchievementUpdate (GameCenterWrapper.AchievementType.VALIANT, 1);
			break;
		case 3:
			GameCenterWrapper.AchievementUpdate (GameCenterWrapper.AchievementType.UNSTOPPABLE, 1);
			break;
		case 4:
			GameCenterWrapper.AchievementUpdate (GameCenterWrapper.AchievementType.DECUMAN, 1);
			break;
		case 5:
			GameCenterWrapper.AchievementUpdate (GameCenterWrapper.AchievementType.JUGGERNAUT, 1);
			break;

		}
	}

	public void ShowTutorial(TutorialType type)
	{
		// Time freezes only when some listener will show the tutorial, so the game is never paused
		// with nothing on screen.
		if (onShowTutorial != null)
		{
			Time.timeScale = 0;
			onShowTutorial(type);
		}
	}

	/// <summary>
	/// Delegate types for the events declared at the top of the class.
	/// </summary>
	public delegate void ShowBonusMessage(string msg, InterfaceView.AnimStyle animStyle);
	public delegate void ShowResult();
	public delegate void ShowToDoList();
	public delegate void ShowTutorialD(TutorialType type);
	public delegate void UpdateCoinLabel(int cost);
	public delegate void UpdateMissionProgress();
	public delegate void UpdatePositionProgress();
}
