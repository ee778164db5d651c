using UnityEngine;

public class SettingsInspector : MonoBehaviour
{
	public GameObject SettingsView;

	public void OnBackBtnClick() {
		SettingsView.SetActive(false);
		Audio.Play("screen_off");
	}

	// The language buttons' sprites are named by language code.
	public void OnLanguageChanged(string spriteName) {
		LocalizationManagerMTC.instance.ChangeLanguage(spriteName, true);
	}
}
