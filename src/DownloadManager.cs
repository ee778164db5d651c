/*
 * Downloads a URL on a throwaway GameObject: InitWithUrl creates the object and component, a
 * coroutine waits for the request, passes its text to the optional callback and then destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class DownloadManager : MonoBehaviour
{
	WWW www;
	public static void InitWithUrl (string url, System.Action<object> action = null)
    {
        GameObject obj = new GameObject("_DownloadManager");
        DownloadManager downloader = obj.AddComponent<DownloadManager>();
        downloader.GetUrl(url, action);
    }
    public void GetUrl (string url, System.Action<object> action)
    {
		StartCoroutine(DownloadFromURLAndCall(url, action));
    }
    IEnumerator DownloadFromURLAndCall (string url, System.Action<object> action = null)
    {
		www = new WWW (url);
		yield return www;
		// Zero bytes counts as failure: the error is logged and the callback skipped.
		if (www.bytesDownloaded == 0)
		{
			Debug.Log(www.error);
			Destroy (gameObject);
			yield break;
		}
        if (action != null)
        {
            action(www.text);
        }
        Destroy (gameObject);
    }

}
