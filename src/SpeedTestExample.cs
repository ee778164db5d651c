using UnityEngine;

public class SpeedTestExample : MonoBehaviour {

    private float time;
    private bool isFinished;

    private bool saved;

    void OnGUI() {
        // Timing stops once any collider enters the trigger.
        if (!isFinished)
            time += Time.deltaTime;
        GUI.TextField(new Rect(10, 10, 65, 20), time.ToString());
    }

    public void OnTriggerEnter2D(Collider2D other) {
        isFinished = true;
        // saved limits saving to the first ghost-writing car.
        if (other.gameObject.GetComponent<Car2DControllerExample>() != null && other.gameObject.GetComponent<Car2DControllerExample>().WriteGhost && !saved) {
            other.gameObject.GetComponent<Car2DControllerExample>().GhostModule.SaveRecord();
            saved = true;
        }
        // Cars that are not writing a ghost have their ghost module switched off here.
        if (other.gameObject.GetComponent<Car2DControllerExample>() != null && !other.gameObject.GetComponent<Car2DControllerExample>().WriteGhost) {
            other.gameObject.GetComponent<Car2DControllerExample>().GhostModule.Enabled = false;
        }

    }
}
