using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Pool of the floating bonus message labels of the race HUD. A label is free while its object
// is inactive; labels are handed out in turn.
public class LabelPool
{
    public class LabelObject
    {
        public Text label;
        public Transform transform;
        public Animation animation;
    }

    private static List<LabelObject> labels = new List<LabelObject>();
    private static int next = 0;

    // Builds count inactive labels under a new container and returns the container.
    public static GameObject Init(int count)
    {
        GameObject container = new GameObject("LabelPool", typeof(RectTransform));
        labels.Clear();
        next = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject("BonusLabel", typeof(RectTransform));
            go.transform.SetParent(container.transform);
            go.SetActive(false);

            LabelObject obj = new LabelObject();
            obj.label = go.AddComponent<Text>();
            obj.animation = go.AddComponent<Animation>();
            obj.transform = go.transform;
            labels.Add(obj);
        }
        return container;
    }

    // A free label, or null when all are showing.
    public static LabelObject GetLabelObject()
    {
        for (int i = 0; i < labels.Count; i++)
        {
            LabelObject obj = labels[(next + i) % labels.Count];
            if (!obj.transform.gameObject.activeSelf)
            {
                next = (next + i + 1) % labels.Count;
                return obj;
            }
        }
        return null;
    }
}
