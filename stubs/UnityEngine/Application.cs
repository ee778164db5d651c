// Stand-in for Unity's Application, Time, Debug, PlayerPrefs, Resources, ScriptableObject, TextAsset, WWW and script attributes (Unity engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public static class Application
    {
        /// <summary>
        /// Each run gets a new, empty folder under the system temp path, so prefs and files start
        /// empty unless the host sets another path. Unity's path stays the same for an app across
        /// runs.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = NewDataFolder();
        /// <summary>
        /// platform and identifier are fixed values here. Unity reports the platform it runs on and
        /// the bundle id from the player settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier { get; } = "com.example.racing";
        public static int targetFrameRate { get; set; } = -1;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name) => EngineHost.RequestLoad(name, false);
        public static void LoadLevel(int index) => LoadLevel(EngineHost.BuildScenes[index]);
        public static void LoadLevelAdditive(string name) => EngineHost.RequestLoad(name, true);
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            PlayerPrefs.Save();
        }
        /// <summary>
        /// This only records the URL for the host. Unity opens it in the browser or in the app that
        /// handles it.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.LastOpenedUrl = url;

        internal static string NewDataFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("[log] " + message);
        public static void LogWarning(object message) => Console.Out.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.Out.WriteLine("[error] " + message);
        /// <summary>
        /// LogException is internal here, so game code cannot call it. Unity's LogException is
        /// public.
        /// </summary>
        internal static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            Console.Error.WriteLine("[exception] " + exception);
        }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static bool dirty;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                        values[e.Key] = e.Value[0] == "i" ? int.Parse(e.Value[1], CultureInfo.InvariantCulture) : e.Value[1];
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        static void Set(string key, object value)
        {
            Values[key] = value;
            dirty = true;
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => dirty |= Values.Remove(key);
        public static void DeleteAll()
        {
            Values.Clear();
            dirty = true;
        }

        public static void Save()
        {
            if (!dirty) return;
            dirty = false;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values.ToDictionary(e => e.Key, e => e.Value switch
            {
                int i => new[] { "i", i.ToString(CultureInfo.InvariantCulture) },
                _ => new[] { "s", (string)e.Value },
            })));
        }

        internal static void Forget()
        {
            values = null;
            dirty = false;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)New(type);
            FillSerializable(so, 0);
            so.Created();
            return so;
        }
        // Unity's serializer never leaves a [Serializable] class field null: it holds a new instance (nested up to its depth limit).
        static void FillSerializable(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(target) != null || !t.IsClass || t.IsAbstract || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)
                    || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                var v = Activator.CreateInstance(t);
                FillSerializable(v, depth + 1);
                f.SetValue(target, v);
            }
        }

        internal void Created()
        {
            EngineHost.Send(this, "Awake");
            EngineHost.Send(this, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public static class Resources
    {
        static readonly string[] TextKinds = { ".json", ".txt", ".xml", ".csv", ".bytes" };
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (EngineHost.prefabs.TryGetValue(path, out var list) && list.Find(type.IsInstanceOfType) is Object o) return o;
            var file = TextKinds.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            // An asset saved as JSON with "$type" is that ScriptableObject, as an untyped load of the .asset gives.
            if (file != null && type == typeof(Object) && AssetType(file) is Type assetType) type = assetType;
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset { text = Encoding.UTF8.GetString(File.ReadAllBytes(file)), name = Path.GetFileName(path) };
            if (file != null && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                var fields = SerializedFieldsOf(type);
                foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    if (fields.TryGetValue(p.Name, out var f)) f.SetValue(so, p.Value.Deserialize(f.FieldType, Json));
                return so;
            }
            // Unity answers null for a path that holds no asset; a typed load gets blank art.
            if (type == typeof(Object)) return null;
            var key = path + "\n" + type.FullName;
            if (!EngineHost.placeholders.TryGetValue(key, out var blank))
            {
                blank = Placeholder(type);
                blank.name = Path.GetFileName(path);
                EngineHost.placeholders[key] = blank;
            }
            return blank;
        }

        static Type AssetType(string file)
        {
            if (!file.EndsWith(".json")) return null;
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("$type", out var t)) return null;
                var name = t.GetString();
                return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null && typeof(ScriptableObject).IsAssignableFrom(x));
            }
            catch (JsonException) { return null; }
        }

        static Dictionary<string, FieldInfo> SerializedFieldsOf(Type type)
        {
            var d = new Dictionary<string, FieldInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in Object.SerializedFields(type)) d.TryAdd(f.Name, f);
            return d;
        }

        static Object Placeholder(Type type)
        {
            if (type == typeof(GameObject))
            {
                var go = new GameObject("", "Untagged", 0, true, true);
                go.AddComponent<Transform>();
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            return (Object)Object.New(type);
        }

        /// <summary>
        /// This frees nothing. Unity's version unloads unreferenced assets and returns an
        /// AsyncOperation to wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = url.StartsWith("http://") || url.StartsWith("https://")
                ? Http.GetByteArrayAsync(url)
                : ReadFile(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
        }

        static Task<byte[]> ReadFile(string path)
        {
            try { return Task.FromResult(File.ReadAllBytes(path)); }
            catch (Exception e) { return Task.FromException<byte[]>(e); }
        }

        public override bool keepWaiting => !download.IsCompleted;
        byte[] bytes => download.IsCompletedSuccessfully ? download.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public int bytesDownloaded => bytes.Length;
        public string error => keepWaiting ? null : download.Exception?.GetBaseException().Message;
        /// <summary>
        /// The downloaded bytes are ignored, and every read gives a new blank 2×2 texture. Unity's
        /// WWW decodes the PNG or JPG data into the texture.
        /// </summary>
        public Texture2D texture => new Texture2D(2, 2);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped. Unity's attribute keeps it in a public header field that the
        /// Inspector draws.
        /// </summary>
        public HeaderAttribute(string header) { }
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped. Unity's RangeAttribute keeps them as public fields for the
        /// Inspector slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
