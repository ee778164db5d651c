using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Keeps the level's objects active only near the camera: the objects it is given are switched on
// within Range half screen widths of the camera and off beyond.
public class ObjectsActivator : MonoBehaviour
{
    public static ObjectsActivator activator;

    public int Range;

    private Camera cam;
    private List<Transform> objects = new List<Transform>();

    public static ObjectsActivator Create(Transform camera, int range)
    {
        activator = new GameObject("ObjectsActivator").AddComponent<ObjectsActivator>();
        activator.cam = camera.GetComponent<Camera>();
        activator.Range = range;
        return activator;
    }

    // Removes the objects with this tag from the level (harder difficulty objects).
    public void DeactivateObjectsWithTag(string tag)
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
            go.SetActive(false);
    }

    public void SetObjects<T>() where T : Component
    {
        foreach (T item in FindObjectsOfType<T>())
            Add(item.transform);
    }

    // Untagged scenery sprites that are not part of something physical.
    public void SetUntaggedSprites()
    {
        foreach (tk2dSprite sprite in FindObjectsOfType<tk2dSprite>())
        {
            if (sprite.gameObject.CompareTag("Untagged") && sprite.GetComponentInParent<Rigidbody2D>() == null)
                Add(sprite.transform);
        }
    }

    public void StartActivation()
    {
        StartCoroutine(Activation());
    }

    // The object is gone for good (taken or broken) and stays as it is.
    public void DestroyedTransform(Transform t)
    {
        objects.Remove(t);
    }

    private void Add(Transform t)
    {
        if (!objects.Contains(t))
            objects.Add(t);
    }

    IEnumerator Activation()
    {
        while (true)
        {
            float distance = Range * cam.orthographicSize * cam.aspect;
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                if (objects[i] == null)
                {
                    objects.RemoveAt(i);
                    continue;
                }
                bool near = Mathf.Abs(objects[i].position.x - cam.transform.position.x) < distance;
                if (objects[i].gameObject.activeSelf != near)
                    objects[i].gameObject.SetActive(near);
            }
            yield return null;
        }
    }
}
