// Stand-in for the Unity player itself: the player loop, scene loading and asset registry, driven by the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static readonly Dictionary<string, List<Object>> prefabs = new Dictionary<string, List<Object>>();
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
        static readonly Dictionary<(Type, string, bool), (MethodInfo method, int args)> methods = new Dictionary<(Type, string, bool), (MethodInfo, int)>();
        static bool inFrame;
        static float fixedAccumulator;

        public static event Action<string> SceneLoading;
        public static float FixedStep = 0.02f;
        public static List<string> BuildScenes = new List<string>();
        public static bool MakingTemplates;
        public static bool QuitRequested;
        public static string LastOpenedUrl;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset(string dataPath = null)
        {
            PlayerPrefs.Save();
            foreach (var o in live.Concat(prefabs.Values.SelectMany(l => l)).Concat(placeholders.Values).ToArray()) Obliterate(o);
            live.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            prefabs.Clear();
            placeholders.Clear();
            BuildScenes.Clear();
            Exceptions.Clear();
            SceneLoading = null;
            inFrame = MakingTemplates = QuitRequested = false;
            LastOpenedUrl = null;
            FixedStep = 0.02f;
            fixedAccumulator = 0f;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            Input.Reset();
            Physics2D.RaycastAnswer = null;
            GUI.Pass(() => { });
            PlayerPrefs.Forget();
            if (dataPath != null) Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath ?? Application.NewDataFolder();
        }

        static void Obliterate(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    if (c is Transform t) foreach (var ch in t.children) Obliterate(ch.gameObject);
                }
        }

        public static void RegisterPrefab(string path, Object asset)
        {
            if (!prefabs.TryGetValue(path, out var list)) prefabs[path] = list = new List<Object>();
            list.Add(asset);
            if (asset is GameObject g) MakeAsset(g);
        }

        // Templates take no part in the scene: no player loop, no Find, no unloading.
        internal static void MakeAsset(GameObject g)
        {
            g.asset = true;
            live.Remove(g);
            foreach (var ch in g.transform.children) MakeAsset(ch.gameObject);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds;
            for (int i = 0, cap = (int)(seconds / FixedStep) * 10 + 10; Time.time < end && i < cap; i++) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            // Each frame advances every clock by exactly FixedStep (times timeScale for
            // Time.time), unlike Unity, whose clocks follow wall time, so realtimeSinceStartup
            // here is simulated too.
            Time.unscaledDeltaTime = FixedStep;
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FixedStep;

            foreach (var c in Components())
                if (c.isOn && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            fixedAccumulator += Time.deltaTime;
            // At most 10 FixedUpdate passes run in one frame; Unity bounds catch-up by
            // maximumDeltaTime instead.
            for (int i = 0; fixedAccumulator >= Time.fixedDeltaTime - 1e-5f && i < 10; i++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Resume(typeof(WaitForFixedUpdate));
            }
            Broadcast("Update");
            Resume(null);
            Broadcast("LateUpdate");
            GUI.Pass(() => Broadcast("OnGUI"));
            Resume(typeof(WaitForEndOfFrame));
            coroutines.RemoveAll(c => c.done);

            foreach (var d in destroyQueue.ToArray())
                if (Time.time >= d.at)
                {
                    destroyQueue.Remove(d);
                    Kill(d.obj);
                }
            inFrame = false;
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(load.name, load.additive);
            }
            Input.EndFrame();
            PlayerPrefs.Save();
        }

        static List<Component> Components()
        {
            var list = new List<Component>();
            foreach (var g in live) list.AddRange(g.components);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (var c in Components())
                if (c.isOn && c.started) Send(c, message);
        }

        // kind: WaitForFixedUpdate / WaitForEndOfFrame for those phases, null for the phase after Update.
        static void Resume(Type kind)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy || c.owner.gameObject.asset)
                {
                    c.Stop();
                    continue;
                }
                var w = c.wait;
                bool ready = kind == typeof(WaitForEndOfFrame) ? w is WaitForEndOfFrame
                    : kind != null ? w is WaitForFixedUpdate && c.frame < Time.frameCount
                    : !(w is WaitForEndOfFrame || w is WaitForFixedUpdate) && c.frame < Time.frameCount && w switch
                    {
                        Coroutine sub => sub.done,
                        CustomYieldInstruction y => !y.keepWaiting,
                        WaitForSeconds _ => Time.time >= c.until,
                        _ => true,
                    };
                if (ready) Step(c);
            }
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                c.Stop();
                return;
            }
            var y = c.routine.Current;
            c.frame = Time.frameCount;
            c.wait = y;
            if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) c.wait = c.owner.StartCoroutine(e);
        }

        // Finds a message by name on the type or its bases, private ones too; with an argument a one-parameter method is preferred.
        internal static MethodInfo FindMethod(Type type, string name, bool hasArg) => Lookup(type, name, hasArg).method;

        static (MethodInfo method, int args) Lookup(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out var found)) return found;
            for (var t = type; t != null && found.method == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n <= 1 && !m.ContainsGenericParameters && (found.method == null || n == (hasArg ? 1 : 0)))
                        found = (m, n);
                }
            return methods[(type, name, hasArg)] = found;
        }

        internal static bool Send(object target, string name, object arg = null, bool hasArg = false)
        {
            var (m, n) = Lookup(target.GetType(), name, hasArg);
            if (m == null) return false;
            try
            {
                if (m.Invoke(target, n == 1 ? new[] { arg } : null) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
            return true;
        }

        // Destroys at once: OnDisable, then OnDestroy, children too.
        internal static void Kill(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                KillTree(g);
                g.transform.parentT?.children.RemoveAll(t => ReferenceEquals(t, g.transform));
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        static void KillTree(GameObject g)
        {
            foreach (var c in g.components.ToArray()) KillComponent(c);
            foreach (var ch in g.transform.children.ToArray()) KillTree(ch.gameObject);
            g.destroyed = true;
            live.Remove(g);
        }

        static void KillComponent(Component c)
        {
            if (c.isOn)
            {
                c.isOn = false;
                Send(c, "OnDisable");
            }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            (c as MonoBehaviour)?.StopAllCoroutines();
        }

        internal static void RequestLoad(string name, bool additive)
        {
            if (inFrame) pendingLoads.Add((name, additive));
            else Load(name, additive);
        }

        /// <summary>
        /// No scene file is read here: a load only destroys the root objects not kept on load,
        /// updates the loaded level, raises SceneLoading and sends OnLevelWasLoaded.
        /// </summary>
        static void Load(string name, bool additive)
        {
            if (!additive)
            {
                foreach (var g in live.Where(g => g.transform.parentT == null && !g.keepOnLoad).ToArray()) Kill(g);
                Application.loadedLevelName = name;
                // A name missing from BuildScenes still loads here, with loadedLevel -1, where
                // Unity refuses to load a scene not in the build.
                Application.loadedLevel = BuildScenes.IndexOf(name);
            }
            SceneLoading?.Invoke(name);
            if (additive) return;
            foreach (var c in Components())
                if (c is MonoBehaviour && c.gameObject.activeInHierarchy) Send(c, "OnLevelWasLoaded", Application.loadedLevel, true);
        }
    }
}
