/*
 * Keeps one shadow per registered transform and refits them all in LateUpdate, after objects have
 * moved for the frame. The static methods all act on the lazily created instance, and StartShadows
 * turns on the per-frame pass. Each pass casts a ray down onto the Ground layer, puts the shadow
 * at the hit point and scales it by height. The shadow is hidden when the target is inactive,
 * nothing is hit within maxHeight, or the scale is below minSize. Its entry is removed once the
 * target is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

// Drop shadows: a "Shadow" sprite on the ground under each registered object, smaller the higher
// the object is. Shadows show once StartShadows has been called.
public class ShadowPool : MonoBehaviour
{
    private class Caster
    {
        public Transform target;
        public Transform shadow;
        public float size;
    }

    private static ShadowPool _instance;
    public static ShadowPool instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject("ShadowPool").AddComponent<ShadowPool>();
            return _instance;
        }
    }

    private float maxHeight = 10f;
    private float minSize;
    private bool started;
    private List<Caster> casters = new List<Caster>();

    // No shadow for objects higher than this above the ground.
    public static void DisableHighObjects(float height)
    {
        instance.maxHeight = height;
    }

    // No shadow once it would be smaller than this.
    public static void DisableSizeLess(float size)
    {
        instance.minSize = size;
    }

    public static void StartShadows()
    {
        instance.started = true;
    }

    public static void Add(Transform target, float size)
    {
        instance.CastShadow(target, size);
    }

    // The target's shadow (one per target), size at ground level.
    public Transform CastShadow(Transform target, float size)
    {
        // A target that is already registered keeps its shadow and only gets the new size.
        foreach (Caster caster in casters)
        {
            if (caster.target == target)
            {
                caster.size = size;
                return caster.shadow;
            }
        }
        Transform shadow = Instantiate(Resources.Load<GameObject>("Shadow")).transform;
        shadow.parent = transform;
        shadow.gameObject.SetActive(false);
        Caster created = new Caster();
        created.target = target;
        created.shadow = shadow;
        created.size = size;
        casters.Add(created);
        return shadow;
    }

    void LateUpdate()
    {
        if (!started)
            return;
        // Bit mask of the layer named Ground, so the ray ignores every other layer.
        int ground = 1 << LayerMask.NameToLayer("Ground");
        // Walks backward so that RemoveAt does not skip the next entry.
        for (int i = casters.Count - 1; i >= 0; i--)
        {
            Caster caster = casters[i];
            if (caster.target == null)
            {
                Destroy(caster.shadow.gameObject);
                casters.RemoveAt(i);
                continue;
            }
            RaycastHit2D hit = Physics2D.Raycast(caster.target.position, Vector2.down, maxHeight, ground);
            // Scale falls linearly with height: size 2, a target 2.5 above the hit and maxHeight
            // 10 give 2 * (1 - 0.25) = 1.5.
            float scale = caster.size * (1 - (caster.target.position.y - hit.point.y) / maxHeight);
            bool visible = caster.target.gameObject.activeInHierarchy && hit.collider != null && scale >= minSize;
            caster.shadow.gameObject.SetActive(visible);
            if (visible)
            {
                caster.shadow.position = hit.point;
                caster.shadow.localScale = new Vector3(scale, scale, 1);
            }
        }
    }
}
