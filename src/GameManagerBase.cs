using System.Collections;
using UnityEngine;

public class GameManagerBase : MonoBehaviour
{
	public string preloaderSceneName = "Preloader";
	public string nextScene;

	bool isInited;
	IEnumerator loading;

	// With the preloader, its scene is shown first and nextScene is loaded from here: this object
	// survives loads, the Preloader scene only shows what comes next.
	public virtual void LoadLevel(string nextScene, bool showPrealoader = true) {
		this.nextScene = nextScene;
		if (loading != null) StopCoroutine(loading);
		loading = null;
		if (showPrealoader) {
			Application.LoadLevel(preloaderSceneName);
			loading = LoadNextScene();
			StartCoroutine(loading);
		} else {
			Application.LoadLevel(nextScene);
		}
	}

	// The Preloader reads nextScene on its second frame.
	IEnumerator LoadNextScene() {
		yield return null;
		yield return null;
		yield return null;
		loading = null;
		Application.LoadLevel(nextScene);
	}

	public void TogglePause(bool pause) {
		Time.timeScale = pause ? 0f : 1f;
	}

	public void InitAll() {
		if (isInited) return;
		isInited = true;
		AdsWrapper.InitChartboost();
		AdsWrapper.AdMobInit();
	}
}
