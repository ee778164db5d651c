using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization
{
	// Labels whose first text is their key; a refresh puts the current language's text in them.
	public class LocalizationObjectReferences : MonoBehaviour
	{
		public List<Text> lables = new List<Text>();
		List<string> keys;

		public void RefreshLanguageLables() {
			if (keys == null) keys = lables.ConvertAll(l => l.text);
			for (int i = 0; i < lables.Count; i++) {
				string text = LanguageManager.Instance.GetTextValue(keys[i]);
				if (!string.IsNullOrEmpty(text)) lables[i].text = text;
			}
		}
	}
}
