/*
 * Drives whole races through RaceRig and the EngineHost frame stepper. Each fact builds a level,
 * steps frames or game seconds, then asserts on the player's Car2DController modules, the rivals,
 * the camera, the parallax and the HUD. The helpers read RaceManager.instance afresh on every
 * call, so after a second build (the tutorial and ghost cases) they follow the newer race. Driving
 * checks first call RaceRig.RunToStart, because before the start the engine, turbo, rockets and
 * rotation do nothing, as the controls fact asserts. Every fact ends by requiring
 * EngineHost.Exceptions to be empty, which catches errors thrown inside engine callbacks that no
 * assert looks at.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// A property, not a stored field, so it always returns the car of whichever race was built
    /// last, such as the tutorial race in the first fact.
    /// </summary>
    static Car2DController Player => RaceManager.instance.carController;

    /// <summary>
    /// Keeps the carTransforms entries that carry a Car2DAIController and drops the rest, in
    /// carTransforms order; with 3 cars in level 1-5 this yields the 2 rivals, and index 0 is the
    /// first spawned one.
    /// </summary>
    static Car2DAIController[] Enemies() => RaceManager.instance.carTransforms
        .Select(t => t.GetComponent<Car2DAIController>()).Where(a => a != null).ToArray();

    /// <summary>
    /// Wheel joints under the car; their motor speed and maxMotorTorque show whether the car idles,
    /// drives or brakes.
    /// </summary>
    static WheelJoint2D[] Joints(Component car) => car.GetComponentsInChildren<WheelJoint2D>();

    [Fact]
    public void RaceSetupSpawnsHudPlayerEnemiesCameraActivatorAndParallax()
    {
        // Kept so their activeSelf can be checked once the activator has run: one coin lies near
        // the start at x 12, the other far off at x 250.
        var coins = new System.Collections.Generic.List<GameObject>();
        // Level 1-5 with car 0; the upgrade edits in the first callback must reach the car before
        // its modules read them, as the module asserts below depend on it, and the second callback
        // fills the scene before the race setup scans it.
        RaceRig.Build(1, 5, 0, p =>
        {
            p.Car.armorActLev = 2;
            p.Car.engineActLev = 1;
            p.Car.nitroActLev = 1;
            p.Car.activeWeapon = 2;
            p.Car.activeColor = 3;
        }, () =>
        {
            // Two tagged boxes: after setup the Objects_Hard box is gone and the Objects_Easy box
            // remains, as the GameObject.Find asserts below show.
            new GameObject("Hard box") { tag = "Objects_Hard" };
            new GameObject("Easy box") { tag = "Objects_Easy" };
            foreach (float x in new[] { 12f, 250f })
            {
                coins.Add(Object.Instantiate(Resources.Load<GameObject>("Coin")));
                coins[coins.Count - 1].transform.position = new Vector3(x, 2, 0);
            }
        });
        // Two frames let the race setup finish before anything is read.
        EngineHost.Frames(2);

        var rm = RaceManager.instance;
        Assert.NotNull(InterfaceModel.instance);
        // The player's car spawns 3 units above the start marker.
        Assert.Equal(RaceRig.Start.transform.position + new Vector3(0, 3, 0), Player.transform.position);
        // CarStartValue_0 and CarSettings0: Health[1], Engine[0], Turbo[0], Rockets[1].
        Assert.Equal(140, Player.HealthModule.MaxValue);
        Assert.Equal(1650, Player.EngineModule.MaxSpeed);
        Assert.Equal(110, Player.TurboModule.barrel.Value);
        Assert.Equal(3, Player.WeaponModule.barrel.Value);
        Assert.Equal(40, Player.WeaponModule.dmg);
        // The body tint must equal this colour for activeColor 3; the Color32 to Color cast makes
        // the comparison exact.
        Assert.Equal((Color)new Color32(87, 127, 221, 255), Player.SkinerModule.BodySkin.BodySprites.color);
        // Before the start the engine is off and every joint keeps its motor on at speed 0, which
        // holds the car in place.
        Assert.True(Player.EngineModule.Enabled == false && Joints(Player).All(j => j.useMotor && j.motor.motorSpeed == 0));

        // Level 1-5: enemies "1_2,2_2", 8 apart, difficulty 2 - 1 = 1.
        var enemies = Enemies();
        // Clone names follow the level's enemy list in carTransforms order.
        Assert.Equal(new[] { "Car_Enemy_1_1(Clone)", "Car_Enemy_1_2(Clone)" }, enemies.Select(e => e.name));
        // With the stated spacing of 8, the second rival stands at x 18.
        Assert.Equal(18, enemies[1].transform.position.x);
        // Difficulty 1 adds 10%: a base torque of 800 becomes 880, compared to 3 decimals because
        // of float rounding.
        Assert.Equal(800 * 1.1f, enemies[0].EngineModule.Torque, 3);
        // Player plus two rivals; one position label is created per car.
        Assert.Equal(3, rm.totalCars);
        Assert.Equal(3, InterfaceModel.instance.view.FORNUMBER.GetComponentsInChildren<NumberCarPosition>().Length);
        Assert.Equal(rm.finish, RaceRig.Finish.transform);

        // The camera follows the race's car, and AIMove sits on the main camera too.
        Assert.Same(rm.car, Camera.main.GetComponent<CarFollow>().car);
        Assert.NotNull(Camera.main.GetComponent<AIMove>());
        // The activator was created with a range of 3.
        Assert.Equal(3, ObjectsActivator.activator.Range);
        Assert.Null(GameObject.Find("Hard box"));
        Assert.NotNull(GameObject.Find("Easy box"));
        // Only the coin at x 12 is left active; the one at x 250 is out of the activator's range.
        Assert.Equal(new[] { true, false }, coins.Select(c => c.activeSelf));
        var parallax = Object.FindObjectOfType<ParallaxSystem>();
        Assert.Same(Camera.main.transform, parallax.transform.parent);
        // The second parallax layer shows the sprite set for pack 1.
        Assert.Equal("world_1_2(Clone)", parallax.ParallaxParts[1].Parallax.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(EngineHost.Exceptions);

        // A tutorial level starts with empty nitro and rockets.
        RaceRig.Build(1, 1, 0, null, () => new GameObject("Tutorial").AddComponent<TutorialInterface>());
        EngineHost.Frame();
        Assert.Equal(0, Player.TurboModule.barrel.Value);
        Assert.Equal(0, Player.WeaponModule.barrel.Value);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RaceStartsOnceTheGameIsInRace()
    {
        var rm = RaceRig.Build();
        EngineHost.Frames(3);
        Assert.Equal(GameManager.gameState.ToDoList, GameManager.instance.currentState);
        Assert.False(rm.isStarted);

        // Starting turns on the controller, engine and turbo and begins the ghost recording.
        RaceRig.RunToStart();
        Assert.True(rm.isStarted);
        Assert.True(Player.Enabled && Player.EngineModule.Enabled && Player.TurboModule.Enabled);
        Assert.True(Player.GhostModule.isWrite);
        // One frame after the start every joint motor runs at minus MaxSpeed; negative motor speed
        // drives the car forward here.
        EngineHost.Frame();
        Assert.All(Joints(Player), j => Assert.Equal(-Player.EngineModule.MaxSpeed, j.motor.motorSpeed));
        // timeElapsed grows by exactly one EngineHost.FixedStep per frame: 10 frames add 10 ×
        // FixedStep.
        float t = rm.timeElapsed;
        EngineHost.Frames(10);
        Assert.Equal(t + 10 * EngineHost.FixedStep, rm.timeElapsed, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DrivingFollowsKeysButtonsAndTurbo()
    {
        RaceRig.Build();
        RaceRig.RunToStart();
        // The body's angular and linear velocity show what the inputs did; the buttons come from
        // the scene's ControllsMessenger.
        var body = Player.GetComponent<Rigidbody2D>();
        var controls = Object.FindObjectOfType<ControllsMessenger>();
        var labels = LablesControll.instance;

        // Keys: the horizontal axis turns the body, LeftShift burns nitro and pushes, Space fires.
        Input.SetAxis("Horizontal", 1);
        EngineHost.Frames(5);
        Assert.True(body.angularVelocity < 0);
        Input.SetAxis("Horizontal", 0);
        // The spin is reset so the nitro check starts from rest.
        body.angularVelocity = 0;
        Input.SetKey(KeyCode.LeftShift, true);
        EngineHost.Frames(10);
        Assert.True(body.velocity.x > 0);
        // From a full 100, 10 frames of nitro must leave 85 to 95, so the burn is between 0.5 and
        // 1.5 a frame.
        Assert.InRange(Player.TurboModule.barrel.Value, 85, 95);
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Space, false);
        // A single Space frame fires one rocket: 3 becomes 2.
        Assert.Equal(2, Player.WeaponModule.barrel.Value);

        // The on-screen buttons drive the same inputs.
        controls.rotateLeft[0].OnPointerDown(null);
        EngineHost.Frames(5);
        Assert.True(body.angularVelocity > 0);
        controls.rotateLeft[0].OnPointerUp(null);
        // Releasing the button clears rotationUse at once, without a frame in between.
        Assert.Equal(0, Player.rotationUse);
        // Five held frames then three released frames must burn 4 to 8 nitro, and isUsed must be
        // false after release, so burning stops when the button is let go.
        float nitro = Player.TurboModule.barrel.Value;
        controls.buttonsTurbo[0].OnPointerDown(null);
        EngineHost.Frames(5);
        controls.buttonsTurbo[0].OnPointerUp(null);
        EngineHost.Frames(3);
        Assert.InRange(Player.TurboModule.barrel.Value, nitro - 8, nitro - 4);
        Assert.False(Player.TurboModule.isUsed);
        // A second of game time passes before the on-screen rocket button fires the next shot: 2
        // becomes 1.
        EngineHost.RunSeconds(1);
        controls.buttonsRocket[0].OnPointerDown(null);
        EngineHost.Frame();
        Assert.Equal(1, Player.WeaponModule.barrel.Value);

        // The brake holds the wheels whatever the throttle.
        Player.EngineModule.Break(true);
        EngineHost.Frames(2);
        Assert.All(Joints(Player), j => Assert.True(j.useMotor && j.motor.motorSpeed == 0 && j.motor.maxMotorTorque == Player.EngineModule.BrakeTorque));

        // Above the speed cap (70) on a slope each body's horizontal speed is cut to the cap; a slower one keeps its own.
        var wheel = Player.WheelsRigitbodies()[0];
        body.velocity = new Vector2(80, 60);
        wheel.velocity = new Vector2(30, 40);
        EngineHost.Frame();
        Assert.Equal(70, body.velocity.x, 3);
        Assert.Equal(30, wheel.velocity.x, 3);

        // The HUD shows nitro as a fraction of 100, so 90 nitro fills 0.9; the rocket label shows
        // the one rocket left and health is untouched, so its bar is full.
        Assert.Equal(Player.TurboModule.barrel.Value / 100f, labels.TurboSlider.fillAmount, 3);
        Assert.Equal("1", labels.RocketsLable.text);
        Assert.Equal(1, labels.HealthSlider.fillAmount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OpponentsDriveAtTheirDifficultyParkWakeAndUseTurboAndRockets()
    {
        // Level 1-10; six frames before the start let the rivals near the camera be woken.
        RaceRig.Build(1, 10);
        EngineHost.Frames(6);
        var ai = Enemies()[0];
        // The second rival has no turbo scrap: Pool.Scrap answers null for it.
        var bare = Enemies()[1];
        // The assert on bare below shows that it still burns nitro and drives forward without a
        // scrap.
        bare.Turbo.turboScrap = Pool.Scraps.none;
        // Woken before the start: shown, braked, idle.
        Assert.True(ai.gameObject.activeSelf && !ai.Enabled);
        Assert.All(Joints(ai), j => Assert.Equal(0, j.motor.motorSpeed));

        RaceRig.RunToStart();
        EngineHost.Frames(5);
        // Level 1-10: difficulty 3 - 1 = 2: +20% torque and push, +6 health.
        Assert.True(ai.Enabled);
        // 800 × 1.2 = 960.
        Assert.Equal(960, ai.EngineModule.Torque, 3);
        // 18 is the base push raised by 20%, which puts the base at 15.
        Assert.Equal(18, ai.Turbo.Power, 3);
        // 56 is the base 50 plus 6.
        Assert.Equal(56, ai.HealthModule.MaxValue);
        // Every joint of the woken rival runs at -1100.
        Assert.All(Joints(ai), j => Assert.Equal(-1100, j.motor.motorSpeed));
        // A full nitro barrel is burnt at once; rockets fly at the player within the radius.
        Assert.True(ai.Turbo.isUsed && ai.Turbo.barrel.Value < 100);
        Assert.True(ai.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.True(bare.Turbo.isUsed && bare.GetComponent<Rigidbody2D>().velocity.x > 0);
        // The first rival has fired its whole barrel and two rockets are in the scene.
        Assert.Equal(0, ai.WeaponModule.barrel.Value);
        Assert.Equal(2, Object.FindObjectsOfType<RocketScript>().Length);
        // Behind the player it drives 15% faster.
        ai.transform.position = new Vector3(-10, 4, 0);
        EngineHost.Frame();
        // 1100 × 1.15 = 1265, compared to one decimal.
        Assert.All(Joints(ai), j => Assert.Equal(-1265, j.motor.motorSpeed, 1));

        // Far from the camera it is parked high above the track and creeps on; near it again it
        // is put back on the ground and drives.
        ai.transform.position = new Vector3(200, 4, 0);
        EngineHost.Frames(2);
        Assert.False(ai.gameObject.activeSelf);
        Assert.Equal(100, ai.transform.position.y);
        // While parked it still creeps forward: its x grows over 10 frames.
        float x = ai.transform.position.x;
        EngineHost.Frames(10);
        Assert.True(ai.transform.position.x > x);
        // Put back near the camera at x 12, it is woken in one frame, set down at y 3.75 and
        // levelled to zero tilt.
        ai.transform.position = new Vector3(12, 100, 0);
        EngineHost.Frame();
        Assert.True(ai.gameObject.activeSelf && ai.Enabled);
        Assert.Equal(3.75f, ai.transform.position.y, 3);
        Assert.Equal(0, Mathf.DeltaAngle(0, ai.transform.eulerAngles.z), 2);
        // The woken rival becomes the player's weapon target.
        Assert.Same(ai.transform, Player.WeaponModule.Target);

        // Their looks follow their health (old skin module).
        Assert.Equal("body_0.0", ai.SkinerModule.BodySkin.BodySprites.CurrentSprite.name);
        // 28 damage is half of its 56 health: the body moves to its second sprite and the health
        // bar's first child scales to 0.5.
        ai.ChangeHealth(-28);
        Assert.Equal("body_0.1", ai.SkinerModule.BodySkin.BodySprites.CurrentSprite.name);
        Assert.Equal(0.5f, ai.HealthLabel().GetChild(0).localScale.x, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Finds, among all position labels including inactive ones, the label whose target is the
    /// given car; First throws if none follows it.
    /// </summary>
    static NumberCarPosition LabelOf(Transform car) => InterfaceModel.instance.view.FORNUMBER
        .GetComponentsInChildren<NumberCarPosition>(true).First(l => l.target == car);

    [Fact]
    public void CarsAreRankedByProgressAndTheFinishEndsTheRace()
    {
        // Level 1-5 with cars placed by hand: rivals at 120 and 40, player at 90, so the player is
        // second.
        var rm = RaceRig.Build(1, 5);
        RaceRig.RunToStart();
        var enemies = Enemies();
        enemies[0].transform.position = new Vector3(120, 4, 0);
        enemies[1].transform.position = new Vector3(40, 4, 0);
        Player.transform.position = new Vector3(90, 4, 0);
        EngineHost.Frames(2);

        var view = InterfaceModel.instance.view;
        Assert.Equal(2, rm.position);
        Assert.Equal("2/3", view.positionLable.text);
        // The place label is white below first place and turns green in first, as asserted further
        // down.
        Assert.Equal(Color.white, view.positionLable.color);
        Assert.Equal("2nd", LabelOf(Player.transform).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("1st", LabelOf(enemies[0].transform).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("3rd", LabelOf(enemies[1].transform).GetComponent<UnityEngine.UI.Text>().text);
        var positions = Object.FindObjectOfType<CarsPositionsControll>();
        // The progress slider reads the player's x over FinishX: 90 / FinishX.
        Assert.Equal(90 / RaceRig.FinishX, positions._progressSlider.value, 3);
        // One label is left with no target; the next frames must run without errors, which the
        // final Exceptions check covers.
        LabelOf(enemies[1].transform).target = null;

        // At x 150 the player passes the leader at 120 and becomes first.
        Player.transform.position = new Vector3(150, 4, 0);
        EngineHost.Frame();
        Assert.Equal("1/3", view.positionLable.text);
        Assert.Equal(Color.green, view.positionLable.color);

        // Passing FinishX ends the race: the finish flag is set, the player's controller is
        // disabled and the game state becomes Finish.
        Player.transform.position = new Vector3(RaceRig.FinishX + 1, 4, 0);
        EngineHost.Frame();
        Assert.True(rm.isFinished);
        Assert.False(Player.Enabled);
        Assert.Equal(GameManager.gameState.Finish, GameManager.instance.currentState);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CameraFollowsZoomsWithSpeedShakesOnHitsAndStopsAtTheFinish()
    {
        var rm = RaceRig.Build();
        RaceRig.RunToStart();
        var cam = Camera.main;
        Player.transform.position = new Vector3(50, 10, 0);
        EngineHost.RunSeconds(3);
        // After 3 s the camera has settled 6 ahead and 2 above the car at (50, 10), within a
        // tenth.
        Assert.Equal(56, cam.transform.position.x, 1);
        Assert.Equal(12, cam.transform.position.y, 1);
        // At rest the orthographic size is 5; at speed 40 it widens to between 12 and 14 within 5
        // s.
        Assert.Equal(5, cam.orthographicSize, 2);

        Player.GetComponent<Rigidbody2D>().velocity = new Vector2(40, 0);
        EngineHost.RunSeconds(5);
        Assert.InRange(cam.orthographicSize, 12, 14);

        // Once the car crosses the finish the camera stays where it stopped, even as the car moves
        // 30 further.
        Player.transform.position = new Vector3(RaceRig.FinishX + 1, 10, 0);
        EngineHost.Frame();
        Vector3 stopped = cam.transform.position;
        Player.transform.position += new Vector3(30, 0, 0);
        EngineHost.Frames(20);
        Assert.Equal(stopped, cam.transform.position);

        // An enemy rocket hitting the car jolts the camera for a moment.
        var rocket = Object.Instantiate(Resources.Load<GameObject>(Car2DWeaponModuleBase.RocketPrefab)).GetComponent<RocketScript>();
        rocket.Go(Player.transform.position, Player.transform, true);
        rocket.OnTriggerEnter2D(Player.transform.Find("Body0").GetComponent<Collider2D>());
        // The largest distance from the stopped spot over five frames must be a visible but small
        // shake, between 0.01 and 0.5.
        float jolt = 0;
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Frame();
            jolt = Mathf.Max(jolt, Vector3.Distance(cam.transform.position, stopped));
        }
        Assert.InRange(jolt, 0.01f, 0.5f);
        // Thirty frames later the camera is back on the stopped spot.
        EngineHost.Frames(30);
        Assert.Equal(0, Vector3.Distance(stopped, cam.transform.position), 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ParallaxShowsTheLocationLayersColouredByLevelTypeAndScrolls()
    {
        // Decor of two pieces, 10 wide at 0 and 4 wide at 2: a copy spans -5..5.
        RaceRig.Build(2, 3, 0, _ =>
        {
            // The decor prefab is registered under decor_2 before the build, so the pack 2 race
            // finds it when it places copies.
            var decor = new GameObject("decor_2");
            foreach (var (x, w) in new[] { (0f, 10f), (2f, 4f) })
            {
                var piece = TestHost.Go("Piece", decor.transform, typeof(MeshRenderer)).transform;
                piece.localPosition = new Vector3(x, 0);
                piece.localScale = new Vector3(w, 1, 1);
            }
            EngineHost.RegisterPrefab("decor_2", decor);
        });
        EngineHost.Frames(2);
        var parallax = Object.FindObjectOfType<ParallaxSystem>();
        // Copies are siblings under the second layer's parent; two neighbours lie one decor width,
        // 10, apart.
        var copies = parallax.ParallaxParts[1].Parallax.transform.parent.Cast<Transform>().Where(t => t.name == "decor_2(Clone)").ToArray();
        Assert.Equal(10f, copies[1].position.x - copies[0].position.x, 3);
        var colors = Object.FindObjectOfType<CollorForParallax>().Location[1];
        var layers = parallax.ParallaxParts.Select(p => p.Parallax).Take(3).ToArray();
        // This location uses three layers; the fourth stays off.
        Assert.False(parallax.ParallaxParts[3].Parallax.gameObject.activeSelf);
        Assert.Equal(new[] { "world_2_1(Clone)", "world_2_2(Clone)", "world_2_3(Clone)" }, layers.Select(l => l.material.mainTexture.name));
        // Each further layer sorts one step further back.
        Assert.Equal(new[] { 0, -1, -2 }, layers.Select(l => l.sortingOrder));
        // Every layer's material takes the location's top colour in _Color1 and bottom colour in
        // _Color4.
        Assert.All(layers, l => Assert.Equal(colors.ColorLvl1Top, l.material.GetColor("_Color1")));
        Assert.All(layers, l => Assert.Equal(colors.ColorLvl2Botom, l.material.GetColor("_Color4")));
        Assert.False(parallax.Planet.activeSelf);

        // The layers ride with the camera; their textures scroll by the camera's move times their speed.
        var cam = Camera.main.transform;
        // The offset moves by camera dx × Speed.x / 1000: with Speed.x 100, a 5-unit move adds
        // 0.5.
        float before = layers[2].material.mainTextureOffset.x, camX = cam.position.x;
        cam.position += new Vector3(5, 0, 0);
        EngineHost.Frame();
        Assert.Equal(before + (cam.position.x - camX) * parallax.ParallaxParts[2].Speed.x / 1000, layers[2].material.mainTextureOffset.x, 4);
        // The parallax root stays on the camera's x.
        Assert.Equal(cam.position.x, parallax.transform.position.x, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GhostRecordsAWinAndReplaysItInTheNextRaceOfTheLevel()
    {
        var rm = RaceRig.Build();
        RaceRig.RunToStart();
        // For 100 frames the player is set by hand at 20 units per second of race time, so the
        // record holds a steady path.
        for (int i = 0; i < 100; i++)
        {
            Player.transform.position = new Vector3(20 * rm.timeElapsed, 3, 0);
            EngineHost.Frame();
        }
        // Finishing saves the ghost record under the PlayerPrefs key 1_2_0.
        Player.transform.position = new Vector3(RaceRig.FinishX + 1, 3, 0);
        EngineHost.Frame();
        Assert.True(PlayerPrefs.HasKey("1_2_0"));

        // The next race of the level, with another car: the ghost replays car 0's record.
        ProgressManager.instance.game.activeCar = 1;
        GameManager.instance.LoadLevel("1_2", false);
        RaceRig.RunToStart();
        rm = RaceManager.instance;
        Assert.NotNull(rm.ghost);
        Assert.True(rm.ghost.gameObject.activeSelf);
        // The reload leaves exactly one ProgressSlider clone.
        Assert.Single(Object.FindObjectsOfType<UnityEngine.UI.Slider>(), t => t.name == "ProgressSlider(Clone)");
        EngineHost.Frames(50);
        // The 18 to 22 range expects 50 frames to span about a second, where the recorded run
        // stood at 20.
        Assert.InRange(rm.ghost.position.x, 18, 22);
        // The ghost is drawn at half alpha.
        Assert.Equal(0.5f, rm.ghost.GetComponentInChildren<tk2dSprite>().color.a);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CarLooksFollowTheUpgradesAndTheDamage()
    {
        RaceRig.Build(1, 2, 0, p =>
        {
            var c = p.Car;
            c.armorActLev = 2; c.activeWheel = 3; c.nitroActLev = 1; c.engineActLev = 2; c.activeAbsorber = 1;
            c.ramSkiner = new[] { 1, -1, 2, -1 }; c.activeDecal = 2; c.activeColor = 4; c.activeWeapon = 3;
        });
        EngineHost.Frame();
        var skin = Player.SkinerModule;
        // armorActLev 2 selects the body_2 set, stage 0 while undamaged.
        Assert.Equal("body_2.0", skin.BodySkin.BodySprites.CurrentSprite.name);
        Assert.All(skin.WheelSkin.WheelsSprites, w => Assert.Equal("wheel_3.0", w.CurrentSprite.name));
        Assert.Equal("turbo_1", skin.TurboSkin.TurboSprite.CurrentSprite.name);
        // engineActLev 2 shows only the third engine sprite.
        Assert.Equal(new[] { false, false, true }, skin.engineSkin.EngineSprites.Select(e => e.GetComponent<Renderer>().enabled));
        Assert.Equal("absorber_1", skin.AbsorsesSkin.AbsorsesSprites.CurrentSprite.name);
        // Slots set to -1 in ramSkiner are hidden; slots 0 and 2 are shown.
        Assert.Equal(new[] { true, false, true, false }, skin.TuningSkin.TuningSprites.Select(t => t.GetComponent<Renderer>().enabled));
        Assert.Equal("ram_010", skin.TuningSkin.TuningSprites[0].CurrentSprite.name);
        Assert.Equal("ram_220", skin.TuningSkin.TuningSprites[2].CurrentSprite.name);
        Assert.Equal("paint_1.2.0", skin.PaintsSkin.PaintsSprites.CurrentSprite.name);
        Assert.Equal((Color)new Color32(251, 87, 162, 255), skin.BodySkin.BodySprites.color);
        Assert.Equal("weapon_3", skin.RocketSkin.WeaponSprite.CurrentSprite.name);

        // Hard hits on the body take it through the damage stages.
        RaceRig.RunToStart();
        // SendMessageUpwards from Body0 reaches the car's scripts as a physics collision would; a
        // hit at speed 80 moves the body to stage 1, a further 40 to stage 2.
        var frame = Player.transform.Find("Body0").gameObject;
        var wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider2D>();
        frame.SendMessageUpwards("OnCollisionEnter2D", RaceRig.Hit(wall, 80), SendMessageOptions.DontRequireReceiver);
        Assert.Equal("body_2.1", skin.BodySkin.BodySprites.CurrentSprite.name);
        frame.SendMessageUpwards("OnCollisionEnter2D", RaceRig.Hit(wall, 40), SendMessageOptions.DontRequireReceiver);
        Assert.Equal("body_2.2", skin.BodySkin.BodySprites.CurrentSprite.name);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ControlsWaitForTheStartFollowTheBarrelsAndTheTiltSetting()
    {
        // Tilt mode is switched on in the saved settings before the build.
        RaceRig.Build(1, 2, 0, p => p.settings.isTilt = true);
        EngineHost.Frames(3);
        var body = Player.GetComponent<Rigidbody2D>();
        var controls = Object.FindObjectOfType<ControllsMessenger>();
        // Pressed three frames before the start, turbo, rocket and a 0.5 tilt change nothing: 100
        // nitro, 3 rockets, no spin.
        controls.buttonsTurbo[0].OnPointerDown(null);
        controls.buttonsRocket[0].OnPointerDown(null);
        Input.SetAcceleration(new Vector3(0.5f, 0, 0));
        EngineHost.Frames(3);
        Assert.Equal(100, Player.TurboModule.barrel.Value);
        Assert.Equal(3, Player.WeaponModule.barrel.Value);
        Assert.Equal(0, body.angularVelocity);
        controls.buttonsTurbo[0].OnPointerUp(null);
        controls.buttonsRocket[0].OnPointerUp(null);
        Input.SetAcceleration(Vector3.zero);

        // Tilt mode: a slight tilt is ignored, and so are the rotation keys.
        RaceRig.RunToStart();
        Input.SetAcceleration(new Vector3(0.1f, 0, 0));
        Input.SetAxis("Horizontal", 1);
        EngineHost.Frames(3);
        Assert.Equal(0, body.angularVelocity);
        // A 0.5 tilt turns the car clockwise, like Horizontal +1 without tilt.
        Input.SetAcceleration(new Vector3(0.5f, 0, 0));
        EngineHost.Frames(3);
        Assert.True(body.angularVelocity < 0);

        // Two rocket buttons pressed at once fire one rocket; empty barrels disable the buttons, and
        // a held nitro button takes effect once the barrel is refilled.
        Player.TurboModule.barrel.Value = 0;
        Player.WeaponModule.barrel.Value = 2;
        controls.buttonsRocket[0].OnPointerDown(null);
        controls.buttonsRocket[1].OnPointerDown(null);
        EngineHost.Frames(5);
        Assert.Equal(1, Player.WeaponModule.barrel.Value);
        // With nitro at 0 every turbo button shows Disabled.
        Assert.All(controls.buttonsTurbo, b => Assert.Equal(IGUIControllsButton.State.Disabled, b.state));
        // The press on an empty barrel leaves turboUse false; after Increase(50) the still-held
        // button takes effect within 5 frames.
        controls.buttonsTurbo[1].OnPointerDown(null);
        EngineHost.Frame();
        Assert.False(Player.turboUse);
        Player.TurboModule.Increase(50);
        EngineHost.Frames(5);
        Assert.True(Player.turboUse);
        Assert.True(Player.TurboModule.isUsed);

        // A rocket button still held when its empty barrel disables it is let go: once refilled, a
        // drag over it fires nothing.
        controls.buttonsRocket[0].OnPointerUp(null);
        controls.buttonsRocket[1].OnPointerUp(null);
        // After a second, a fresh press fires the last rocket: 1 becomes 0.
        EngineHost.RunSeconds(1);
        controls.buttonsRocket[0].OnPointerDown(null);
        EngineHost.Frames(2);
        Assert.Equal(0, Player.WeaponModule.barrel.Value);
        controls.buttonsRocket[0].OnPointerUp(null);
        // After refilling to 2, a drag over the released button fires nothing and the barrel stays
        // at 2.
        Player.WeaponModule.barrel.Value = 2;
        EngineHost.RunSeconds(1);
        controls.buttonsRocket[0].onDragOver();
        EngineHost.Frame();
        Assert.Equal(2, Player.WeaponModule.barrel.Value);
        Assert.Empty(EngineHost.Exceptions);
    }

}
