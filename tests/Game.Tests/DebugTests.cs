/*
 * Drives the game's debug, cheat and demo components through EngineHost and checks what they
 * change: progress, coins, scenes, audio, downloads, physics and drawn GUI text. Every test begins
 * with Fresh() from TestHost and builds its objects with Build, Go and Set. It then advances time
 * with EngineHost frames, presses immediate-mode buttons with GUI.Click and reads the drawn labels
 * back from GUI.Drawn. Click always waits two frames, so the press is handled and its result drawn
 * before anything is asserted. Each test also asserts that EngineHost recorded no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class DebugTests
{
    // The click is seen by one frame's OnGUI; the next frame draws the result.
    static void Click(string button)
    {
        GUI.Click(button);
        EngineHost.Frames(2);
    }

    /// <summary>
    /// The window hides itself after any click, so it is created again before each press;
    /// CheatWindowIsBuiltOnceAndAClickOrCloseHidesIt checks both halves of that.
    /// </summary>
    static void Cheat(string name)
    {
        GameCheats.Create();
        Click(name);
    }

    // The "LevelsViewCanvasWindows" panel with what its Awake, OnEnable and the cheats reach.
    static GalleryCanvasViewWindows LevelsWindows()
    {
        return Build<GalleryCanvasViewWindows>("LevelsViewCanvasWindows", w =>
        {
            w.animatorCarShopUpgAvailable = Go("Upgrades", w.transform).AddComponent<Animator>();
            w.fb_rewardText = Txt("Text", Go("Reward", w.transform).transform);
            foreach (var f in new[] { "fb_LoginPanel", "fb_btnLogin", "fb_btnLoginReward", "fbNewObj", "globalBtn", "fb_beatFriend", "fb_ConnectionFailed", "fb_ConnectionSuccess" })
            {
                var panel = Go(f, w.transform);
                // Each panel starts hidden, so the connection and beat-friend cheats are seen to
                // show it; every name is a field of the window and is handed to Set with its
                // panel.
                panel.SetActive(false);
                Set(w, f, panel);
            }
        });
    }

    // A car body with wheels (circle colliders with bodies) held by the body's wheel joints, and a tk2d body skin
    // (the example's part "Body1", with its "Hull").
    static GameObject ExampleCar(string name, Func<GameObject, Component> controller)
    {
        var car = new GameObject(name);
        // Kept inactive while it is assembled: in Unity a component added to an inactive object
        // gets no Awake until activation, and the test sets the controller's modules before
        // calling SetActive(true).
        car.SetActive(false);
        car.AddComponent<Rigidbody2D>();
        car.AddComponent<BoxCollider2D>();
        for (int i = 0; i < 2; i++)
        {
            var wheel = Go("Wheel" + i, car.transform);
            wheel.AddComponent<CircleCollider2D>();
            // Each wheel gets its own Rigidbody2D and one WheelJoint2D on the body connected to
            // it, so the body carries two joints; the motor checks later read them with
            // GetComponentsInChildren.
            car.AddComponent<WheelJoint2D>().connectedBody = wheel.AddComponent<Rigidbody2D>();
        }
        var c = controller(car);
        if (c is Car2DControllerExample example)
        {
            example.SkinerModule.BodySkin.BodySprites = Go("Body1", car.transform).AddComponent<tk2dSprite>();
            // The skin starts on body_1.0; the test expects body_3.0 after the first frame, so
            // this name shows that the controller changed it.
            example.SkinerModule.BodySkin.BodySprites.SetSprite("body_1.0");
            // Hull is the child that later receives OnCollisionEnter2D in the health check.
            Go("Hull", car.transform).AddComponent<PolygonCollider2D>();
        }
        return car;
    }

    [Fact]
    public void CheatWindowCheatsChangeProgressCoinsEnergyRaceAndWindows()
    {
        var scenes = Fresh();
        // The race cheats below act on this level's car and Finish object.
        Application.LoadLevel("1_1");
        var car = new GameObject("Car") { tag = "CarMain" };
        new GameObject("Finish") { tag = "Finish" }.transform.position = new Vector3(50, 3, 0);
        var levels = ProgressManager.instance.levels;

        GameCheats.Create();
        EngineHost.Frame();
        Assert.Contains("Some game cheats", GUI.Drawn);
        Assert.Contains("Energy On", GUI.Drawn);
        // From a fresh start, 5k coins and then 50k coins give 5000 + 50000 = 55000.
        Cheat("5k coins");
        Cheat("50k coins");
        Assert.Equal(55000, ProgressManager.instance.game.currency);
        Cheat("Add 1 Day");
        Assert.True(DailyBonus.isAvailable());
        Cheat("Energy On");
        Assert.True(GameEnergyLogic.instance.isDebug);
        Cheat("Defender");
        Assert.True(Enumerable.Range(1, 9).All(l => levels.Pack(5).Level(l).isMissionWin));
        // Race Finish puts the car 2 above the finish, so (50, 3, 0) becomes (50, 5, 0), and
        // records pack 1 level 1 as a first-place mission win.
        Cheat("Race Finish");
        Assert.Equal(new Vector3(50, 5, 0), car.transform.position);
        Assert.True(levels.Pack(1).Level(1).isFirstPlace && levels.Pack(1).Level(1).isMissionWin);
        Cheat("Local Notification in 10sec");
        // The scheduled entry holds an id of 3, the ten-second delay, the title and the message.
        Assert.Contains((3, TimeSpan.FromSeconds(10), "Test Local", "Test local notification"), LocalNotification.scheduled);
        // These buttons are pressed only for the final check that nothing threw.
        foreach (var gameServices in new[] { "cloud", "Leaderboard", "Achievements", "leadersKill", "leadersHight" }) Cheat(gameServices);
        Cheat("ShowFyber");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<NoVideoAvailable>());
        // Logged returns the log written while its action runs; both AdColony buttons are pressed
        // inside one capture.
        Assert.Contains("no video", Logged(() => { Cheat("show adcolony"); Cheat("show adcolony inter"); }));
        Cheat("Email");
        Assert.StartsWith("mailto:?subject=", EngineHost.LastOpenedUrl);
        Assert.EndsWith("%2FSuggestion&body=", EngineHost.LastOpenedUrl);
        // RateApp stores -5 under Rated at once but opens the store page only later, so 1.5
        // seconds run before the URL is checked.
        Cheat("RateApp");
        Assert.Equal(-5, PlayerPrefs.GetInt("Rated"));
        EngineHost.RunSeconds(1.5f);
        Assert.StartsWith("market://details?id=", EngineHost.LastOpenedUrl);

        Application.LoadLevel("Levels");
        var windows = LevelsWindows();
        Cheat("Connection Success");
        Cheat("Connection Fail");
        Cheat("Beat Friend");
        // All three panels were built hidden in LevelsWindows, so each cheat showed its own panel.
        Assert.True(windows.fb_ConnectionSuccess.activeSelf && windows.fb_ConnectionFailed.activeSelf && windows.fb_beatFriend.activeSelf);
        Cheat("Levels");
        Assert.Contains("Open Level:", GUI.Drawn);
        // Next in the level picker opens pack 1 level 2; the extra frames let the scene pass the
        // preloader and reload Levels.
        Click("Next");
        EngineHost.Frames(3);
        Assert.True(levels.Pack(1).Level(2).isOpen);
        Cheat("Add all start");
        EngineHost.Frames(3);
        Cheat("Add all cups");
        EngineHost.Frames(3);
        Assert.True(Enumerable.Range(1, 6).All(p => Enumerable.Range(1, 9).All(l => levels.Pack(p).Level(l).isComplete && levels.Pack(p).Level(l).isMissionWin && levels.Pack(p).Level(l).isFirstPlace)));
        // After 1_1 and Levels, each of Next, Add all start and Add all cups goes through
        // Preloader back to Levels, giving three more pairs.
        Assert.Equal(new[] { "1_1", "Levels", "Preloader", "Levels", "Preloader", "Levels", "Preloader", "Levels" }, scenes);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AdsTestPanelRequestsAdsAndNothingIsCachedOrShown()
    {
        Fresh();
        // instance is a non-public static property, so the Chartboost_Combo singleton is read by
        // reflection in order to subscribe to its failure events.
        var combo = (Chartboost_Combo)typeof(Chartboost_Combo).GetProperty("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var failed = new System.Collections.Generic.List<string>();
        // Failures are recorded as their kind plus the location they report, for the checks below.
        Chartboost_Combo.ChartboostDidFailToLoadRewardedVideoEvent onVideo = l => failed.Add("video " + l);
        Chartboost_Combo.ChartboostDidFailToCacheInterstitialEvent onInterstitial = l => failed.Add("interstitial " + l);
        combo.OnChartboostDidFailToLoadRewardedVideoEvent += onVideo;
        combo.OnChartboostDidFailToCacheInterstitialEvent += onInterstitial;
        Build<AdsTest>("AdsTest");
        bool watched = false;
        // The handlers are removed in finally because the singleton is static and would otherwise
        // keep adding to this list.
        try
        {
            string log = Logged(() =>
            {
                foreach (var button in new[] { "Init ChartBoost", "Show Interstitial", "Show Rewarded video", "Init AdMob", "Refresh AdMob",
                    "Show Admob", "Hide Admob", "InterstisialLoad", "InterstisialShow", "Init Vungle", "Show Vungle" })
                    Click(button);
            });
            Assert.Contains("No vungle video is available now", log);
            Assert.Contains("video None", failed);
            Assert.Contains("interstitial None", failed);
            AdsWrapperExample.ChartboostShowRewardedVideo("Race", (l, r) => watched = true, r => watched = true);
            AdsWrapperExample.VungleDisplayAdvert(true, () => watched = true);
            // With nothing cached, none of the callbacks runs and both cache flags stay false.
            Assert.False(watched || AdsWrapperExample.ChartboostHasCachedInterstitial || AdsWrapperExample.ChartboostHasCachedRewardedVideo);
            AdsWrapper.AdMobInit();
            Assert.False(string.IsNullOrEmpty(AdsSettings.Instance.AdMob_BANNERS_AD_ID_ANDROID));
            Assert.Empty(EngineHost.Exceptions);
        }
        finally
        {
            combo.OnChartboostDidFailToLoadRewardedVideoEvent -= onVideo;
            combo.OnChartboostDidFailToCacheInterstitialEvent -= onInterstitial;
        }
    }

    [Fact]
    public void AudioTestPlaysAndStopsClipsAndTestLocalizationReloadsInTheNextLanguage()
    {
        Fresh();
        Build<AudioTest>("AudioTest");
        EngineHost.Frame();
        Click("Play random sound");
        // The stop button's label is Stop, a space, the clip name and a # suffix; Substring(5,
        // index of # - 5) cuts out the name, so Stop YOUR_SOUND_NAME_x#y gives YOUR_SOUND_NAME_x.
        string stop = GUI.Drawn.Single(t => t.StartsWith("Stop YOUR_SOUND_NAME_"));
        string clip = stop.Substring(5, stop.IndexOf('#') - 5);
        Assert.True(Audio.IsSoundPlaying(clip));
        Click(stop);
        Assert.False(Audio.IsSoundPlaying(clip));
        Assert.Contains("Play random sound", GUI.Drawn);
        Click("PlayBackgroundMusic");
        Click("PauseBackgoundMusic");
        Assert.True(Audio.pausedBackground && !Audio.isBackgroundMusicPlaying);
        Click("ResumeBackground");
        Assert.True(Audio.isBackgroundMusicPlaying);
        Click("StopBackgroundMusic");
        Click("PlayAsync random sound");
        Click("Pause all sounds");
        Assert.True(Audio.paused);
        Assert.Contains("Resume all sounds", GUI.Drawn);
        Click("Stop all sounds");
        Assert.False(Audio.paused || Audio.isBackgroundMusicPlaying);

        // LanguageTest is added to the build scenes so loading it by name works, as in Unity,
        // where only scenes in the build can be loaded.
        EngineHost.BuildScenes.Add("LanguageTest");
        TestLocalization shown = null;
        // Each scene load builds a new TestLocalization whose t is a Text child named Code; shown
        // always holds the newest one.
        EngineHost.SceneLoading += scene => shown = Build<TestLocalization>("TestLocalization", t => t.t = Go("Code", t.transform).AddComponent<Text>());
        string start = LocalizationManagerMTC.instance.currentlyLanguageCode;
        Application.LoadLevel("LanguageTest");
        var first = shown;
        // Loading the scene moves to another language, whose code is both shown and saved under
        // language in PlayerPrefs.
        Assert.NotEqual(start, first.t.text);
        Assert.Equal(first.t.text, PlayerPrefs.GetString("language"));
        first.OnNext();
        // Assert.False uses UnityEngine.Object's bool conversion, which in Unity is false once the
        // object is destroyed, as the reload started by OnNext does here.
        Assert.False(first);
        // In this setup, the next language after that one is the starting language again.
        Assert.Equal(start, shown.t.text);
        Assert.Equal(start, LocalizationManagerMTC.instance.currentlyLanguageCode);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A server on this machine that answers every request with body.
    static string Serve(string body, CancellationToken stop)
    {
        // A TcpListener on port 0 gets a free port from the system and is stopped at once, so
        // HttpListener can take that port.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Cancelling stop stops the listener, which ends the loop's pending GetContextAsync;
        // nothing awaits the task.
        stop.Register(server.Stop);
        Task.Run(async () =>
        {
            while (!stop.IsCancellationRequested)
            {
                var context = await server.GetContextAsync();
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        });
        // The server ignores the path, so settings.json only gives the URL a file name.
        return "http://127.0.0.1:" + port + "/settings.json";
    }

    /// <summary>
    /// Runs at most 500 frames, sleeping 5 ms after each so the background server and the download
    /// can progress; it returns quietly if done() stays false, leaving the failure to the
    /// assertions after it.
    /// </summary>
    static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            EngineHost.Frame();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void DownloadManagerHandsTheDownloadedTextToItsCallbackAndTheExampleShowsIt()
    {
        Fresh();
        using var stop = new CancellationTokenSource();
        string url = Serve("{\"speed\":5}", stop.Token);
        object got = null;
        DownloadManager.InitWithUrl(url, r => got = r);
        FramesUntil(() => got != null);
        Assert.Equal("{\"speed\":5}", got);
        string file = Path.Combine(Application.persistentDataPath, "local.txt");
        File.WriteAllText(file, "local text");
        // A plain file path works as the address too and needs only two frames.
        DownloadManager.InitWithUrl(file, r => got = r);
        EngineHost.Frames(2);
        Assert.Equal("local text", got);

        var example = Build<DownloadManagerExample>("DownloadManagerExample");
        // _url is a private field of the example, so the local server's address is put in by name
        // with Set.
        Set(example, "_url", url);
        string log = Logged(() =>
        {
            Click("Start");
            // Each DownloadManager is gone once its download ends, so having none left marks the
            // end of the example's download.
            FramesUntil(() => UnityEngine.Object.FindObjectsOfType<DownloadManager>().Length == 0);
        });
        Assert.Contains("Downloaded = {\"speed\":5}", log);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TerrainDemosPushTheBallQuitReloadAndPlaceEffectsWhereClicked()
    {
        Fresh();
        EngineHost.BuildScenes.Add("Terrain");
        var ball = Build<Rigidbody2D>("Ball", b => b.gameObject.AddComponent<test>());
        var cam = Build<Camera>("Camera", c =>
        {
            c.transform.position = new Vector3(0, 0, -10);
            // Destruction places copies of the Dust particle system at each clicked or touched
            // point.
            c.gameObject.AddComponent<Destruction>().par = new GameObject("Dust").AddComponent<ParticleSystem>();
        });
        EngineHost.Frame();
        Assert.Contains("Click or Touch on the terrain to destroy it.", GUI.Drawn);
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Space, false);
        Assert.Equal(-2f, ball.velocity.y, 3);
        // The mouse and touch points lie 72 pixels right of (640, 360) and 144 pixels above it;
        // the effects land at x 1 and y 2, so 72 pixels make one world unit here, at the camera's
        // z of -10.
        Input.SetMousePosition(new Vector3(640 + 72, 360, 0));
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
        Input.SetMouseButton(0, false);
        Input.SetTouches(new Touch { position = new Vector2(640, 360 + 144), phase = TouchPhase.Began });
        EngineHost.Frame();
        Assert.Equal(-4f, ball.velocity.y, 3);
        Input.SetTouches();
        var effects = UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Select(p => p.transform.position).ToArray();
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, -10), new Vector3(0, 2, -10) }, effects);
        Input.SetKey(KeyCode.Escape, true);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Escape, false);
        EngineHost.Frame();
        Assert.True(EngineHost.QuitRequested);
        // Two touches at once reload the Terrain scene, which destroys the ball.
        Input.SetTouches(new Touch(), new Touch());
        EngineHost.Frame();
        Assert.Equal("Terrain", Application.loadedLevelName);
        Assert.False(ball);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ExampleRigsDriveCarsCamerasEffectsAndScreens()
    {
        Fresh();
        var player = ExampleCar("PlayerCar", car => car.AddComponent<Car2DControllerExample>()).GetComponent<Car2DControllerExample>();
        player.gameObject.tag = "CarMain";
        // WriteGhost makes the player record its run; the record is read below from the
        // PlayerPrefs key 1_0_0.
        player.WriteGhost = true;
        player.EngineModule.MaxSpeed = 500;
        player.JumpModule.Power = 50;
        player.SuspensionModule.BodyMass = player.SuspensionModule.WheelMass = 1;
        player.JumpModule.Angle = 90;
        // One jump charge, so only one jump can happen until the barrel is refilled.
        player.JumpModule.barrel.MaxValue = player.JumpModule.barrel.Value = 1;
        player.TurboModule.barrel.MaxValue = player.TurboModule.barrel.Value = 100;
        player.HealthModule.MaxValue = 100;
        player.gameObject.SetActive(true);
        var ghost = ExampleCar("GhostCar", car => car.AddComponent<Car2DControllerExample>()).GetComponent<Car2DControllerExample>();
        ghost.gameObject.SetActive(true);
        var ai = ExampleCar("AICar", car => car.AddComponent<AIControllerExample>()).GetComponent<AIControllerExample>();
        ai.EngineModule.MaxSpeed = 300;
        ai.gameObject.SetActive(true);
        // The finish is a trigger whose OnTriggerEnter2D the test calls directly further down.
        var finish = Build<SpeedTestExample>("Finish", f => f.gameObject.AddComponent<BoxCollider2D>().isTrigger = true);
        var cam = Build<Camera>("Main Camera", c => { c.tag = "MainCamera"; c.transform.position = new Vector3(0, 0, -10); c.gameObject.AddComponent<CameraExample>(); });
        var follow = Build<CameraFollowExample>("Follow");
        var center = new GameObject("Center").transform;
        var orbit = Build<CFX_Demo_RotateCamera>("Orbit", o => { o.rotationCenter = center; o.speed = 90; o.transform.position = new Vector3(0, 0, -10); });
        var shot = Build<CFX_Demo_Translate>("Shot");
        var help = Build<CFX_InspectorHelp>("Help", h => h.Locked = true);
        var root = Build<UIRootAdjustment>("UI Root");
        // The safe area starts 40 to the right; the check below expects it back at zero.
        var safeArea = Build<ScalerForIPhoneX>("SafeArea", s => { s.gameObject.AddComponent<RectTransform>(); s.position = new Vector3(40, 0); });
        var sphere = Build<SphereController>("Sphere", s => s.gameObject.AddComponent<Rigidbody2D>());
        var tilt = Build<AccelerateObj>("Tilt", a => a.delta = 10);
        var source = new Texture2D(4, 4);
        // Pixel i gets red i / 16, so all 16 pixels differ, and a copy shown in the wrong order
        // would fail the check.
        for (int i = 0; i < 16; i++) source.SetPixel(i % 4, i / 4, new Color(i / 16f, 1, 0, 1));
        var images = Build<testImages>("Images", t => { t.image = t.gameObject.AddComponent<RawImage>(); t.textures = new[] { source }; });
        EngineHost.Frame();

        Assert.Equal("body_3.0", player.SkinerModule.BodySkin.BodySprites.CurrentSprite.name);
        Assert.Equal(new Vector3(6, 2, -10), cam.transform.position);
        Assert.Equal(new Vector3(0, 0, -10), follow.transform.position);
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 1);
        Input.SetAcceleration(new Vector3(0.456f, 0, 0));
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Frames(50);
        // Each wheel motor runs at minus the car's MaxSpeed: -500 for the player and -300 for the
        // AI car.
        Assert.All(player.GetComponentsInChildren<WheelJoint2D>(), j => Assert.True(j.useMotor && j.motor.motorSpeed == -500));
        Assert.All(ai.GetComponentsInChildren<WheelJoint2D>(), j => Assert.True(j.useMotor && j.motor.motorSpeed == -300));
        // A jump barrel of one charge gives one jump; the empty barrel gives no second one.
        Assert.Equal(50 * 0.02f, player.GetComponent<Rigidbody2D>().velocity.y, 3);
        // The orbit camera turns about the y axis at 90 degrees a second around the origin,
        // starting from (0, 0, -10).
        Assert.True(Vector3.Distance(Quaternion.AngleAxis(90 * Time.time, Vector3.up) * new Vector3(0, 0, -10), orbit.transform.position) < 1e-4f);
        // The shot moves along z only, 30 units per second of game time.
        Assert.Equal(30 * Time.time, shot.transform.position.z, 3);
        Assert.Equal(Vector2.zero, (Vector2)shot.transform.position);
        Assert.Equal(new Vector2(10000, 10000), sphere.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(4.6f, tilt.transform.position.x, 4);
        Assert.Equal(Vector3.zero, safeArea.GetComponent<RectTransform>().anchoredPosition3D);
        Assert.Equal(800, root.GetComponent<UIRoot>().manualHeight);
        var shown = (Texture2D)images.image.texture;
        Assert.True(Enumerable.Range(0, 16).All(i => shown.GetPixel(i % 4, i / 4) == source.GetPixel(i % 4, i / 4)));
        // Unlock is private, so it is called by reflection.
        typeof(CFX_InspectorHelp).GetMethod("Unlock", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(help, null);
        Assert.False(help.Locked);
        // Released and pressed again with the barrel empty, the car keeps the first jump's
        // vertical speed.
        Input.SetKey(KeyCode.Space, false);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Frames(2);
        Assert.Equal(50 * 0.02f, player.GetComponent<Rigidbody2D>().velocity.y, 3);

        ghost.GhostModule.Enabled = true;
        // The ghost car crossing first only turns its ghost module off; after the player crosses,
        // its recording is found in PlayerPrefs under 1_0_0.
        finish.OnTriggerEnter2D(ghost.GetComponent<Collider2D>());
        finish.OnTriggerEnter2D(player.GetComponent<Collider2D>());
        Assert.False(ghost.GhostModule.Enabled);
        int values = PlayerPrefs.GetString("1_0_0").Split(';').Length;
        // The saved string must hold at least 100 semicolon-separated values, in a multiple of 4 +
        // 2 * 3 = 10; the count is the failure message.
        Assert.True(values >= 100 && values % (4 + 2 * 3) == 0, values.ToString());
        EngineHost.Frame();
        // One label, the time, is drawn, and five more frames leave it unchanged, so the timer has
        // stopped.
        string time = GUI.Drawn.Single();
        EngineHost.Frames(5);
        Assert.Equal(time, GUI.Drawn.Single());

        // The example's nitro key (left shift) drains the turbo barrel while held.
        Assert.Equal(100, player.TurboModule.barrel.Value);
        Input.SetKey(KeyCode.LeftShift, true);
        EngineHost.Frames(10);
        Assert.InRange(player.TurboModule.barrel.Value, 80, 99);
        Input.SetKey(KeyCode.LeftShift, false);

        // The recording car's health: a hard hit on the hull takes 40 - 10 from its part "Body1".
        var rock = new Collision2D { collider = Go("Rock").AddComponent<BoxCollider2D>(), relativeVelocity = new Vector2(40, 0) };
        player.transform.Find("Hull").SendMessageUpwards("OnCollisionEnter2D", rock);
        // 100 health minus (40 - 10) = 30 leaves 70.
        Assert.Equal(70, player.HealthModule.Value, 3);
        // A jump pressed in a frame with no physics step still jumps.
        Input.SetKey(KeyCode.Space, false);
        EngineHost.Frame();
        // The barrel is refilled and the car stopped, so the jump is measured from zero speed.
        player.JumpModule.barrel.Value = 1;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        EngineHost.FixedStep = 0.01f;
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Frames(2);
        Assert.Equal(50 * 0.02f, player.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CheatWindowIsBuiltOnceAndAClickOrCloseHidesIt()
    {
        Fresh();
        // A click hides the window, so nothing is drawn after Energy On.
        GameCheats.Create();
        Click("Energy On");
        Assert.Empty(GUI.Drawn);
        // Create shows the window again, now offering Energy Off because debug energy is on.
        GameCheats.Create();
        EngineHost.Frame();
        Assert.Contains("Energy Off", GUI.Drawn);
        Click("Close");
        Assert.Empty(GUI.Drawn);
        // With the window closed the click does nothing: no coins are added and debug energy stays
        // on.
        Click("5k coins");
        Assert.Equal(0, ProgressManager.instance.game.currency);
        Assert.True(GameEnergyLogic.instance.isDebug);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DownloadManagerLogsAFailedOrEmptyDownloadAndSkipsTheCallback()
    {
        Fresh();
        string empty = Path.Combine(Application.persistentDataPath, "empty.txt");
        File.WriteAllText(empty, "");
        bool called = false;
        string log = Logged(() =>
        {
            // One address names a file that does not exist and the other an empty file; neither
            // may reach the callback.
            DownloadManager.InitWithUrl(Path.Combine(Application.persistentDataPath, "missing.txt"), r => called = true);
            DownloadManager.InitWithUrl(empty, r => called = true);
            EngineHost.Frames(3);
        });
        Assert.False(called);
        Assert.Contains("missing.txt", log);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DownloadManager>());
        Assert.Empty(EngineHost.Exceptions);
    }
}
