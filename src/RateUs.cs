using System.Collections;
using UnityEngine;

public static class RateUs
{
	// Set by a first win of level 5; the Levels screen then asks for a rating instead of showing ads.
	public static bool previousSuccessLevelAndFirstWin;

	public static void ShowToastNotification(string message) {
		Debug.Log(message);
	}

	// After delay seconds opens the store page, once: "Rated" 1 means it was opened.
	public static void RateApp(int delay) {
		previousSuccessLevelAndFirstWin = false;
		if (PlayerPrefs.GetInt("Rated", 0) == 1) return;
		GameManager.instance.StartCoroutine(OpenStore(delay));
	}

	static IEnumerator OpenStore(int delay) {
		yield return Utilities.WaitForRealSeconds(delay);
		PlayerPrefs.SetInt("Rated", 1);
		PlayerPrefs.Save();
		Application.OpenURL("market://details?id=" + Application.identifier);
	}
}
