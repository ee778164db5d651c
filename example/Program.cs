/*
 * Drives one start of the game the way the Unity player would, reporting each step on the console.
 * Main sets up the data folder and subscribes OnSceneLoading, which builds each scene's objects by
 * name through BuildScene. Main then runs the splash and the menu load, taps the title screen,
 * taps through the comic frames if a comic appears, and waits for level "1_1". The fields loaded
 * and label pass state from OnSceneLoading back to Main's wait conditions and to the next scene
 * report.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// The host's part, as the Unity player and the editor's scenes would do it: builds each scene's
// objects when the game loads it, runs frames, and taps where a player would tap.
public static class Program
{
    /// <summary>
    /// Name of the most recent scene given to OnSceneLoading; the RunUntil conditions in Main poll
    /// it to know when a scene has arrived.
    /// </summary>
    static string loaded;
    /// <summary>
    /// Level label of the latest scene that had a Preloader, otherwise null; the next scene load
    /// prints its text before replacing it.
    /// </summary>
    static Text label;

    public static void Main(string[] args)
    {
        // The first argument, if given, names the data folder; otherwise "run-data" under the
        // current directory is used, made absolute before Reset.
        string data = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "run-data");
        EngineHost.Reset(Path.GetFullPath(data));
        Console.WriteLine("[host] data folder " + Application.persistentDataPath
            + (PlayerPrefs.HasKey("p_game") ? " (saved progress found)" : " (fresh)"));
        // Subscribed before the splash asks for the menu, so every scene the game loads from then
        // on gets its objects built.
        EngineHost.SceneLoading += OnSceneLoading;

        var splash = BuildSplash();
        EngineHost.RunSeconds(1f);
        Console.WriteLine("[host] splash background " + splash.SplashCamera.backgroundColor + ", logo shown: " + splash.LogoLorvizo.activeSelf);
        splash.LoadMenu();
        EngineHost.RunSeconds(2f);
        Console.WriteLine("[host] progress: pack " + ProgressManager.instance.levels.active_pack
            + " level " + ProgressManager.instance.levels.active_level + ", coins " + ProgressManager.instance.game.currency
            + ", tutorial race " + ProgressManager.instance.tutorial.tutorRace);

        Console.WriteLine("[host] tap on the title screen");
        UnityEngine.Object.FindObjectOfType<MainPreloaderScript>().LoadLocations();
        // Stops at whichever of "Comix" or "Locations" loads first, or after 10 seconds of stepped
        // time.
        RunUntil(() => loaded == "Comix" || loaded == "Locations", 10f);

        var comix = UnityEngine.Object.FindObjectOfType<ComixView>();
        if (comix != null)
        {
            // At most one tap per comic frame, with three built by BuildScene, and the loop stops
            // early once a tap has moved the game to another scene.
            for (int i = 0; i < comix.images.Count && loaded == "Comix"; i++)
            {
                EngineHost.RunSeconds(0.5f);
                Console.WriteLine("[host] tap: next frame");
                comix.OnBtnNextClick();
            }
            RunUntil(() => loaded == "1_1", 10f);
        }
        else
            EngineHost.RunSeconds(1f);
        Console.WriteLine("[host] ended in scene " + Application.loadedLevelName);
        EngineHost.Reset(Application.persistentDataPath);
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // Time advances by FixedStep per frame, not by wall clock. The condition is checked before
        // each frame, so a condition that is already true runs no frames.
        for (float t = 0; t < seconds && !done(); t += EngineHost.FixedStep)
            EngineHost.Frame();
    }

    // The "Splash" scene (the tests build it with this too).
    public static SplashManager BuildSplash()
    {
        var root = new GameObject("Splash");
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        var selrinex = new GameObject("LogoSelrinex");
        var lorvizo = new GameObject("LogoLorvizo");
        lorvizo.SetActive(false);
        // The root stays inactive while SplashManager is added and wired. Its scripts therefore
        // start only at the activation below, with all four fields already set.
        root.SetActive(false);
        var splash = root.AddComponent<SplashManager>();
        splash.SplashCamera = camera;
        splash.LogoSelrinex = selrinex;
        splash.LogoLorvizo = lorvizo;
        root.SetActive(true);
        return splash;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent.transform);
        o.SetActive(active);
        return o;
    }

    static void OnSceneLoading(string name)
    {
        // The cast to object compares only the reference, skipping Unity's destroyed-object
        // equality, so a label from the previous scene is still reported.
        if ((object)label != null)
            Console.WriteLine("[host] the preloader showed \"" + label.text + "\" (shown: " + label.gameObject.activeSelf + ")");
        loaded = name;
        Console.WriteLine("[host] scene " + name);
        // Only the "Preloader" scene builds a Preloader, so for every other scene label becomes
        // null.
        var preloader = BuildScene(name).GetComponentInChildren<Preloader>();
        label = preloader != null ? preloader.levelLabel : null;
    }

    // The objects of a scene the start passes through, as the editor's scene holds them (the tests
    // build these scenes with it too).
    public static GameObject BuildScene(string name)
    {
        var root = new GameObject(name);
        // Kept inactive until every field is wired, then activated at the end; an unknown name
        // yields just an empty active root.
        root.SetActive(false);
        switch (name)
        {
            case "MainPreloader":
                Child(root, "PostProcessLoader").AddComponent<PostProcessLoader>();
                var title = Child(root, "Title").AddComponent<MainPreloaderScript>();
                var shade = Child(root, "Shade");
                shade.AddComponent<Animator>();
                title.image = Child(shade, "Image").AddComponent<Image>();
                title.image.color = new Color(0f, 0f, 0f, 0f);
                break;
            case "Comix":
                var comix = Child(root, "Comix").AddComponent<ComixView>();
                for (int i = 0; i < 3; i++)
                    comix.images.Add(Child(root, "Frame" + i, false));
                foreach (var frame in comix.images)
                    frame.AddComponent<Animator>();
                break;
            case "Preloader":
                var preloader = Child(root, "Preloader").AddComponent<Preloader>();
                preloader.egyptText = Child(root, "egypt", false);
                preloader.pompeiText = Child(root, "pompei", false);
                preloader.antarcticaText = Child(root, "antarctica", false);
                preloader.transilvaniaText = Child(root, "transilvania", false);
                preloader.nemesisText = Child(root, "nemesis", false);
                preloader.necropolisText = Child(root, "necropolis", false);
                preloader.levelLabel = Child(root, "LevelLabel").AddComponent<Text>();
                // OnSceneLoading prints this label's text at the next scene load, so the printed
                // text shows whether the preloader replaced this initial text.
                preloader.levelLabel.text = "Level *";
                preloader.PackLabelAnim = Child(root, "PackLabel").AddComponent<Animation>();
                preloader.carsSprites = new GameObject[6];
                for (int i = 0; i < 6; i++)
                    preloader.carsSprites[i] = Child(root, "car" + i, false);
                // Fills the first three slots of the Preloader's existing dots array; no new array
                // is made here.
                for (int i = 0; i < 3; i++)
                    preloader.dots[i] = Child(root, "dot" + i, false);
                break;
        }
        root.SetActive(true);
        return root;
    }
}
