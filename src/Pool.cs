/*
 * Effects pool built on PoolBase. Static helpers map Explosion and Scraps enum values to object
 * names and fetch those objects through the singleton instance, then either place them or pass
 * them to ScrapCommonLogic to fly. It also drives homing rockets kept in the public rockets list.
 * Each frame RocketChecker ages every rocket, steers its stored rotation toward the weapon target,
 * computes a move step and spawns smoke puffs. The RocketsUpdate coroutine applies that step and
 * rotation after every physics step, and SmokeChecker fades and grows each puff until its
 * half-second life runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Pool : PoolBase
{
    /// <summary>
    /// State for one homing rocket: rotation is the steered heading that RocketsUpdate copies onto
    /// the transform, step is the move RocketChecker computes each frame, and lifeTime counts down
    /// to the explosion, 2 seconds by default.
    /// </summary>
    public class FlyingRocket
    {
        public Transform transform;
        public Quaternion rotation;
        public Vector3 step;
        public Transform transformTarget;
        public float lifeTime, angularSpeed, speed;

        public FlyingRocket(Transform _transform, Transform _target, float _angSpeed, float _speed, float _lifeTime = 2f)
        {
            transform = _transform;
            transformTarget = _target;
            angularSpeed = _angSpeed;
            speed = _speed;
            lifeTime = _lifeTime;

            // Seeds the steered heading from the current rotation, so the first Slerp turns from
            // where the rocket already faces.
            rotation = transform.rotation;
        }
    }

    public class RocketSmoke
    {
        public Transform smoke;
        public tk2dSprite sprite;
        /// <summary>
        /// Seconds left before SmokeChecker hides the puff and drops it.
        /// </summary>
        public float lifeTime = 0.5f;
        /// <summary>
        /// Resets the sprite to opaque white at unit scale, so SmokeChecker's per-frame fade and
        /// growth always start from the same values.
        /// </summary>
        public RocketSmoke(Transform _smoke)
        {
            smoke = _smoke;
            sprite = smoke.gameObject.GetComponent<tk2dSprite>();
            sprite.color = new Color(1f, 1f, 1f, 1f);
            sprite.scale = new Vector3(1f, 1f, 1f);
        }
    }



    /// <summary>
    /// Keys for name(Explosion); none, and any value without a case, maps to null.
    /// </summary>
    public enum Explosion
    {
        none = 0,
        exp1 = 1,
        exp2 = 2,
        exp3 = 3,
        exp4 = 4,
        smoke_03 = 5,
        skull = 6,
        vulcano = 7,
        expl1 = 8,
        expl2 = 9,
        expl3 = 10,
        expl4 = 11,
        expl5 = 12,
        expl6 = 13,
        expl7 = 14,
        exp8 = 15,
        exp9 = 16,
    }

    /// <summary>
    /// Keys for name(Scraps); for the world entries the hundreds digit matches the world in the
    /// mapped name, so 203 gives a world2 name.
    /// </summary>
    public enum Scraps
    {
        none = 0,
        //world
        w1_brick = 101,
        w1_vase1 = 102,
        w1_vase2 = 103,
        w1_wheel = 104,
        w2_box1 = 201,
        w2_box2 = 202,
        w2_stone = 203,
        w3_barrel_blue = 301,
        w3_barrel_green = 302,
        w3_barrel_brown = 303,
        w3_icicle = 304,
        w3_snow = 305,
        w4_coffin1 = 401,
        w4_coffin2 = 402,
        w4_coffin3 = 403,
        w4_stone = 404,

        scrap1 = 405,
        scrap2 = 406,
        scrap3 = 407,
        scrap4 = 408,
        scrap5 = 409,
        scrap6 = 410,
        scrap7 = 411,
        scrap8 = 412,
        w4_egg = 413,
        body = 414,
        xu3 = 417,
        xu4 = 418,

        scrap9 = 450,
        scrap10 = 451,
        CFX_GasLeak = 452,
        w6_mill = 453,


        enemyTurbo1 = 501,
        enemyTurbo1Boss = 502,
        enemyTurbo2 = 503,
        enemyTurbo2Boss = 504,
        enemyTurbo3 = 505,
        enemyTurbo3Boss = 506,
        enemyTurbo4 = 507,
        enemyTurbo4Boss = 508,
        enemyTurbo5 = 509,
    }

    private static string _defaultLayer = "Particles";

    //---------------- access ----------------
    private static Pool _instance;
    public static Pool instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed Pool as missing, so a later
            // access searches the scene again. A Pool must exist in the scene. LoadPool runs only
            // after this lookup, not when the setter assigns an instance directly.
            if (_instance == null)
            {
                _instance = (Pool)GameObject.FindObjectOfType(typeof(Pool));//find instance
                _instance.LoadPool();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public static string defaultLayer { get { return _defaultLayer; } set { _defaultLayer = value; } }
    public static void Init()
    {
    }

    /// <summary>
    /// Returns the object name for an explosion; none or an unknown value logs a message and
    /// returns null, which is passed on to spawnAtPoint as is.
    /// </summary>
    public static string name(Explosion exp)
    {
        switch (exp)
        {
            case Explosion.exp1: return "CarExplodion";
            case Explosion.exp2: return "TurboParticle";
            case Explosion.exp3: return "HealthParticle";
            case Explosion.exp4: return "RocketParticle";
            case Explosion.smoke_03: return "Smoke_03";
            case Explosion.skull: return "Skull";
            case Explosion.vulcano: return "GroundExplosion";
            case Explosion.exp8: return "Explosion_08";
            case Explosion.expl1: return "Explosion_01";
            case Explosion.expl2: return "Explosion_02";
            case Explosion.expl3: return "Explosion_03";
            case Explosion.expl4: return "Explosion_04";
            case Explosion.expl5: return "Explosion_05";
            case Explosion.expl6: return "Explosion_06";
            case Explosion.expl7: return "Explosion_07";
            case Explosion.exp9: return "Explosion_09";
            default: Debug.Log("invalid name!"); return null;
        }
    }

    /// <summary>
    /// Same lookup for scraps; none or an unmapped value logs a message and yields null.
    /// </summary>
    public static string name(Scraps scrap)
    {
        switch (scrap)
        {
            case Scraps.w1_brick: return "world1_scrap_brick";
            case Scraps.w1_vase1: return "world1_scrap_vase1";
            case Scraps.w1_vase2: return "world1_scrap_vase2";
            case Scraps.w1_wheel: return "world1_scrap_wheel";
            case Scraps.w2_box1: return "world2_scrap_box1";
            case Scraps.w2_box2: return "world2_scrap_box2";
            case Scraps.w2_stone: return "world2_scrap_stone";
            case Scraps.w3_barrel_blue: return "world3_scrap_barrel_blue";
            case Scraps.w3_barrel_green: return "world3_scrap_barrel_green";
            case Scraps.w3_barrel_brown: return "world3_scrap_barrel_brown";
            case Scraps.w3_icicle: return "world3_scrap_icicle";
            case Scraps.w3_snow: return "world3_scrap_snow";
            case Scraps.w4_coffin1: return "world4_scrap_coffin1";
            case Scraps.w4_coffin2: return "world4_scrap_coffin2";
            case Scraps.w4_coffin3: return "world4_scrap_coffin3";
            case Scraps.w4_stone: return "world4_scrap_stone";
            case Scraps.scrap1: return "dirt_01";
            case Scraps.scrap2: return "effect1_4";
            case Scraps.scrap3: return "Spark";
            case Scraps.scrap4: return "effect3_2";
            case Scraps.scrap5: return "Sprite0";
            case Scraps.scrap6: return "playrturbo";
            case Scraps.scrap7: return "enemyturbo";
            case Scraps.scrap8: return "dragonturbo";
            case Scraps.w4_egg : return "world4_scrap_egg";
            case Scraps.body: return "world4_scrap_body";
            case Scraps.xu3: return "world2_scrap_box5";
            case Scraps.xu4: return "world2_scrap_box6";
            case Scraps.enemyTurbo1: return "enemyturbo_loc_1_enemy";
            case Scraps.enemyTurbo1Boss: return "enemyturbo_loc_1_enemy_boss";
            case Scraps.enemyTurbo2: return "enemyturbo_loc_2_enemy";
            case Scraps.enemyTurbo2Boss: return "enemyturbo_loc_2_enemy_boss";
            case Scraps.enemyTurbo3: return "enemyturbo_loc_3_enemy";
            case Scraps.enemyTurbo3Boss: return "enemyturbo_loc_3_enemy_boss";
            case Scraps.enemyTurbo4: return "enemyturbo_loc_4_enemy";
            case Scraps.enemyTurbo4Boss: return "enemyturbo_loc_4_enemy_boss";
            case Scraps.enemyTurbo5: return "enemyturbo_loc_5_enemy";
            case Scraps.scrap9: return "world2_scrap_box3";
            case Scraps.scrap10: return "world2_scrap_box4";
            case Scraps.CFX_GasLeak: return "CFX_GasLeak";
            case Scraps.w6_mill: return "world6_scrap_mill";
            default: Debug.Log("invalid name!"); return null;
        }
    }

    /// <summary>
    /// Resolves the explosion's name and asks the singleton to place that object at the given
    /// point.
    /// </summary>
    public static GameObject Animate(Explosion exp, Vector3 position, string layer = null)
    {
        return instance.spawnAtPoint(name(exp), position);
    }


    /// <summary>
    /// Same as the position overload, but hands spawnAtPoint the transform itself.
    /// </summary>
    public static GameObject Animate(Explosion exp, Transform transform, string layer = null)
    {
        return instance.spawnAtPoint(name(exp), transform);
    }

    //------------------------
    //         Scrap
    //------------------------	
    public static GameObject Scrap(Scraps scrap, Vector2 startPosition, float angle, float force, float lifeTime, bool rotate = true, float gravity = 0.1f, string layer = null)
    {
        // Fetches the scrap object by name through the base pool; ScrapCommonLogic then launches
        // it with the given angle, force, lifetime, rotation flag and gravity.
        GameObject scrapObject = instance.GetObject(name(scrap));
        return ScrapCommonLogic.instance.animateScrap(scrapObject, startPosition, angle, force, lifeTime, rotate, gravity);
    }

    /// <summary>
    /// Rocket currently being processed. RocketChecker and RocketsUpdate both overwrite it, which
    /// works because both run one after the other on Unity's main thread.
    /// </summary>
    private FlyingRocket rocket;
    private GameObject puffObject;
    private Vector3 vectorToTarget = new Vector3();
    /// <summary>
    /// Aim offset used when a rocket has no active target: the vector (25, -5) gives a heading of
    /// about -11.3 degrees, slightly below straight right.
    /// </summary>
    private Vector3 farPos = new Vector3(25f, -5f, 0f);
    private Vector3 smokeRand = new Vector3(0, 0, 0);


    /// <summary>
    /// Rockets in flight; an entry is removed once its object is inactive or its lifetime ends.
    /// </summary>
    public List<FlyingRocket> rockets = new List<FlyingRocket>();
    public List<RocketSmoke> lst = new List<RocketSmoke>();

    void Start()
    {
        // The movement coroutine starts once here and then pauses after each physics step.
        StartCoroutine(RocketsUpdate());
    }

    void Update()
    {
        // Rockets are handled before puffs, so a puff spawned this frame is already faded once by
        // SmokeChecker in the same frame.
        RocketChecker();
        SmokeChecker();
    }

    public static void ScrapDirt(Scraps scrap, Vector2 startPosition, float angle, float force, float lifeTime, bool rotate = true, float gravity = 0.1f, string layer = null)
    {
        // Always spawns Scraps.scrap1 with a fixed 2-second scrap lifetime and no rotation; the
        // caller's lifeTime only times the fade in DirtMove.
        GameObject dirt = Scrap(Scraps.scrap1, startPosition, angle, force, 2f, false, gravity);
        // The fade runs on the singleton, so it does not depend on the object that called.
        instance.StartCoroutine(instance.DirtMove(dirt, lifeTime));
    }

    IEnumerator DirtMove(GameObject dirt, float lifeTime)
    {
        // A null dirt object ends the coroutine at once.
        if (dirt != null)
        {
            float scale = 2.5f;
            tk2dSprite sprite = dirt.GetComponent<tk2dSprite>();
            sprite.scale = new Vector2(scale, scale);
            Color color = sprite.color;

            // Packs 1 to 4 get a fixed tint; any other pack keeps the sprite's current color.
            switch (ProgressManager.instance.levels.active_pack)
            {
                case 1: color = new Color(214f / 255f, 116f / 255f, 75f / 255f, 1f); break;
                case 2: color = new Color(130f / 255f, 2f / 255f, 2f / 255f, 1f); break;
                case 3: color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f); break;
                case 4: color = new Color(46f / 255f, 112f / 255f, 79 / 255f, 1f); break;
            }

            sprite.color = color;
            // Elapsed time is measured in real time, so Time.timeScale does not change the fade
            // length.
            float lastTime = Time.realtimeSinceStartup;
            while (true)
            {
                // While delta time is zero the sprite is left untouched, but real time keeps
                // counting toward lifeTime.
                if (Time.deltaTime == 0)
                {
                    yield return null;
                    continue;
                }

                // Elapsed time is counted from the start, not per frame, so each frame's alpha
                // loss grows: with lifeTime 1, a frame at 0.5 s subtracts 0.025 and a frame at 0.9
                // s subtracts 0.045.
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - ((Time.realtimeSinceStartup - lastTime)) / lifeTime / 20f);
                // Scale grows the same way, by elapsed/lifeTime/3 per frame, on top of the
                // starting 2.5.
                scale += ((Time.realtimeSinceStartup - lastTime)) / lifeTime / 3f;
                sprite.scale = new Vector3(scale, scale, scale);
                yield return null;
                // The end check comes after the yield, so one more frame is drawn before the
                // coroutine stops; the dirt object is not hidden here.
                if (Time.realtimeSinceStartup - lastTime >= lifeTime)
                    yield break;
            }
        }
    }

    public void SmokeChecker()
    {
        // The count is cached and decremented on removal, with i stepped back, so the next puff
        // slides into the same index and is not skipped.
        int lstCount = lst.Count;
        for (int i = 0; i < lstCount; i++)
        {
            RocketSmoke puff = lst[i];
            puff.lifeTime -= Time.deltaTime;
            // Alpha shrinks 5% and scale grows 0.15 every frame, so the look depends on frame
            // rate: at 60 fps the 0.5 s life lasts about 30 frames and ends near alpha 0.21 and
            // scale 5.5.
            puff.sprite.color = new Color(1f, 1f, 1f, puff.sprite.color.a * 0.95f);
            puff.sprite.scale += new Vector3(0.15f, 0.15f, 0f);

            if (puff.lifeTime <= 0f)
            {
                puff.smoke.gameObject.SetActive(false);
                lst.Remove(puff);
                i--;
                lstCount--;
            }
        }
    }

    public void RocketChecker()
    {
        int rocketsCount = rockets.Count;
        for (int i = 0; i < rocketsCount; i++)
        {
            rocket = rockets[i];
            // A rocket whose object was deactivated elsewhere is dropped without exploding, using
            // the same index step-back as SmokeChecker.
            if (rocket.transform.gameObject.activeSelf)
            {
                rocket.lifeTime -= Time.deltaTime;

                // When its life ends, the rocket plays the explosion sound, spawns exp1 at its
                // position, and is removed and hidden.
                if (rocket.lifeTime <= 0f)
                {
                    Audio.Play("car_explosion");
                    Animate(Explosion.exp1, rocket.transform.position);
                    rockets.Remove(rocket);
                    i--;
                    rocketsCount--;
                    rocket.transform.gameObject.SetActive(false);
                    continue;
                }

                // A missing target is refilled from the player's weapon module, which may itself
                // be null.
                if (rocket.transformTarget == null)
                    rocket.transformTarget = RaceManager.instance.carController.WeaponModule.Target;
                // Aims at the target when it exists and is active, and otherwise at farPos
                // relative to the rocket.
                vectorToTarget = (rocket.transformTarget != null && rocket.transformTarget.gameObject.activeSelf ? rocket.transformTarget.position : rocket.transform.position + farPos) - rocket.transform.position;
                // The stored rotation turns toward the target's angle about the Z axis at a rate
                // set by angularSpeed; it reaches the transform only in RocketsUpdate.
                rocket.rotation = Quaternion.Slerp(rocket.rotation,
                Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg, Vector3.forward),
                Time.deltaTime * rocket.angularSpeed);


                // Uses the fixed timestep because RocketsUpdate applies the step once per physics
                // step. The 2/lifeTime factor speeds the rocket up as it ages: speed 10 and
                // fixedDeltaTime 0.02 give 0.2 units per step at lifeTime 2 and 0.8 at 0.5.
                rocket.step = rocket.transform.right * rocket.speed * Time.fixedDeltaTime * (2f / rocket.lifeTime);

                // One smoke puff is requested per rocket per frame; a null result just skips the
                // puff.
                puffObject = GetObject(name(Scraps.scrap4));
                if (puffObject != null)
                {
                    // Random.Range with the bounds reversed still yields an offset between -0.4
                    // and 0.4.
                    smokeRand.x = UnityEngine.Random.Range(0.4f, -0.4f);
                    smokeRand.y = UnityEngine.Random.Range(0.4f, -0.4f);
                    puffObject.transform.position = rocket.transform.position + smokeRand;
                    puffObject.SetActive(true);
                    lst.Add(new RocketSmoke(puffObject.transform));
                }
            }
            else
            {
                rockets.Remove(rocket);
                i--;
                rocketsCount--;
                continue;
            };
        }
    }

    /// <summary>
    /// After each physics step, every active rocket moves by its latest step and takes its steered
    /// rotation; inactive ones are skipped here and removed by RocketChecker.
    /// </summary>
    IEnumerator RocketsUpdate()
    {
        while (true)
        {
            int rocketsCount = rockets.Count;
            for (int i = 0; i < rocketsCount; i++)
            {
                rocket = rockets[i];
                if (rocket.transform.gameObject.activeSelf)
                {
                    rocket.transform.position += rocket.step;
                    rocket.transform.rotation = rocket.rotation;
                    // A target whose name lacks Car_Player is refreshed from the weapon module on
                    // every step, while a Car_Player target is kept.
                    if (rocket.transformTarget != null && !rocket.transformTarget.name.Contains("Car_Player"))
                        rocket.transformTarget = RaceManager.instance.carController.WeaponModule.Target;
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
