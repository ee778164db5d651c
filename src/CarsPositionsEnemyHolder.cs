/*
 * Switches a progress thumb between its alive and dead graphics, leaving exactly one of the two
 * active.
 */
using UnityEngine;

public class CarsPositionsEnemyHolder : MonoBehaviour {
    public GameObject ObjAlive;
    public GameObject ObjDead;
    public void SetAlive(){
        ObjAlive.SetActive(true);
        ObjDead.SetActive(false);
    }
    public void SetDead(){
        ObjAlive.SetActive(false);
        ObjDead.SetActive(true);
    }
}
