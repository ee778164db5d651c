/*
 * On enable, gets a shadow from ShadowPool for this transform at the given size; while size is
 * zero, it waits one physics step at a time before asking.
 */
using UnityEngine;
using System.Collections;

public class Shadow : MonoBehaviour {

    public float size;
    public Transform shadow;
    
    void OnEnable()
    {
        if(size == 0)
        {
            StartCoroutine(CastWhenSized());
            return;
        }
        
        shadow = ShadowPool.instance.CastShadow(transform, size);
    }
    

    IEnumerator CastWhenSized()
    {
        while(size == 0)
            yield return new WaitForFixedUpdate();

        shadow = ShadowPool.instance.CastShadow(transform, size);
    }
}
