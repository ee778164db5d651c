/*
 * When enabled, puts the renderer on the named sorting layer with order 10, and each frame sets
 * the local rotation from the parent's z angle; parent z 30 gives (-120, -90, 0).
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
    public string SortingLayer = "Decor_Far";

    void OnEnable()
    {
        var renderer = this.gameObject.GetComponent<Renderer>();
        if (renderer)
        {
            renderer.sortingLayerName = this.SortingLayer;
            renderer.sortingOrder = 10;
        }
    }

    void Update()
    {
        if (this.transform.parent!=null)
        {
            this.transform.localRotation = Quaternion.Euler(new Vector3(-this.transform.parent.eulerAngles.z -90f, -90f, 0));
        }
        
    }
}
