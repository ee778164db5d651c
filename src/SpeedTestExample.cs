using UnityEngine;

public class SpeedTestExample : MonoBehaviour {

    private float time;
    private bool isFinished;

    private bool saved;

    void Update() {
        // Timing stops once any collider enters the trigger. Counted here, once a frame, as
        // OnGUI runs for several events each frame.
        if (!isFinished)
            time += Time.deltaTime;
    }

    void OnGUI() {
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
