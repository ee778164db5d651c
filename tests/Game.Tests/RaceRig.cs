/*
 * Sets up a playable race for tests. Build starts a new run through TestHost, writes the chosen
 * pack, level and car into ProgressManager, registers the prefab templates, and hooks scene
 * loading so that every load of a race scene calls BuildScene and then the caller's scene
 * callback. BuildScene overwrites the static Camera, Start, Finish, Ground and Manager fields on
 * each load, so they always point at the objects of the latest load. Fill and Make use reflection
 * to give HUD and window components child objects for their empty serialized fields. Hit builds a
 * contact record that tests can hand to collision handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static TestHost;

// Builds a race scene "{pack}_{level}" as the editor holds it (camera, start, finish, RaceManager,
// effects pool, parallax colours) and registers the prefabs the race code loads: "Car_Player_{n}",
// "Car_Enemy_{pack}_{type}", "CanvasHUD", "CanvasWindow", "NumberCarPosition", "AIHealthBar",
// "Parallax" with its "world_{loc}_{n}" layers, pickups, "RocketItem", "Shadow", "smoke_03".
public static class RaceRig
{
    /// <summary>
    /// The finish line's x position; Start stays at the origin, so a race covers 300 units along x.
    /// </summary>
    public const float FinishX = 300f;

    /// <summary>
    /// Each BuildScene call reassigns these, so references taken before a reload still point at the
    /// previous load's objects.
    /// </summary>
    public static GameObject Camera, Start, Finish, Ground;
    public static RaceManager Manager;

    // A new run (TestHost.Fresh) that selects the level and car, registers the prefabs and
    // loads the scene (its objects are built again on every load of a race scene, as for a restart).
    // scene adds the level's own objects (hills, pickups, mechanisms) to each load.
    public static RaceManager Build(int pack = 1, int level = 2, int car = 0, Action<ProgressManager> progress = null, Action scene = null)
    {
        TestHost.Fresh();
        var p = ProgressManager.instance;
        // The casts to byte mean pack and level must lie in 0–255; larger values wrap around.
        p.levels.active_pack = (byte)pack;
        p.levels.active_level = (byte)level;
        p.game.activeCar = car;
        // The callback runs after the defaults are written, so it can override the level or the
        // car.
        progress?.Invoke(p);
        RegisterPrefabs();
        // The handler is added again on every Build call and picks out race scenes by their name
        // alone.
        EngineHost.SceneLoading += name =>
        {
            // "1_2" passes: it is longer than two characters, starts with a digit and has '_'
            // second. "Menu" fails, and so does "12_3", because its second character is '2'. Only
            // single-digit packs get a scene built.
            if (name.Length > 2 && char.IsDigit(name[0]) && name[1] == '_')
            {
                BuildScene();
                scene?.Invoke();
            }
        };
        // The default arguments give the scene name "1_2". Manager is whatever BuildScene last
        // stored.
        Application.LoadLevel(pack + "_" + level);
        return Manager;
    }

    // Runs frames until the countdown is over and the race has started (state Race).
    public static void RunToStart() =>
        TestHost.RunUntil(() => Manager.isStarted && GameManager.instance.currentState == GameManager.gameState.Race, 12f);

    public static void BuildScene()
    {
        // Start and Finish are given tags as well as names, so they can be found either way.
        Camera = new GameObject("Main Camera");
        Camera.tag = "MainCamera";
        Camera.AddComponent<Camera>();
        Camera.transform.position = new Vector3(0, 0, -10);
        Start = new GameObject("Start") { tag = "Start" };
        Finish = new GameObject("Finish") { tag = "Finish" };
        Finish.transform.position = new Vector3(FinishX, 0, 0);
        // The level's ground: flat at y = 0, hit by every downward ray from above.
        var ground = Ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        var edge = ground.AddComponent<EdgeCollider2D>();
        // Raycasts are answered with a hit only for a ray pointing down whose origin lies between
        // y = 0 and the ray length and whose mask includes the Ground layer. For example, origin
        // (5, 3) with distance 10 hits at (5, 0), while origin (5, 12) with distance 10 returns no
        // hit. The hit point keeps the origin's x and ignores any sideways part of the direction.
        Physics2D.RaycastAnswer = (origin, dir, distance, mask) =>
            dir.y < 0 && origin.y >= 0 && origin.y <= distance && (mask & (1 << ground.layer)) != 0
                ? new RaycastHit2D { point = new Vector2(origin.x, 0), collider = edge } : default;
        new GameObject("Pool").AddComponent<Pool>();
        var colors = new GameObject("CollorForParallax").AddComponent<CollorForParallax>();
        // There are seven entries, one for each location 1–7 registered in RegisterPrefabs. Every
        // colour depends on the index, so tests can tell which entry was used: entry 3 has
        // ColorLvl1Top (0.3, 0, 0).
        colors.Location = new CollorForParallax.LocationColors[7];
        for (int i = 0; i < colors.Location.Length; i++)
            colors.Location[i] = new CollorForParallax.LocationColors
            {
                ColorLvl1Top = new Color(0.1f * i, 0, 0), ColorLvl2Botom = new Color(0.1f * i, 0.5f, 0),
                ColorBoss1Top = new Color(0, 0.1f * i, 0), ColorBoss2Botom = new Color(0.5f, 0.1f * i, 0),
                ColorArena1Top = new Color(0, 0, 0.1f * i), ColorArena2Botom = new Color(0, 0.5f, 0.1f * i),
                ColorChal1Top = new Color(1, 1, 0.1f * i), ColorChal2Botom = new Color(1, 0.1f * i, 1),
            };
        var rm = new GameObject("RaceManager");
        // RaceManager is added to an inactive object and activated only once the camera, start,
        // finish, ground, pool and colours exist. Under Unity's rule, Awake waits until the object
        // is activated.
        rm.SetActive(false);
        Manager = rm.AddComponent<RaceManager>();
        rm.SetActive(true);
    }

    public static void RegisterPrefabs()
    {
        // The flag stays set only while templates are being built; the finally block clears it
        // even if one of the builders throws.
        EngineHost.MakingTemplates = true;
        try
        {
            // This registers player cars 0–4, so the car argument of Build must fall in that
            // range.
            for (int n = 0; n < 5; n++) EngineHost.RegisterPrefab("Car_Player_" + n, PlayerCar(n));
            // There are 6 packs with 3 types each, 18 enemy templates in all; type 3 becomes a
            // boss in EnemyCar.
            for (int pack = 1; pack <= 6; pack++)
                for (int type = 1; type <= 3; type++)
                    EngineHost.RegisterPrefab("Car_Enemy_" + pack + "_" + type, EnemyCar(pack, type));
            EngineHost.RegisterPrefab("CanvasHUD", Hud());
            EngineHost.RegisterPrefab("CanvasWindow", Windows());
            EngineHost.RegisterPrefab("NumberCarPosition", Label());
            EngineHost.RegisterPrefab("AIHealthBar", HealthBar());
            EngineHost.RegisterPrefab("Parallax", Parallax());
            for (int loc = 1; loc <= 7; loc++)
                foreach (var layer in new[] { "1", "2", "3", "3_1", "3_2" })
                {
                    string path = "world_" + loc + "_" + layer;
                    EngineHost.RegisterPrefab(path, new Texture2D(4, 4) { name = path });
                    // Each path is registered twice, once as a texture and once as a sprite, so a
                    // lookup of either kind finds it.
                    EngineHost.RegisterPrefab(path, new Sprite { name = path });
                }
            foreach (Boosts.enBoost type in Enum.GetValues(typeof(Boosts.enBoost)))
                EngineHost.RegisterPrefab(type == Boosts.enBoost.Coin ? "Coin" : type.ToString(), Pickup(type));
            EngineHost.RegisterPrefab(Car2DWeaponModuleBase.RocketPrefab, Rocket());
            EngineHost.RegisterPrefab("Shadow", Sprite("Shadow", "shadow"));
            EngineHost.RegisterPrefab("effect3_2", Sprite("effect3_2", "smoke"));
            EngineHost.RegisterPrefab("dirt_01", Sprite("dirt_01", "dirt"));
            // The smoke template has a particle system and a mesh renderer but no sprite.
            var smoke = new GameObject("smoke_03");
            smoke.AddComponent<ParticleSystem>();
            smoke.AddComponent<MeshRenderer>();
            EngineHost.RegisterPrefab("smoke_03", smoke);
        }
        finally { EngineHost.MakingTemplates = false; }
    }

    // A sprite collection holding every sprite name the skins switch to.
    public static tk2dSpriteCollectionData Collection()
    {
        // This yields 48 part names ("body_0.0" to "wheel_7.2") and 12 paint names ("paint_0.0.0"
        // to "paint_2.3.0"), 60 in all.
        var names = new List<string>();
        foreach (var part in new[] { "body", "wheel" })
            for (int t = 0; t < 8; t++)
                for (int s = 0; s < 3; s++) names.Add(part + "_" + t + "." + s);
        for (int f = 0; f < 3; f++)
            for (int p = 0; p < 4; p++) names.Add("paint_" + f + "." + p + ".0");
        var c = new tk2dSpriteCollectionData { name = "cars" };
        c.spriteDefinitions = names.ConvertAll(n => new tk2dSpriteDefinition { name = n }).ToArray();
        return c;
    }

    /// <summary>
    /// With a null collection the sprite is set by its name only. The car builders pass a
    /// collection; the pickups, rocket, shadow and effects do not.
    /// </summary>
    static tk2dSprite SpriteOn(GameObject go, string sprite, tk2dSpriteCollectionData collection = null)
    {
        go.AddComponent<MeshRenderer>();
        var s = go.AddComponent<tk2dSprite>();
        s.Collection = collection;
        s.SetSprite(sprite);
        return s;
    }

    static GameObject Sprite(string name, string sprite)
    {
        var go = new GameObject(name);
        SpriteOn(go, sprite);
        return go;
    }

    // Body with two wheels on wheel joints: "Body0" (sprite and collider) is the damageable part,
    // "Player" is the pilot.
    static GameObject Car(string name, string tag, string childTag, tk2dSpriteCollectionData collection, out tk2dSprite body, out List<tk2dSprite> wheels)
    {
        // The root holds the Rigidbody2D. Each wheel has its own rigidbody and is tied to the root
        // by a WheelJoint2D added to the root. The rear wheel is added first, so both the wheels
        // list and the joints run rear then front.
        var car = new GameObject(name) { tag = tag };
        car.AddComponent<Rigidbody2D>();
        body = SpriteOn(Go("Body0", car.transform), "body_0.0", collection);
        body.gameObject.tag = childTag;
        body.gameObject.AddComponent<PolygonCollider2D>();
        wheels = new List<tk2dSprite>();
        foreach (var (wheelName, x) in new[] { ("RearWheel", -1.5f), ("FrontWheel", 1.5f) })
        {
            var wheel = Go(wheelName, car.transform);
            // The wheels sit at x = ±1.5 and one unit below the body's origin.
            wheel.transform.localPosition = new Vector3(x, -1, 0);
            wheel.tag = childTag;
            wheel.AddComponent<CircleCollider2D>();
            wheel.AddComponent<Rigidbody2D>();
            wheel.AddComponent<WheelComponent>();
            wheels.Add(SpriteOn(wheel, "wheel_0.0", collection));
            car.AddComponent<WheelJoint2D>().connectedBody = wheel.GetComponent<Rigidbody2D>();
        }
        Go("Player", car.transform);
        return car;
    }

    public static GameObject PlayerCar(int n)
    {
        // Each call to Collection creates a new instance, so no two cars share a sprite
        // collection.
        var car = Car("Car_Player_" + n, "CarMain", "CarMainChild", Collection(), out var body, out var wheels);
        car.AddComponent<Car2DController>();
        var skin = car.AddComponent<NEWCar2DSkinerModule>();
        skin.BodySkin.BodySprites = body;
        skin.WheelSkin.WheelsSprites = wheels;
        skin.TurboSkin.TurboSprite = SpriteOn(Go("Turbo", car.transform), "turbo_0");
        for (int i = 0; i < 3; i++) skin.engineSkin.EngineSprites.Add(SpriteOn(Go("Engine" + i, car.transform), "engine_" + i));
        skin.AbsorsesSkin.AbsorsesSprites = SpriteOn(Go("Absorber", car.transform), "absorber_0");
        // The names come out as "ram_000", "ram_100", "ram_200" and "ram_300".
        for (int i = 0; i < 4; i++) skin.TuningSkin.TuningSprites.Add(SpriteOn(Go("Ram" + i, car.transform), "ram_" + i + "00"));
        // The paint sprite uses the body's collection, which holds the "paint_f.p.0" names.
        skin.PaintsSkin.PaintsSprites = SpriteOn(Go("Paint", car.transform), "paint_0.0.0", body.Collection);
        // The paint layer starts hidden.
        skin.PaintsSkin.PaintsSprites.GetComponent<Renderer>().enabled = false;
        skin.RocketSkin.WeaponSprite = SpriteOn(Go("Weapon", car.transform), "weapon_0");
        return car;
    }

    public static GameObject EnemyCar(int pack, int type)
    {
        // The root and its parts share the "CarEnemy" tag. The wheel sprites are not kept, because
        // only the body is skinned.
        var car = Car("Car_Enemy_" + pack + "_" + type, "CarEnemy", "CarEnemy", Collection(), out var body, out _);
        var ai = car.AddComponent<Car2DAIController>();
        ai.SkinerModule.BodySkin.BodySprites = body;
        ai.Radius = 15;
        ai.isBoss = type == 3;
        // MaxSpeed is 1100, 1200 or 1300 for types 1, 2 and 3, so the boss is the fastest.
        ai.EngineModule.MaxSpeed = 1000 + 100 * type;
        ai.EngineModule.Torque = 800;
        ai.SuspensionModule.BodyMass = 2;
        ai.SuspensionModule.WheelMass = 0.5f;
        ai.SuspensionModule.WheelsFriction = 1;
        ai.SuspensionModule.RotationAcceleration = 40;
        ai.HealthModule.MaxValue = 50;
        ai.HealthModule.Value = 50;
        ai.Turbo.Power = 15;
        ai.Turbo.barrel.MaxValue = 100;
        ai.Turbo.barrel.Value = 100;
        ai.Turbo.barrel.UsageValue = 1;
        ai.Turbo.barrel.RestoreTime = 5;
        ai.Turbo.barrel.Restore = true;
        ai.WeaponModule.barrel.MaxValue = 2;
        ai.WeaponModule.barrel.Value = 2;
        ai.WeaponModule.dmg = 10;
        ai.WeaponModule.Speed = 20;
        ai.WeaponModule.FlyTime = 3;
        return car;
    }

    static GameObject HealthBar()
    {
        var bar = new GameObject("AIHealthBar");
        foreach (var part in new[] { "line", "frame" })
        {
            var s = Go(part, bar.transform).AddComponent<tk2dSlicedSprite>();
            // The sprites are named "health_line" and "health_frame".
            s.SetSprite("health_" + part);
        }
        return bar;
    }

    static GameObject Label()
    {
        // A RectTransform is given at creation so that the label is a UI object from the start.
        var go = new GameObject("NumberCarPosition", typeof(RectTransform));
        go.AddComponent<Text>();
        go.AddComponent<NumberCarPosition>();
        return go;
    }

    static GameObject Pickup(Boosts.enBoost type)
    {
        var go = new GameObject(type.ToString());
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        // The sprite name is the lower-cased enum name, so Coin becomes "coin".
        SpriteOn(go, type.ToString().ToLower());
        go.AddComponent<Boosts>().BoostType = type;
        return go;
    }

    static GameObject Rocket()
    {
        var go = new GameObject(Car2DWeaponModuleBase.RocketPrefab);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        SpriteOn(go, "rocket_1");
        go.AddComponent<RocketScript>();
        // The rocket template is stored inactive.
        go.SetActive(false);
        return go;
    }

    // Three layers whose textures end in their layer key, and the planet.
    static GameObject Parallax()
    {
        var go = new GameObject("Parallax");
        var system = go.AddComponent<ParallaxSystem>();
        system.DecorSpeed = new Vector2(10, 1);
        var holder = Go("Layers", go.transform);
        // Layers 1-3 have their "world_{loc}_{n}" art registered below; layer 4 has none.
        for (int i = 1; i <= 4; i++)
        {
            // The first layer is named "gradient" and the others "layer2" to "layer4". Their
            // speeds are (10, 1), (20, 1), (30, 1) and (40, 1).
            var layer = Go(i == 1 ? "gradient" : "layer" + i, holder.transform);
            var r = layer.AddComponent<SpriteRenderer>();
            r.material.mainTexture = new Texture2D(4, 4) { name = "bg_" + i };
            system.ParallaxParts.Add(new ParallaxSystem.ParallaxPart { Parallax = r, Speed = new Vector2(10 * i, 1) });
        }
        system.Planet = Go("Planet", go.transform);
        system.Planet.AddComponent<SpriteRenderer>();
        return go;
    }

    // The race HUD: InterfaceModel and InterfaceView with every part the view names (the bonus
    // messages under a UI holder), the control
    // buttons (ControllsMessenger), the health/turbo/rocket labels and the progress sliders.
    public static GameObject Hud()
    {
        var hud = new GameObject("CanvasHUD", typeof(RectTransform));
        Go("HudCamera", hud.transform).AddComponent<Camera>();
        var view = hud.AddComponent<InterfaceView>();
        hud.AddComponent<InterfaceModel>().view = view;
        // massagesParent is set before Fill, so Fill sees it as non-empty and leaves it in place.
        view.massagesParent = Go("massagesParent", hud.transform, typeof(RectTransform)).transform;
        Fill(view);
        // StartCountPanel and ReviveForUi are objects that Fill has just made, so these lines must
        // follow Fill(view).
        view.StartCountPanel.AddComponent<Animation>();
        view.ReviveForUi.Window.SetActive(false);
        var panel = view.InterfacePanel;
        // Filling the label and control components on InterfacePanel makes their children sit
        // under the panel.
        Fill(panel.AddComponent<LablesControll>());
        var controls = panel.AddComponent<ControllsMessenger>();
        Fill(controls);
        // Fill gives empty button arrays four made elements, and these lines then rename them
        // "Left" and "Right".
        foreach (var b in controls.rotateLeft) b.gameObject.name = "Left";
        foreach (var b in controls.rotateRight) b.gameObject.name = "Right";
        var positions = panel.AddComponent<CarsPositionsControll>();
        positions._progressSlider = Slider(panel, "ProgressSlider");
        positions._enemySlider = Slider(panel, "EnemySlider");
        return hud;
    }

    static Slider Slider(GameObject parent, string name)
    {
        var go = Go(name, parent.transform);
        var slider = go.AddComponent<Slider>();
        var holder = go.AddComponent<CarsPositionsEnemyHolder>();
        // Each slider carries an alive marker with an Image, a dead marker that starts hidden, and
        // a "pbr" child.
        holder.ObjAlive = Go("Alive", go.transform);
        holder.ObjAlive.AddComponent<Image>();
        holder.ObjDead = Go("Dead", go.transform);
        holder.ObjDead.SetActive(false);
        Go("pbr", go.transform);
        return slider;
    }

    public static GameObject Windows()
    {
        var go = new GameObject("CanvasWindow", typeof(RectTransform));
        var windows = go.AddComponent<CanvasWindows>();
        Fill(windows);
        // This object comes from Fill and is switched off after it.
        windows.watchAdBoosterAnimator.gameObject.SetActive(false);
        // This adds five location children, "Location1" to "Location5".
        for (int i = 0; i < 5; i++) windows.LocationsImages.Add(Go("Location" + (i + 1), go.transform));
        return go;
    }

    // Gives every empty object field of a component (and of its nested serializable classes) its
    // own child object, as the editor's prefab holds; game components made so are filled too, and
    // an interfacesLocalizator gets each word key named after its field.
    public static void Fill(Component c) => Fill(c, c, c.gameObject, 0);

    static void Fill(object target, Component owner, GameObject parent, int depth)
    {
        // The loop walks the class chain, reading declared fields at each level, and stops at
        // MonoBehaviour so that Unity's own base fields are skipped. It only touches fields that
        // are public or marked SerializeField.
        for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                var type = f.FieldType;
                var value = f.GetValue(target);
                // Only null strings get the field name; strings that already hold a value, even an
                // empty one, are left as they are.
                if (type == typeof(string) && target is interfacesLocalizator && value == null)
                    f.SetValue(target, f.Name);
                else if (Makeable(type) && (value == null || (value is UnityEngine.Object o && !o)))
                    f.SetValue(target, Make(type, parent, f.Name, depth));
                else if (type.IsArray && Makeable(type.GetElementType()))
                {
                    var a = (Array)value;
                    // A null or empty array is replaced by four slots. Null slots get children
                    // named after the field plus their index, for example "buttons0" to
                    // "buttons3".
                    if (a == null || a.Length == 0) a = Array.CreateInstance(type.GetElementType(), 4);
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null) a.SetValue(Make(type.GetElementType(), parent, f.Name + i, depth), i);
                    f.SetValue(target, a);
                }
                else if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(RaceManager).Assembly
                         && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type) && depth < 3)
                {
                    if (value == null) f.SetValue(target, value = Activator.CreateInstance(type));
                    Fill(value, owner, parent, depth + 1);
                }
            }
    }

    /// <summary>
    /// Abstract component types are excluded because they cannot be added; Transform counts as
    /// makeable.
    /// </summary>
    static bool Makeable(Type type) => type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);

    static object Make(Type type, GameObject parent, string name, int depth)
    {
        var go = Go(name, parent.transform);
        if (type == typeof(GameObject)) return go;
        // A Transform field gets the new child's own transform rather than a second component.
        if (type == typeof(Transform)) return go.transform;
        var c = go.AddComponent(type);
        // Only game-assembly components are filled further. Starting from Fill at depth 0, filling
        // reaches depth 3; components made at depth 3 are left empty.
        if (type.Assembly == typeof(RaceManager).Assembly && depth < 3) Fill(c, c, go, depth + 1);
        return c;
    }

    // What the physics sends on a contact: the other body's collider, the impact speed, one point.
    public static Collision2D Hit(GameObject other, float speed, Vector2 point = default)
    {
        // The impact speed lies along x. The single contact point defaults to the origin.
        return new Collision2D
        {
            collider = other.GetComponent<Collider2D>(),
            rigidbody = other.GetComponent<Rigidbody2D>(),
            relativeVelocity = new Vector2(speed, 0),
            contacts = new[] { new ContactPoint2D { point = point } },
        };
    }
}
