/*
 * Awake calls SaveNextAvailableLanguage(false) and shows currentlyLanguageCode in the Text. OnNext
 * reloads the loaded scene, so Awake runs again.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class TestLocalization : MonoBehaviour {

	public Text t;

	void Awake () {
		LocalizationManagerMTC.instance.SaveNextAvailableLanguage (false);
		t.text = LocalizationManagerMTC.instance.currentlyLanguageCode;
	}

	public void OnNext(){
		Application.LoadLevel (Application.loadedLevel);
    }
}
