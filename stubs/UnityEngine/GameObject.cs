// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags, lookup and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset, keepOnLoad;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, "Untagged", 0, true, EngineHost.MakingTemplates)
        {
            AddComponent<Transform>();
            if (!asset) EngineHost.live.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, string tag, int layer, bool active, bool asset)
        {
            this.name = name;
            this.tag = tag;
            this.layer = layer;
            this.active = active;
            this.asset = asset;
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            SyncTree();
        }

        // Sends Awake/OnEnable/OnDisable wherever the activation state changed, parents before children.
        internal void SyncTree()
        {
            foreach (var c in components.ToArray()) c.Sync();
            foreach (var ch in transform.children.ToArray()) ch.gameObject.SyncTree();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)New(type);
            c.gameObject = this;
            if (c is Transform nt && components.Count > 0)
            {
                if (components[0].GetType() == type) return components[0];
                var old = transform;
                nt.Take(old);
                components[0] = nt;
                old.destroyed = true;
                return nt;
            }
            components.Add(c);
            c.Sync();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var ch in transform.children)
                foreach (var c in ch.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public T GetComponentInParent<T>() => InParents(typeof(T)).Cast<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();
        IEnumerable<Component> InParents(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components) if (type.IsInstanceOfType(c)) yield return c;
        }

        /// <summary>
        /// Only an exact name match on a live, active object counts; unlike Unity, a name with '/'
        /// is not read as a hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives null (or an empty array) here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var list = new List<GameObject>();
            for (var t = transform; t != null; t = t.parentT) list.Add(t.gameObject);
            bool received = false;
            foreach (var g in list)
                foreach (var c in g.components.OfType<MonoBehaviour>().ToArray())
                    received |= EngineHost.Send(c, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
