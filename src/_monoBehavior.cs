/*
 * Lazy singleton: the first read of instance creates a new GameObject, adds this component to it
 * and caches that component.
 */
using UnityEngine;

public class _monoBehavior : MonoBehaviour
{
    private static _monoBehavior _instance = null;
    public static _monoBehavior instance {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("_car2dModuleBase");
                _instance = go.AddComponent<_monoBehavior>();
            }

            return _instance;
        }
    }
}
