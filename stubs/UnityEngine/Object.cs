// Stand-in for UnityEngine.Object (Unity engine): identity, Unity's null semantics, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;

        /// <summary>
        /// A null original fails here with a NullReferenceException inside the clone, where Unity
        /// throws an ArgumentException.
        /// </summary>
        public static Object Instantiate(Object original) => Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) EngineHost.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // The flag is set on a child object as well, whereas Unity applies DontDestroyOnLoad
            // only to root objects or to components on root objects.
            if (go != null) go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectsOfType(typeof(T), includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.live)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        // Cloning: Unity copies the serialized state and points references inside the copied hierarchy at the copies.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                var copy = (Object)New(original.GetType());
                copy.name = original.name + "(Clone)";
                map[original] = copy;
                CopyFields(original, copy, map);
                if (copy is ScriptableObject so) so.Created();
                return copy;
            }
            var all = new List<GameObject>();
            Collect(root, all);
            bool asset = EngineHost.MakingTemplates;
            foreach (var g in all)
            {
                var ng = new GameObject(g.name, g.tag, g.layer, g.activeSelf, asset);
                map[g] = ng;
                foreach (var c in g.components)
                {
                    var nc = (Component)New(c.GetType());
                    nc.gameObject = ng;
                    ng.components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (var g in all)
                foreach (var c in g.components) CopyFields(c, map[c], map);
            foreach (var g in all)
            {
                var t = (Transform)map[g.transform];
                if (g != root) t.parentT = (Transform)map[g.transform.parentT];
                foreach (var ch in g.transform.children) t.children.Add((Transform)map[ch]);
            }
            var top = (GameObject)map[root];
            top.name += "(Clone)";
            if (placed)
            {
                top.transform.position = position;
                top.transform.rotation = rotation;
            }
            if (!asset)
            {
                foreach (var g in all) EngineHost.live.Add((GameObject)map[g]);
                top.SyncTree();
            }
            return (Object)map[original];
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, all);
        }

        internal static object New(Type t) => Activator.CreateInstance(t, true);

        // Fields Unity would serialize: engine state, public or [SerializeField], not [NonSerialized]; delegates are not kept.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))) yield return f;
                }
        }

        static readonly object Skip = new object();

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                var v = CloneValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // A plain object reached twice through the copied fields is copied once, and both
            // fields then share that copy. Unity serializes such objects by value, so without
            // [SerializeReference] each field gets its own copy.
            if (map.TryGetValue(v, out var done)) return done;
            var type = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map));
                return nl;
            }
            bool own = type.Assembly == typeof(Object).Assembly || (type.IsSerializable && type.Assembly != typeof(object).Assembly);
            if (!own) return Skip;
            // The copy keeps the value's runtime type. Without [SerializeReference], Unity's
            // serializer rebuilds a field as its declared type and drops any data that belongs to
            // a derived class.
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? New(type) : RuntimeHelpers.GetUninitializedObject(type);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
