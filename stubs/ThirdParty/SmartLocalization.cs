// Stand-in for the Smart Localization library: reads the game's language file (Resources "Localization/Languages") and answers its texts.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager instance;

		public static LanguageManager Instance
		{
			get { return instance ?? (instance = new LanguageManager()); }
		}

		readonly Dictionary<string, Dictionary<string, string>> texts;
		string language = "en";

		LanguageManager()
		{
			var root = JsonDocument.Parse(Resources.Load<TextAsset>("Localization/Languages").text).RootElement;
			texts = root.GetProperty("texts").Deserialize<Dictionary<string, Dictionary<string, string>>>();
		}

		public void ChangeLanguage(string languageCode)
		{
			if (texts.ContainsKey(languageCode)) language = languageCode;
		}

		// Null when the loaded language lacks the key.
		public string GetTextValue(string key)
		{
			string text;
			return texts[language].TryGetValue(key, out text) ? text : null;
		}
	}
}
