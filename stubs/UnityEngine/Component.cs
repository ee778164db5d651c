// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): lifecycle state, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;
        [NonSerialized] internal bool awoken, isOn, started;

        public GameObject gameObject { get => gameObjectRef; internal set => gameObjectRef = value; }
        public Transform transform => gameObjectRef.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }
        /// <summary>
        /// Only the strings are compared, so a tag that is not defined just gives false in this
        /// stub, whereas Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => gameObjectRef.tag == tag;

        internal virtual bool EnabledFlag => true;

        // Brings the component in line with its object's activation: Awake once, then OnEnable/OnDisable on changes.
        internal void Sync()
        {
            if (destroyed || gameObjectRef.asset) return;
            bool act = gameObjectRef.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                EngineHost.Send(this, "Awake");
            }
            if (!act && this is MonoBehaviour mb) mb.StopAllCoroutines();
            bool on = act && awoken && EnabledFlag && !destroyed;
            if (on == isOn) return;
            isOn = on;
            EngineHost.Send(this, on ? "OnEnable" : "OnDisable");
        }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInParent<T>(includeInactive);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectRef.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectRef != null) Sync();
            }
        }
        internal override bool EnabledFlag => enabledValue;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value != null);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            routines.Add(c);
            EngineHost.coroutines.Add(c);
            EngineHost.Step(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in routines.ToArray()) if (c.routine == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopAllCoroutines()
        {
            foreach (var c in routines.ToArray()) c.Stop();
        }
    }
}
