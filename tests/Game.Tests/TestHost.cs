using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The tests' part of the host: a new run for each test, and the helpers every test file uses to
// build scene objects and prefabs, reach serialized fields, run frames and read the log.
public static class TestHost
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // A new run: the engine reset (an empty scene, a fresh save in a new data folder unless one is
    // given), the static state of the game and the services put back, "ShopCanvasWindow" built
    // when the game loads it, the no-video popup registered. Returns the scenes loaded from now on.
    public static List<string> Fresh(string dataPath = null)
    {
        EngineHost.Reset(dataPath);
        InAppManager.instance = null;
        LocalNotification.CancelAllNotification();
        Audio.soundEnabled = Audio.musicEnabled = true;
        GameEnergyLogic.instance.isDebug = false;
        TutorialInterface.isTutorial = false;
        RateUs.previousSuccessLevelAndFirstWin = false;
        EngineHost.SceneLoading += name => { if (name == "ShopCanvasWindow") ShopRig.BuildShopWindow(); };
        NoVideoPrefab();
        return Loads();
    }

    // The names of the scenes loaded from now on.
    public static List<string> Loads()
    {
        var scenes = new List<string>();
        EngineHost.SceneLoading += scenes.Add;
        return scenes;
    }

    // The next start of the game: a new run on the same data folder, which reads the save again.
    public static List<string> Restart() => Fresh(Application.persistentDataPath);

    // A new object under parent, with the given components.
    public static GameObject Go(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    public static Text Txt(string name, Transform parent) => Go(name, parent, typeof(Text)).GetComponent<Text>();

    // A button as the prefabs have it: Art/backdrop image, a label and an animator.
    public static Button Btn(string name, Transform parent)
    {
        var b = Go(name, parent, typeof(RectTransform), typeof(Image), typeof(Animator), typeof(Button)).GetComponent<Button>();
        var art = Go("Art", b.transform);
        Go("backdrop", art.transform, typeof(Image));
        Go("Button", art.transform, typeof(Animator));
        Go("glow", art.transform);
        Go("Text", b.transform, typeof(Text));
        return b;
    }

    // A component on a new object that stays inactive until the caller activates it.
    public static T Inactive<T>(string name, Transform parent = null) where T : Component
    {
        var go = Go(name, parent);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // A scene object built inactive, set up, then activated (as a scene load wakes it).
    public static T Build<T>(string name, Action<T> setup = null) where T : Component
    {
        var c = Inactive<T>(name);
        setup?.Invoke(c);
        c.gameObject.SetActive(true);
        return c;
    }

    // Registers what build makes as the asset at path, as the editor's prefabs are.
    public static GameObject Prefab(string path, Func<GameObject> build)
    {
        EngineHost.MakingTemplates = true;
        try
        {
            var go = build();
            EngineHost.RegisterPrefab(path, go);
            return go;
        }
        finally { EngineHost.MakingTemplates = false; }
    }

    // The no-video popup the game instantiates when no video is available.
    static void NoVideoPrefab()
    {
        Prefab("CanvasNoVideo", () =>
        {
            var root = Go("CanvasNoVideo");
            var content = Go("content", root.transform);
            content.SetActive(false);
            root.AddComponent<NoVideoAvailable>().content = content;
            return root;
        });
    }

    // A serialized field, private or inherited, as the editor sets and the tests read it.
    public static void Set(object target, string field, object value)
    {
        var f = Field(target, field);
        f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
    }

    public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

    static FieldInfo Field(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, Fields) is FieldInfo f) return f;
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // Runs frames until done, for seconds of game time at the most.
    public static void RunUntil(Func<bool> done, float seconds = 10f)
    {
        for (float t = 0; t < seconds && !done(); t += EngineHost.FixedStep) EngineHost.Frame();
    }

    // What the game writes with Debug.Log while run goes on.
    public static string Logged(Action run)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    // A time seconds ago in the game's saved date format.
    public static string Ago(double seconds) =>
        DateTime.Now.AddSeconds(-seconds).ToString("yyyy.dd.MM HH:mm:ss", CultureInfo.InvariantCulture);
}
