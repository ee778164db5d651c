/*
 * Car modules get a serializable Barrel gauge, drained each frame while in use or refilled when
 * Restore is set, plus helpers for instantiating, destroying, delayed disabling and random values.
 * Coroutines run on _monoBehavior.instance, so Barrel.Start and Disable rely on it.
 */
using UnityEngine;
using System.Collections;

using Random = UnityEngine.Random;

public class Car2DModuleBase {

    [System.Serializable]
    public class Barrel {

        [HideInInspector]
        public bool isUse;
        public float MaxValue;
        public float Value;

        public bool Restore;
        public float RestoreTime;
        public float UsageValue = 1;

        public delegate void OnValueChanged();
        public event OnValueChanged OnValueChangedEvent;

        /// <summary>
        /// Each call starts another endless loop, so calling it twice makes the barrel drain or
        /// refill twice per frame.
        /// </summary>
        public void Start() {
            _monoBehavior.instance.StartCoroutine(BarrelEnam());
        }

        public void Use(bool _use) {
            isUse = _use;
        }

        /// <summary>
        /// Lowers Value by UsageValue, clamped to 0..MaxValue; the loop calls this once per frame
        /// while in use, so drain depends on frame rate.
        /// </summary>
        public void Use() {
            Value = Mathf.Clamp(Value - UsageValue, 0, MaxValue);
            if (OnValueChangedEvent != null) {
                OnValueChangedEvent();
            }
        }
		
		/// <summary>
		/// Cost is a percentage of MaxValue: with MaxValue 200 and Cost 25, Value rises by 50,
		/// capped at MaxValue.
		/// </summary>
		public void Increase(float Cost){
			
			if(Value+MaxValue/100*Cost <= MaxValue){
				Value = Value+MaxValue/100*Cost;
				if (OnValueChangedEvent != null) {
	                OnValueChangedEvent();
	            }
			}
			else{
				Value = MaxValue;
				if (OnValueChangedEvent != null) {
	                OnValueChangedEvent();
	            }
			}

        }

        IEnumerator BarrelEnam() {
            while (true) {
                if (isUse) {
                    Use();
                } else if (Restore) {
                    // Refills at MaxValue/RestoreTime per second, so an empty barrel fills in
                    // RestoreTime seconds; listeners are not notified here.
                    Value = Mathf.Clamp(Value + MaxValue / RestoreTime * Time.deltaTime, 0, MaxValue);
                }
                yield return null;
            }
        }

    }
    public Car2DModuleBase() {

    }

    public GameObject Instantiate(GameObject _item) {
        return GameObject.Instantiate(_item);
    }

    public void StartCourotine(IEnumerator routine) {
        _monoBehavior.instance.StartCoroutine(routine);
    }

    /// <summary>
    /// Zero destroys now, a positive time delays by that many seconds, and a negative time does
    /// nothing.
    /// </summary>
    public void Destroy(Object target, int time = 0) {

        if (time == 0) {
            GameObject.Destroy(target);
        } else if (time > 0) {
            GameObject.Destroy(target, time);
        }

    }

    public void Disable(GameObject go, float t = 0) {
        StartCourotine(DisableI(go, t));
    }

    /// <summary>
    /// With t of 0 or less the loop is skipped and the object is disabled as soon as the coroutine
    /// starts.
    /// </summary>
    public IEnumerator DisableI(GameObject go, float t = 0) {
        while (t > 0) {
            t -= Time.deltaTime;
            if (t <= 0) {
                go.SetActive(false);
            }
            yield return null;
        }
        go.SetActive(false);
    }

    public float Randomize(float min, float max) {
        return Random.Range(min, max);
    }
}
