/*
 * Runs a 2D car built from Rigidbody2D parts. Init loads base values from a per-car config and
 * applies purchased upgrade levels. It then wires the engine, suspension, health, turbo, ghost and
 * weapon modules to the wheel and body rigidbodies found among the child colliders, and subscribes
 * to health and wheel-collision events. Each frame, Update turns axis, tilt and key input into
 * module calls, recomputes wheel friction, sprite speed states and engine sound, and clamps the
 * horizontal velocity of every body rigidbody. Death, raised by the health module, either scatters
 * the wheels and pilot or hides the race manager's car.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to control car2d state.
/// This class is core of 2d car, inits and detects local components and uses some constanst to setup required compoents.
/// Class is based on "rigitbody physics" of unity, for arcade simulation.
/// </summary>
public class Car2DController : MonoBehaviour, ICarControlls {


    /// <summary>
    /// Enables or disables keyboard acceleration control.
    /// </summary>
    public bool UseKeyBoard ;

    #region public nested types

    /// <summary>
    /// Finds the NEWCar2DSkinerModule on this object, or adds one if there is none, then caches it,
    /// so every later access reaches the same instance.
    /// </summary>
    public NEWCar2DSkinerModule SkinerModule
    {
        get
        {
            if (_skinerModule == null)
            {
                _skinerModule = gameObject.GetComponent<NEWCar2DSkinerModule>();
                if (_skinerModule == null)
                {
                    _skinerModule = gameObject.AddComponent<NEWCar2DSkinerModule>();
                }
            }
            return _skinerModule;
        }
    }

    /// <summary>
    /// Enables or disables car
    /// </summary>
    public bool Enabled
    {
        get { return _enabled; }
        // The chained assignment gives the suspension, engine, health, turbo and weapon modules
        // and the backing field the same value. GhostModule is not part of the chain.
        set { SuspensionModule.Enabled = EngineModule.Enabled = HealthModule.Enabled = TurboModule.Enabled = WeaponModule.Enabled = _enabled = value; }
    }

    /// <summary>
    /// Get all wheels rigitbodies in this 2D car.
    /// </summary>
    public List<Rigidbody2D> WheelsRigitbodies()
    {
        // Only the first successful scan is cached, so wheels added afterwards are not seen. A
        // wheel is a non-trigger CircleCollider2D with a Rigidbody2D on the same object. With no
        // circle colliders at all the field is never set, so the scan repeats on every call and
        // null is returned.
        if (wheelsrigitbodyes == null)
        {
            var cols = GetComponentsInChildren<CircleCollider2D>();
            var _results = new List<Rigidbody2D>();
            for (int i = 0; i < cols.Length; i++)
            {
                if (!cols[i].isTrigger && cols[i].GetComponent<Rigidbody2D>() != null)
                {
                    _results.Add(cols[i].GetComponent<Rigidbody2D>());
                }
                wheelsrigitbodyes = _results;
            }
        }
        return wheelsrigitbodyes;
    }

    /// <summary>
    /// Get all wheels Transforms in this 2d car.
    /// </summary>

    public List<Transform> WheelsTransforms()
    {
        // Uses the same filter and child order as WheelsRigitbodies but is not cached, so each
        // call rescans the hierarchy.
        var cols = GetComponentsInChildren<CircleCollider2D>();
        var _results = new List<Transform>();
        for (int i = 0; i < cols.Length; i++)
        {
            if (!cols[i].isTrigger && cols[i].GetComponent<Rigidbody2D>() != null)
            {
                _results.Add(cols[i].transform);
            }
        }
        return _results;
    }

    /// <summary>
    /// Get body game objects (body sprites and body collider).
    /// </summary>
    public List<GameObject> BodyObjects()
    {
        // Expects a PolygonCollider2D somewhere in the children. Otherwise reading gameObject from
        // the null result throws.
        var body = SkinerModule.BodySkin.BodySprites.gameObject;
        var col = GetComponentInChildren<PolygonCollider2D>().gameObject;

        var result = new List<GameObject>();
        result.Add(body);
        result.Add(col);
        return result;
    }

   


    /// <summary>
    /// Get all rigitbodies in this car.
    /// </summary>
    public List<Rigidbody2D> BodyRegitBodyes()
    {
        // GetComponentsInChildren includes this object itself, so the root rigidbody comes first.
        // Update relies on this when it treats element 0 as the reference body.
        var rigitBodies = GetComponentsInChildren<Rigidbody2D>();

        var result = new List<Rigidbody2D>();
        for (int i = 0; i < rigitBodies.Length; i++)
        {
            result.Add(rigitBodies[i]);
        }
        return result;
    }

  public Transform Player()
    {
        if (player == null)
        {
            // Transform.Find looks up a child named Player. A miss is not cached, so the lookup
            // repeats on the next call.
            player = transform.Find("Player");
        }
        return player;
    }

    #endregion
    /// <summary>
    /// Horizontal speed limit that Update applies to every body rigidbody.
    /// </summary>
    [SerializeField]
    [Space(5f)]
    private float maxVelocityX = 70;
    #region public fields and constants

    /// <summary>
    /// Engine module data
    /// </summary>
    [Space(5f)]
    public Car2DEngineModuleBase EngineModule = new Car2DEngineModuleBase();
    /// <summary>
    /// suspension module data.
    /// </summary>
    public Car2DSuspensionModuleBase SuspensionModule = new Car2DSuspensionModuleBase();
    /// <summary>
    /// Health to destruction module
    /// </summary>
    public Car2DHealthModuleBase HealthModule = new Car2DHealthModuleBase();
    /// <summary>
    /// Turbo boost module
    /// </summary>
    public Car2DTurboModule TurboModule = new Car2DTurboModule();
    /// <summary>
    /// Ghost data stiring module 
    /// </summary>
    public Car2DGhostModuleBase GhostModule = new Car2DGhostModuleBase();
    /// <summary>
    /// Car weapon module 
    /// </summary>
    public Car2DWeaponModuleBase WeaponModule = new Car2DWeaponModuleBase();
    /// <summary>
    /// Store wheels config
    /// </summary>
    public List<Wheel> Wheels = new List<Wheel>();

    #endregion

    #region private nested types



    #endregion

    #region read-only fields

    private NEWCar2DSkinerModule _skinerModule; 
    #endregion

    #region public methods

    /// <summary>
    /// Overwritten from the start config in CarSettings. Used as the base of ram damage in
    /// onRamCollide.
    /// </summary>
    public float RamDamageBase = 1;
    /// <summary>
    /// Starts at 1 and grows in UpdateCarSettings by one bonus per owned ram part.
    /// </summary>
    public float RamDamageCoef = 1;

    #endregion



    #region Fields

    /// <summary>
    /// Copy of the first body's velocity, written every Update.
    /// </summary>
    [SerializeField]
    [Space(5f)]
    private Vector2 currentVelocity;
    private bool _enabled;
    private List<Rigidbody2D> wheelsrigitbodyes;
    private Transform player;
    [HideInInspector]
    public float maxHp;
    #endregion
    /// <summary>
    /// Inites reqired module. 
    /// Must be called before start of race.
    /// </summary>
    public void Init()
    {
        // With keyboard control off, UpdateKeys applies forward acceleration every frame.
        UseKeyBoard = false;
        // Base values must be in place before the modules are initialised below, and before
        // UpdateCarSettings layers the upgrades on top of them.
        CarSettings();

        // Init physics

        InterfaceModel.instance.view.InterfacePanel.transform.GetChild(1);
        SuspensionModule.Init(GetComponent<Rigidbody2D>(), WheelsRigitbodies());
        // The ghost key joins pack, level and car with underscores. For example, pack 2, level 5
        // and car 1 give "2_5_1".
        GhostModule.Init(WheelsTransforms(), transform, ProgressBase<ProgressManager>.instance.levels.active_pack + "_" + ProgressBase<ProgressManager>.instance.levels.active_level + "_" + ProgressBase<ProgressManager>.instance.game.activeCar,
            ProgressBase<ProgressManager>.instance.Car.engineActLev,
            ProgressBase<ProgressManager>.instance.Car.nitroActLev,
            ProgressBase<ProgressManager>.instance.Car.armorActLev,
            ProgressBase<ProgressManager>.instance.Car.activeWheel,
            ProgressBase<ProgressManager>.instance.Car.activeAbsorber,
            ProgressBase<ProgressManager>.instance.Car.ramSkiner,
            ProgressBase<ProgressManager>.instance.Car.activeDecal,
            ProgressBase<ProgressManager>.instance.Car.activeColor
            );
        EngineModule.Init(WheelsRigitbodies());
        HealthModule.Init(SkinerModule.BodySkin.CheckBodyDetail, BodyObjects(), 3); // init health module
        // Death runs when the health module raises its die event.
        HealthModule.OnDieEvent += Death;
        // The turbo module needs the root rigidbody before its Init call.
        TurboModule.carBody = gameObject.GetComponent<Rigidbody2D>();
        TurboModule.Init(BodyRegitBodyes()); // init turbo module
        WeaponModule.Init(transform, SkinerModule.RocketSkin.SetSprite);        
        // Cars 2 and 3, and any object named Ghost, keep their default skin and skip the upgrade
        // values. Of the rest, only car 0 also gets a body color.
        if(ProgressBase<ProgressManager>.instance.game.activeCar != 2 && 
            ProgressBase<ProgressManager>.instance.game.activeCar != 3 && 
            gameObject.name != "Ghost")
        {
            SkinerModule.Init(ProgressBase<ProgressManager>.instance.Car.armorActLev, ProgressBase<ProgressManager>.instance.Car.activeWheel, ProgressBase<ProgressManager>.instance.Car.nitroActLev, 
            ProgressBase<ProgressManager>.instance.Car.engineActLev, ProgressBase<ProgressManager>.instance.Car.activeAbsorber, ProgressBase<ProgressManager>.instance.Car.ramSkiner, ProgressBase<ProgressManager>.instance.Car.activeDecal, -1, ProgressBase<ProgressManager>.instance.Car.activeWeapon);
            if(ProgressBase<ProgressManager>.instance.game.activeCar ==0)
            SkinerModule.BodySkin.SetBodyColor(ProgressBase<ProgressManager>.instance.Car.activeColor);
            UpdateCarSettings();
        }

        // CheckSmoke returns early until InitSmoke has set the rigidbody field, so health changes
        // raised before that line are ignored.
        HealthModule.OnHealthChangeEvent += CheckSmoke;
        InitSmoke();
        // Runs after the wheels are known, because a missing turbo anchor is placed from the rear
        // wheel.
        FindTurbo();

        // Adds one Wheel entry per wheel rigidbody and subscribes its SetPoint. A second Init
        // would append duplicate entries and subscribe the handlers again. Each wheel needs a
        // Collider2D with a shared material and a WheelComponent.
        for (int i = 0; i < WheelsRigitbodies().Count; i++)
        {
            Wheels.Add(new Wheel());
            Wheels[i]._wheel = WheelsRigitbodies()[i];
            // The material is shared, so the friction changes in SpeedCalculate reach every
            // collider that uses the same material.
            Wheels[i].material = WheelsRigitbodies()[i].GetComponent<Collider2D>().sharedMaterial;
            // The material's starting friction is kept as the ceiling that SpeedCalculate scales
            // down from.
            Wheels[i].MaxFriction = WheelsRigitbodies()[i].GetComponent<Collider2D>().sharedMaterial.friction;
            Wheels[i]._wheel.GetComponent<WheelComponent>().WheelCollisEvent += Wheels[i].SetPoint;
        }
        if(Player() != null)
        {
            // The pilot stays hidden while driving. Death reveals it.
            Player().gameObject.SetActive(false);
        }


        // Chooses between accelerometer tilt and the horizontal axis for rotation in UpdateKeys.
        isTilt = ProgressBase<ProgressManager>.instance.settings.isTilt;
        UpdateLables();
        maxHp = HealthModule.MaxValue;
        // Starts the endless wheel effector toggle, which reads the wheel cache filled earlier in
        // this method.
        StartCoroutine(FixWheels());
    }

    public void OnFlip(int dir)
    {
        // A direction of zero is ignored. Any other value is passed to the race manager.
        if (dir != 0) RaceManager.instance.OnFlipAdd(dir);
    }
    private int playedSound = 0;
    bool Finished = false;

    private void CarSettings()
    {
        // Tournament levels always load the start config for index 4. Otherwise the active car
        // number is used, so car 2 loads "CarStartValue_2".
        SerializableClasses.CarsValues.StartData currentConfig = Config.Load<SerializableClasses.CarsValues.StartData>("CarStartValue_" + (ProgressBase<ProgressManager>.instance.levels.isTurnire ? 4 : ProgressBase<ProgressManager>.instance.game.activeCar));
        HealthModule.MaxValue = currentConfig._health.BaseValue;
        // Current health is set equal to the maximum, so the car starts at full health.
        HealthModule.Value = currentConfig._health.BaseValue;
        EngineModule.MaxSpeed = currentConfig._engine.MaxSpeed;
        EngineModule.Torque = currentConfig._engine.Torque;
        SuspensionModule.BodyMass = currentConfig._suspansion.BodyMass;
        SuspensionModule.WheelMass = currentConfig._suspansion.WheelMass;
        SuspensionModule.SpringMass = currentConfig._suspansion.SpringMass;
        SuspensionModule.Distance = currentConfig._suspansion.Distance;
        SuspensionModule.Frequency = currentConfig._suspansion.Frequency;
        SuspensionModule.Damping = currentConfig._suspansion.Damping;
        SuspensionModule.WheelsFriction = currentConfig._suspansion.WheelsFriction;
        SuspensionModule.RotationAcceleration = currentConfig._suspansion.RotationAcceleration;
        TurboModule.Power = currentConfig._turbo.Power;
        TurboModule.Angle = currentConfig._turbo.Angle;
        TurboModule.barrel.MaxValue = currentConfig._turbo.MaxValue;
        TurboModule.barrel.Value = currentConfig._turbo.Value;
        TurboModule.barrel.UsageValue = currentConfig._turbo.UsageValue;
        TurboModule.barrel.RestoreTime = currentConfig._turbo.RestoreTime;
        WeaponModule.barrel.MaxValue = currentConfig._rockets.MaxValue;
        WeaponModule.barrel.Value = currentConfig._rockets.Value;
        WeaponModule.StartPower = currentConfig._rockets.StartPower;
        WeaponModule.PauseTime = currentConfig._rockets.PauseTime;
        WeaponModule.FlyTime = currentConfig._rockets._Rocket.FlyTime;
        WeaponModule.AngularSpeed = currentConfig._rockets._Rocket.AngularSpeed;
        WeaponModule.Speed = currentConfig._rockets._Rocket.Speed;
        WeaponModule.RocketNum = currentConfig._rockets._Rocket.number;
        WeaponModule.SpriteName = currentConfig._rockets._Rocket.spriteName;
        WeaponModule.dmg = currentConfig._rockets._Rocket.dmg;

        RamDamageBase = currentConfig.ramDefaultDamage;
    }

    /// <summary>
    /// Walks the wheels one per frame. Each wheel's collider is marked usedByEffector for a single
    /// frame and cleared on the next. With two wheels, wheel A is on in frame 1, B in frame 2, A
    /// again in frame 3, and so on. The loop never ends on its own.
    /// </summary>
    private IEnumerator FixWheels()
    {
        while (true)
        {
            foreach (var wheel in wheelsrigitbodyes)
            {
                CircleCollider2D wheelColider = wheel.GetComponent<CircleCollider2D>();
                wheelColider.usedByEffector = true;
                yield return 0;
                wheelColider.usedByEffector = false;
            }
        }
    }

    private void UpdateCarSettings()
    {
        // Upgrade levels are 1-based indexes into the config arrays, and 0 means nothing is
        // installed. For example, armor level 2 reads Health[1].
        var currentCarConfig = Config.Load<SerializableClasses.CarData>("CarSettings" + ProgressBase<ProgressManager>.instance.game.activeCar);
        if (ProgressBase<ProgressManager>.instance.Car.armorActLev > 0)
            HealthModule.UpdateModuleValue(currentCarConfig.Health[ProgressBase<ProgressManager>.instance.Car.armorActLev - 1]);
        if (ProgressBase<ProgressManager>.instance.Car.activeWheel > 0)
            SuspensionModule.SetFrictionCoeficient(currentCarConfig.Wheels[ProgressBase<ProgressManager>.instance.Car.activeWheel - 1], 0.5f);
        if (ProgressBase<ProgressManager>.instance.Car.nitroActLev > 0)
            TurboModule.UpdateModuleValue(currentCarConfig.Turbo[ProgressBase<ProgressManager>.instance.Car.nitroActLev - 1]);
        if (ProgressBase<ProgressManager>.instance.Car.engineActLev > 0)
            EngineModule.UpdateModuleValue(currentCarConfig.Engine[ProgressBase<ProgressManager>.instance.Car.engineActLev - 1]);
        if (ProgressBase<ProgressManager>.instance.Car.activeAbsorber > 0)
            SuspensionModule.MaxFriquency = currentCarConfig.Suspansion[ProgressBase<ProgressManager>.instance.Car.activeAbsorber - 1];

        // Each owned ram slot adds its bonus. For example, bonuses 0.2 and 0.3 with both slots
        // owned raise the coefficient from 1 to 1.5. The coefficient is not reset here, so a
        // repeated call would add the bonuses again.
        for (int i = 0; i < ProgressBase<ProgressManager>.instance.Car.ramSkiner.Length; i++)
        {

            if (ProgressBase<ProgressManager>.instance.Car.ramSkiner[i] > 0) RamDamageCoef += currentCarConfig.Ram[i];
        }
        if (ProgressBase<ProgressManager>.instance.Car.activeWeapon > 0)
        {
            WeaponModule.SpriteName = currentCarConfig.Rockets[ProgressBase<ProgressManager>.instance.Car.activeWeapon - 1].spriteName;
            WeaponModule.RocketNum = currentCarConfig.Rockets[ProgressBase<ProgressManager>.instance.Car.activeWeapon - 1].number;
            WeaponModule.dmg =  currentCarConfig.Rockets[ProgressBase<ProgressManager>.instance.Car.activeWeapon - 1].dmg;
            // Applies the rocket sprite, count and damage just assigned above.
            WeaponModule.UpdateModuleValues();
        }
    }

    public void Death()
    {
        // Explosion effects and sounds play on both branches.
        Pool.Animate(Pool.Explosion.exp1, this.gameObject.transform.position);
        Pool.Animate(Pool.Explosion.skull, this.gameObject.transform.position);
        Audio.PlayAsync("car_explosion");
        Audio.PlayAsync("game_catapult");
        Audio.PlayAsync("game_pilot" + UnityEngine.Random.Range(0, 2).ToString());

        // With a revive taken, the car breaks apart and is deactivated. Otherwise only the race
        // manager's car object is hidden.
        if (RaceManager.instance.TakeRevive)
        {
            for (int i = 0; i < WheelsRigitbodies().Count; i++)
            {
                // Each wheel is unparented and becomes a damageable actor with 5 health. It is
                // then thrown upward with force 1000 times its mass, plus a random sideways share
                // between -1 and 1.
                WheelsRigitbodies()[i].transform.parent = null;
                var actor = WheelsRigitbodies()[i].gameObject.AddComponent<ObjectActor>();
                actor.Health = 5;
				actor.scrap = Pool.Scraps.w1_wheel;
                WheelsRigitbodies()[i].AddForce(new Vector2(UnityEngine.Random.Range(1f, -1f), 1f) * 1000 * WheelsRigitbodies()[i].mass);
            }

            if (SkinerModule.BodySkin.BodySprites != null)
            {
                // Passes zeros to the same body detail callback that the health module received in
                // Init.
                SkinerModule.BodySkin.CheckBodyDetail(0, 0);
            }
            if(Player() != null)
            {
                Player().gameObject.SetActive(true);
                Player().parent = null;
                // The pilot gets its own gravity-free rigidbody and an upward push. Its rotation
                // is reset and its scale set to 2, now that it is free of the car's transform.
                var rb = Player().gameObject.AddComponent<Rigidbody2D>();
                rb.gravityScale = 0;
                rb.interpolation = RigidbodyInterpolation2D.Interpolate;
                rb.AddForce(Vector2.up * 1000);
                Player().rotation = Quaternion.Euler(0, 0, 0);
                Player().localScale = new Vector3(2, 2, 0);
                EngineModule.Disable(Player().gameObject, 4);
            }

            // Disables the modules through the Enabled setter first, then this component, then the
            // whole object.
            Enabled = false;
            gameObject.GetComponent<Car2DController>().enabled = false;
            gameObject.SetActive(false);
        }
        else
        {
            RaceManager.instance.car.gameObject.SetActive(false);
        }

    }

    private void FindTurbo()
    {
        GameObject result = null;
        // Reuses an existing child named turboTransform. Otherwise it creates one.
        if (transform.Find("turboTransform"))
        {
            result = transform.Find("turboTransform").gameObject;
        }
        else
        {
            var TrbTr = new GameObject("turboTransform");
            var all = WheelsTransforms();
            result = TrbTr;
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].GetComponent<Collider2D>().isTrigger && all[i].GetComponent<Rigidbody2D>() != null && all[i].gameObject.name == "RearWheel")
                {
                    TrbTr.transform.parent = this.transform;
                    // Places the anchor on top of the wheel named RearWheel, using the collider's
                    // unscaled radius. A wheel at (3, 1) with radius 0.5 gives (3, 1.5). With no
                    // such wheel, the new object stays unparented.
                    result.transform.position = new Vector2(all[i].position.x, all[i].position.y + all[i].GetComponent<CircleCollider2D>().radius);
                }
            }
        }
        TurboModule.TurboTransform = result.transform;
    }
    /// <summary>
    /// Update control and sound state.
    /// </summary>
    void Update()
    {
        // Does nothing while the game is paused with a time scale of zero.
        if (Time.timeScale == 0)
            return;
        // Keeps engine torque at 200 or more.
        if (EngineModule.Torque < 200) EngineModule.Torque = 200;

        UpdateLables();
        UpdateKeys();
        SpeedCalculate();
        if (allBodies == null)
        {
            // The body list is cached on the first frame, so bodies added later are not clamped.
            allBodies = BodyRegitBodyes();
        }
        currentVelocity = allBodies[0].velocity;
        // Uses the first body's speed as the trigger, then clamps every body's x velocity and
        // keeps y. With a limit of 70 and the first body at 85, every body's x is clamped to the
        // range -70 to 70.
        if (Mathf.Abs(allBodies[0].velocity.x) > maxVelocityX)
        {
            foreach (var item in allBodies)
            {
                item.velocity = new Vector2(Mathf.Clamp(item.velocity.x, -maxVelocityX, maxVelocityX), item.velocity.y);
            }
        }

        
    }
    private void UpdateLables()
    {
        // Labels are updated only when the label controller exists and the ghost module is
        // recording.
        if (LablesControll.instance == null || !GhostModule.isWrite)
            return;
        // Health and turbo are sent as fractions, so 40 of 100 becomes 0.4. Rockets are sent as
        // the raw count.
        LablesControll.instance.ChangeHealthLable(HealthModule.Value / HealthModule.MaxValue);
        LablesControll.instance.ChangeHTurboLable(TurboModule.barrel.Value / TurboModule.barrel.MaxValue);
        LablesControll.instance.ChangeRocketsLable(WeaponModule.barrel.Value);
    }
    /// <summary>
    /// Calculate speed of every wheel.
    /// </summary>
    public void SpeedCalculate()
    {
        for (int i = 0; i < Wheels.Count; i++)
        {
            // SetPoint refills this counter to 3 on ground contact. After two decrements it is
            // still positive, so a wheel counts as grounded for two updates after its last
            // contact. It keeps falling below zero while the wheel is airborne.
            Wheels[i].CollNum -= 1;
            // Friction grows with engine speed. MaxFriction 1, Speed 30 and MaxSpeed 60 give a
            // friction of 0.5.
            Wheels[i].material.friction = (Wheels[i].MaxFriction) * (EngineModule.Speed / EngineModule.MaxSpeed);
            // Angular speeds from 1200 up to but not including 1900 pick sprite state 1, 1900 and
            // above pick 2, and anything lower picks 0.
            if (Wheels[i].AngularVel < 1900 && Wheels[i].AngularVel >= 1200)
            {
                Wheels[i].WheelSpeedType = 1;
            }
            else if (Mathf.Abs(Wheels[i]._wheel.angularVelocity) >= 1900)
            {
                Wheels[i].WheelSpeedType = 2;
            }
            else
            {
                Wheels[i].WheelSpeedType = 0;
            }

            SkinerModule.Render.ChangeDefoultSprite(Wheels[i].WheelSprite, Wheels[i].WheelSpeedType);
            if (Wheels[i].CollNum > 0)
            {
                // A grounded wheel at half its friction ceiling or less requests the rev sound,
                // and above that the long loop. An airborne wheel requests the short loop. This
                // runs once per wheel, so the last wheel's request is the one that stands for the
                // frame.
                if (Wheels[i].material.friction <= Wheels[i].MaxFriction / 2)
                {
                    EngineSound(0);
                }
                else
                {

                    EngineSound(1);
                }
                WheelParticleCalculate(Wheels[i]);
            }
            else
            {
                EngineSound(2);
            }
        }
    }
    /// <summary>
    ///    0 - Rev
    ///    1 - Long loop
    ///    2 - Short loop
    /// </summary>
    public void EngineSound(int num)
    {
        // Engine sounds play only while racing or counting down to the start.
        if (GameManager.instance.currentState != GameManager.gameState.Race && GameManager.instance.currentState != GameManager.gameState.StartCounting)
            return;
        if (RaceManager.instance.isFinished)
        {
            // After the finish, the loops are stopped and car_gas starts. The Finished flag makes
            // this happen just once.
            if (Finished) return;
            Audio.Stop("rev");
            Audio.Stop("loop_short");
            Audio.Stop("loop_long");
            if (!Audio.IsSoundPlaying("car_gas"))
                Audio.Play("car_gas");
            Finished = true;
            return;
        }
        // A rev request is played only when the previous request was 1 or 2. If the previous
        // request was also 0, including the initial state, it becomes the short loop and
        // playedSound stays 0. For example, the requests 1, 0, 0 play loop_long, rev, loop_short.
        if (playedSound == num && num == 0)
        {
            num = 2;
            playedSound = 0;
        }
        else
            playedSound = num;
        switch (num)
        {
            case 0:
                if (!Audio.IsSoundPlaying("rev")) 
                    Audio.Play("rev");
                break;
            case 1:
                if (!Audio.IsSoundPlaying("loop_long")) 
                    Audio.Play("loop_long",1);
                break;
            case 2:
                if(!Audio.IsSoundPlaying("loop_short"))
                    Audio.Play("loop_short",1);
                break;
        }

    }

    float Angle(float dir)
    {
        // A positive direction gives 100 plus the rotation value and a negative one gives 1 plus
        // it. A direction of zero returns the angle stored by the previous call.
        if (dir > 0)
            angle = 100 + transform.rotation.z;
        if (dir < 0)
            angle = 1 + transform.rotation.z;
        return angle;
    }

    float Power(Rigidbody2D wheel)
    {
        // Ratio of angular speed to linear speed, divided by 100 and clamped to between 0 and 1.
        // An angular speed of 120 at a speed of 2 gives 0.6, and 900 at a speed of 3 clamps to 1.
        power = Mathf.Clamp(Mathf.Abs(wheel.angularVelocity) / Mathf.Abs (wheel.velocity.magnitude) / 100, 0, 1);
        return power;
    }
    float angle = 0;
    float power = 0;
    private List<Rigidbody2D> allBodies;
    private int kParticle = 0;
    public void WheelParticleCalculate(Car2DController.Wheel w)
    {
        // Particles are requested only after the race has started, and only for a moving wheel
        // whose power is 0.6 or more.
        if (!RaceManager.instance.isStarted)
            return;
        if (Power(w._wheel) < 0.6f || Mathf.Abs(w._wheel.velocity.magnitude) == 0)
            return;
        ParticleEffect(w.Point, Angle(Mathf.Sign(-w._wheel.angularVelocity)), Power(w._wheel));


    }
    private void ParticleEffect(Vector2 pos, float _angle, float _power)
    {
    }
    [HideInInspector]
    public float rotationUse;
    [HideInInspector]
    public bool turboUse;
    float tempRot;
    private void UpdateKeys()
    {
        if (Math.Abs(Input.GetAxis("Horizontal")) > 0)
        {
            // The flag records that the axis was in use, so rotationUse is zeroed only once on
            // release. A value written to the public field from elsewhere is not overwritten while
            // the axis stays idle.
            once = true;
            rotationUse = Input.GetAxis("Horizontal");
        }
        else if (Input.GetAxis("Horizontal") == 0 && once == true)
        {
            once = false;
            rotationUse = 0;
        }
        if (isTilt)
        {
            tempRot = Input.acceleration.x;
            // Tilt below 0.15 is ignored. Above that it is inverted, doubled and clamped, so 0.3
            // gives -0.6 and 0.8 gives -1.
            if (Mathf.Abs(tempRot) > 0.15f)
                Rotate(Mathf.Clamp(tempRot * -2, -1, 1));
        }
        else
        {
            // Only the sign of the inverted input is used, so any positive input rotates with -1
            // and zero rotates with 0.
            Rotate(-1 * Math.Sign(rotationUse));
        }
        float vert = Input.GetAxis("Vertical");
        // Vertical input beyond 0.5 accelerates in its own direction.
        if (Mathf.Abs(vert) > 0.5f)
            Accelerate(Mathf.Sign(vert));
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            turboUse = true;
        }
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            turboUse = false;
        }

        // Turbo is applied every frame while Shift is held. After release, Turbo(false) repeats
        // until the module stops reporting use.
        if (turboUse)
            Turbo(turboUse);
        else if (!turboUse && TurboModule.isUsed)
            Turbo(turboUse);

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Fire();
        }
        if (!UseKeyBoard)
        {
            // Mathf.Sign(1) is 1, so with keyboard control off the car always drives forward, in
            // addition to any vertical input above.
            Accelerate(Mathf.Sign(1));
        }

    }

    public void Accelerate(float direction)
    {
        EngineModule.Move(direction);
    }
    public void Rotate(float direction)
    {
        SuspensionModule.Rotate(direction);
    }
    public void Turbo(bool Use)
    {
        TurboModule.UsePower(Use);
        // The nitro sound plays while turbo is used with fuel left and stops otherwise. Both
        // happen only in the Race state.
        if (Use && TurboModule.barrel.Value > 0)
        {

            if (GameManager.instance.currentState == GameManager.gameState.Race)
                Audio.Play("car_nitro");
        }
        else
        {
            if (GameManager.instance.currentState == GameManager.gameState.Race)
                Audio.Stop("car_nitro");
        }
    }
    public void Jump(bool Use)
    {
    }
    public void Fire()
    {
        WeaponModule.Fire();
    }

    /// <summary>
    /// Change res damage by some conditional multipliers.
    /// </summary>
    public void onRamCollide(Collision2D c)
    {
        Audio.Play("crash_car3");
        // A zero base is replaced by 1, so a ram always does damage while the car moves.
        if (RamDamageBase == 0)
        {
            RamDamageBase = 1;
        }
        // Damage is negative and scales with this car's speed. A speed of 20, base 5 and
        // coefficient 1.5 give -20 × 0.5 × 1.5 = -15.
        float dmg = -GetComponent<Rigidbody2D>().velocity.magnitude * (RamDamageBase / 10) * (RamDamageCoef);
        var tr = c.transform;
        int check = 10;
        // Climbs toward the hit object's root, for at most nine steps.
        while (tr.parent != null && --check > 0)
        {
            tr = tr.parent;
        }

        var enemyCar = tr.GetComponent<Car2DAIController>();
        if (enemyCar != null)
        {
            // The ram kill is counted before the damage is applied, when the damage would bring
            // the enemy to zero or below.
            if (enemyCar.HealthModule.Value + dmg <= 0)
            {
                ProgressBase<ProgressManager>.instance.game.statistics.killsByRam++;
                GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.ROAD_ROLLER, ProgressBase<ProgressManager>.instance.game.statistics.killsByRam);
                GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.BULLDOZER, ProgressBase<ProgressManager>.instance.game.statistics.killsByRam);
                RaceManager.instance.enemiesRammed++;
            }
        }

        // Sends the negative damage to ChangeHealth on the hit object and its parents. No error is
        // raised if nothing handles it.
        c.gameObject.SendMessageUpwards("ChangeHealth", dmg, SendMessageOptions.DontRequireReceiver);
    }

    bool isTilt;
    bool once;
    /// <summary>
    /// Store wheel data.
    /// </summary>
    public class Wheel
    {
        /// <summary>
        /// Wheel rigidbody whose collider, sprite and angular speed this entry tracks.
        /// </summary>
        public Rigidbody2D _wheel;
        /// <summary>
        /// Store colissions.
        /// </summary>
        public int CollNum = 0;
        /// <summary>
        /// Last ground contact point, or zero after contact with any other layer.
        /// </summary>
        public Vector2 Point = new Vector2();

        public PhysicsMaterial2D material;
        /// <summary>
        /// Give information about current configuration.
        /// 0 = idle
        /// 1 = fast
        /// 2 = fachest
        /// </summary>

        public int WheelSpeedType = 0;
        tk2dSprite _sprite;
        /// <summary>
        /// friction value, when angular speed is at max. 
        /// </summary>
        public float MaxFriction = 0;

        public tk2dSprite WheelSprite
        {
            get
            {
                // Fetches the tk2dSprite from the wheel object on first access. The lookup is
                // retried while no wheel is assigned.
                if (_sprite == null)
                {
                    if (_wheel != null)
                        _sprite = _wheel.gameObject.GetComponent<tk2dSprite>();
                }
                return _sprite;
            }
        }
        /// <summary>
        /// Get absolute angular velocity value.
        /// </summary>
        public float AngularVel
        {
            get
            {
                return Mathf.Abs(_wheel.angularVelocity);
            }
        }

        /// <summary>
        /// Deteck collisions of ground and wheel.
        /// </summary>
        public void SetPoint(Collision2D coll, bool wheel)
        {
            // Only contact with the Ground layer refills the counter. Other contacts clear Point
            // but leave CollNum as it is.
            if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                Point = coll.contacts[0].point;
                CollNum = 3;
                return;
            }
            Point = Vector2.zero;
        }
    }
    #region controll group members

    #endregion
    [Serializable]
    public class Car2DTurboModule : Car2DPowerModuleBase
    {
        [HideInInspector]
        public Transform TurboTransform;
        public Rigidbody2D carBody;
        /// <summary>
        /// After the base behaviour, a scrap is spawned at the turbo anchor with up to 0.3 of
        /// random offset on each axis, and given the anchor's rotation. scrap8 is used only for car
        /// 3 outside tournaments. TurboTransform must already be set by FindTurbo.
        /// </summary>
        public override void UsePowerImmediately()
        {
            base.UsePowerImmediately();
            Pool.Scrap((ProgressBase<ProgressManager>.instance.levels.isTurnire ? Pool.Scraps.scrap6 : ProgressBase<ProgressManager>.instance.game.activeCar != 3 ? Pool.Scraps.scrap6 : Pool.Scraps.scrap8),
                TurboTransform.position + new Vector3(
                UnityEngine.Random.Range(-0.3f, 0.3f),
                UnityEngine.Random.Range(-0.3f, 0.3f)
                ), 0, 0, 0.1f).transform.eulerAngles = TurboTransform.eulerAngles;
        }
    }
    private bool isSmoking;
    Rigidbody2D rigidbody;
    ParticleSystem particle;
    void InitSmoke()
    {
        // The rigidbody field doubles as the init guard, so later calls do nothing and CheckSmoke
        // stays inert until the first call.
        if (rigidbody != null) return;
        rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
        // Loads the smoke_03 resource and attaches it at local offset (1.4, 0.4) on the Particles
        // sorting layer.
        var item = Instantiate(Resources.Load("smoke_03")) as GameObject;
        item.transform.parent = this.gameObject.transform;
        item.transform.localPosition = new Vector3(1.4f, 0.4f);
        item.GetComponent<Renderer>().sortingLayerName = "Particles";
        particle = item.GetComponent<ParticleSystem>();
    }
    void CheckSmoke()
    {
        if (rigidbody == null)
            return;
        if (isSmoking)
        {
            // Smoke playback speeds up with speed. A velocity of 10 gives 1 + 1.35 = 2.35.
            float speed = 1 + 1.35f * (GetComponent<Rigidbody2D>().velocity.magnitude / 10);
            particle.playbackSpeed = speed;
        }
        // Smoke turns on at or below 30% of maximum health, for example a value of 30 out of 100,
        // and off above it. The object is only toggled when that state changes.
        if (HealthModule.Value <= HealthModule.MaxValue * 0.3f)
        {
            if (isSmoking) return;
            else
            {
                isSmoking = true;
                particle.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!isSmoking) return;
            else
            {
                isSmoking = false;
                particle.gameObject.SetActive(false);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Only impacts with a relative speed above 10 make sound and debris.
        if (coll.relativeVelocity.magnitude > 10)
        {
            Audio.Play("car_damage");
            for (int k = 0; k < coll.contacts.Length; k++)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Three scraps per contact point, each with a random spread of up to 30
                    // degrees around the car's angle.
                    GameObject g = Pool.Scrap(Pool.Scraps.scrap3,
                        coll.contacts[k].point,
                        transform.rotation.eulerAngles.z + UnityEngine.Random.Range(-30, 30),
                        UnityEngine.Random.Range(1, 5),
                        UnityEngine.Random.Range(0.01f, 0.6f), true, 0.5f);
                    if (g == null)
                    {
                        // If the pool returns no scrap, spawning stops for the whole collision.
                        return;
                    }
                    g.transform.rotation = Quaternion.AngleAxis(90 + UnityEngine.Random.Range(-30, 30), Vector3.forward);
                }
            }
        }
    }
}
