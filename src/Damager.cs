/*
 * Takes damage from the player's health each time a collision with a CarMain or CarMainChild
 * object begins; the controller is fetched from RaceManager on first use.
 */
using UnityEngine;

public class Damager : MonoBehaviour {

    Car2DController _carMain;
    Car2DController carMain { get { if (_carMain == null) { _carMain = RaceManager.instance.carController; } return _carMain; } }
    
    public int damage = 10;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.tag == "CarMain" || col.transform.tag == "CarMainChild")
        {
            if (carMain != null)
            {
                carMain.HealthModule.ChangeHealth(-damage);
            }
        }
    }
}
