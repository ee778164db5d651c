/*
 * An immediate-mode GUI test panel for a static Audio API. Start loads placeholder sound names,
 * and each OnGUI pass draws buttons that play, stop, pause and resume single sounds and background
 * music. The id field holds the value returned by Audio.Play, and it decides whether the first
 * button plays a sound or stops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioTest : MonoBehaviour {

    private string id;
    private string backGroundName;
    private List<string> fileNames = new List<string> ();

    void Start () {
        getAllFiles ();
    }

    void getAllFiles (){
        backGroundName = "YOUR_BACKGROUND_SOUND_NAME";
        fileNames.Add ("YOUR_SOUND_NAME_1");
        fileNames.Add ("YOUR_SOUND_NAME_2");
    }

    void OnGUI () {
        if (fileNames.Count == 0) {
            GUI.Label (new Rect (10, 10, 250, 250), "No audio files found. Please add some \"*.wav\" or \"*.mp3\" files to the project.");
        }
        else {
            // A new random name is picked on every OnGUI call, so the sound that plays is
            // whichever one was drawn in the pass that handled the click.
            string fileName = fileNames [Random.Range (0, fileNames.Count)];
            // A null id means no sound is being tracked. Once Play returns an id, the button label
            // switches to Stop with that id.
            if (id == null) {
                if (GUI.Button (new Rect (10, 10, 150, 75), "Play random sound")) {
                    id = Audio.Play (fileName);
                }
            } else {
                if (GUI.Button (new Rect (10, 10, 150, 75), "Stop " + id)) {
                    Audio.Stop (id);
                    id = null;
                }
            }
            // The result of PlayAsync is not kept, so sounds started here cannot be stopped
            // through id.
            if (GUI.Button (new Rect (180, 10, 150, 75), "PlayAsync random sound")) {
                Audio.PlayAsync (fileName);
            }
                
            if (GUI.Button (new Rect (350, 10, 150, 75), "PlayBackgroundMusic")) {
                Audio.PlayBackgroundMusic (backGroundName);
            }
            if (GUI.Button (new Rect (350, 100, 150, 75), "StopBackgroundMusic")) {
                Audio.StopBackgroundMusic ();
            }

            if (GUI.Button (new Rect (350, 200, 150, 75), Audio.pausedBackground ? "ResumeBackground" : "PauseBackgoundMusic")) {
                if (Audio.pausedBackground) {
                    Audio.ResumeBackgroundMusic ();
                } else {
                    Audio.PauseBackgroundMusic ();
                }
            }
                
                
            if (GUI.Button(new Rect(10, 100, 150, 75), "Stop all sounds"))
            {
                // Stop is called with null under the "Stop all sounds" label. id is cleared so
                // that the first button goes back to offering Play.
                Audio.Stop(null);
                id = null;
            }

            if (GUI.Button(new Rect(10, 200, 150, 75), Audio.paused ? "Resume all sounds" : "Pause all sounds"))
            {
                if (Audio.paused)
                    Audio.Resume();
                else
                    Audio.Pause();
            }

        }
    }
}
