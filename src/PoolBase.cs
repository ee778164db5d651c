using System.Collections.Generic;
using UnityEngine;

// Reusable copies of Resources prefabs, kept under this object. An object goes back to the pool
// by being deactivated.
public class PoolBase : MonoBehaviour
{
    // Prefabs made ahead by LoadPool, Count copies each.
    public string[] Prefabs = new string[0];
    public int Count = 5;

    private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

    public void LoadPool()
    {
        foreach (string prefab in Prefabs)
        {
            for (int i = 0; i < Count; i++)
                Create(prefab);
        }
    }

    // An inactive copy of the prefab (a new one when all are busy); null if there is no such prefab.
    public GameObject GetObject(string prefab)
    {
        if (prefab == null)
            return null;
        List<GameObject> copies;
        if (pool.TryGetValue(prefab, out copies))
        {
            foreach (GameObject copy in copies)
            {
                if (copy != null && !copy.activeSelf)
                    return copy;
            }
        }
        return Create(prefab);
    }

    public GameObject spawnAtPoint(string prefab, Vector3 point)
    {
        GameObject copy = GetObject(prefab);
        if (copy == null)
            return null;
        copy.transform.parent = transform;
        copy.transform.position = point;
        copy.SetActive(true);
        return copy;
    }

    // Spawns on the target and follows it.
    public GameObject spawnAtPoint(string prefab, Transform target)
    {
        GameObject copy = spawnAtPoint(prefab, target.position);
        if (copy != null)
            copy.transform.parent = target;
        return copy;
    }

    private GameObject Create(string prefab)
    {
        GameObject asset = Resources.Load<GameObject>(prefab);
        if (asset == null)
            return null;
        GameObject copy = Instantiate(asset);
        copy.SetActive(false);
        copy.transform.parent = transform;
        if (!pool.ContainsKey(prefab))
            pool[prefab] = new List<GameObject>();
        pool[prefab].Add(copy);
        return copy;
    }
}
