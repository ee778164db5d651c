/*
 * Starts a download when the on-screen Start button is pressed and logs the returned text through
 * the callback.
 */
using UnityEngine;

public class DownloadManagerExample : MonoBehaviour {

    string _url = "http://tool.example/admin/project/getconfig/5/11/settings.json";

    void OnGUI ()
    {
        if (GUI.Button(new Rect(10,10,100,75), "Start"))
        {
            DownloadManager.InitWithUrl(_url, SomeCallback);
        }
    }

    void SomeCallback (object result)
    {
        Debug.Log("Downloaded = " + result);
    }
}
