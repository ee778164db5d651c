/*
 * Created on first use. The constructor parses one JSON resource that holds a list of language
 * codes and a texts object with one string map per code. Load copies the chosen map into
 * currentlyLanguageDatabase and switches LanguageManager to the same code.
 */
using System.Collections.Generic;
using System.Text.Json;
using SmartLocalization;
using UnityEngine;

// The game's language list and texts, from the language file; the chosen language is kept in PlayerPrefs.
public class LocalizationManagerMTC
{
	const string languageKey = "language";

	static LocalizationManagerMTC p_instance;
	public static LocalizationManagerMTC instance {
		get {
			if (p_instance == null) p_instance = new LocalizationManagerMTC();
			return p_instance;
		}
	}

	public List<string> languages = new List<string>();
	public string currentlyLanguageCode;
	// Refilled in place on a language change, so holders of it read the new texts.
	public Dictionary<string, string> currentlyLanguageDatabase = new Dictionary<string, string>();

	JsonElement texts;

	LocalizationManagerMTC() {
		JsonElement root = JsonDocument.Parse(Resources.Load<TextAsset>("Localization/Languages").text).RootElement;
		foreach (JsonElement code in root.GetProperty("languages").EnumerateArray()) {
			languages.Add(code.GetString());
		}
		texts = root.GetProperty("texts");
		// A saved code that is no longer in the list falls back to the first language, so the list
		// must not be empty.
		string saved = PlayerPrefs.GetString(languageKey, languages[0]);
		Load(languages.Contains(saved) ? saved : languages[0]);
	}

	public void SaveNextAvailableLanguage(bool refreshLabels) {
		// Steps through the list and wraps around: with 3 languages, index 2 goes to 0.
		ChangeLanguage(languages[(languages.IndexOf(currentlyLanguageCode) + 1) % languages.Count], refreshLabels);
	}

	public void ChangeLanguage(string code, bool refreshLabels) {
		// An unknown code is ignored, and the current language and the saved choice stay as they
		// are.
		if (!languages.Contains(code)) return;
		Load(code);
		PlayerPrefs.SetString(languageKey, code);
		PlayerPrefs.Save();
		if (refreshLabels) {
			foreach (LocalizationObjectReferences labels in Object.FindObjectsOfType<LocalizationObjectReferences>()) {
				labels.RefreshLanguageLables();
			}
		}
	}

	void Load(string code) {
		currentlyLanguageCode = code;
		currentlyLanguageDatabase.Clear();
		foreach (JsonProperty text in texts.GetProperty(code).EnumerateObject()) {
			currentlyLanguageDatabase[text.Name] = text.Value.GetString();
		}
		LanguageManager.Instance.ChangeLanguage(code);
	}
}
