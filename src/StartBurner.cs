/*
 * Shows particle objects when a collider on the "Car" layer enters the trigger. ParticleObj is
 * hidden at start and shown on entry, together with every object in ParticlesObj. With Once set,
 * the played flag makes later entries do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartBurner : MonoBehaviour
{   
    public GameObject ParticleObj;
    public List<GameObject> ParticlesObj = new List<GameObject>();
    public bool Once = true;
    private bool played;
    List<Transform> Picked = new List<Transform>();

    public void Start()
    {
        if (ParticleObj != null) {
            ParticleObj.SetActive (false);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(Once && played)
            return;
        
        
        if (other.gameObject.layer == LayerMask.NameToLayer("Car"))
        {
            if (ParticleObj != null) { 
                ParticleObj.SetActive(true);
            }


            for (int i = 0; i < ParticlesObj.Count; i++) {
                ParticlesObj [i].SetActive (true);
            }

            played = true;        
        }
    }

    void Update()
    {
    }
}
