/*
 * Serializable language entries, each with a code and an active flag, held as a list in a
 * ScriptableObject asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Language
{
	public string Code;

	public bool isActive;
}

#region TestLocalizationScript class
public class TestLocalizationScript : ScriptableObject
{
	public List<Language> Languages = new List<Language>();
}

#endregion
