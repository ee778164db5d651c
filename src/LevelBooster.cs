using System;
using UnityEngine;

/// <summary>
/// Lost levels live in one PlayerPrefs string of "pack_level" entries joined by "|", e.g.
/// "2_5|1_3".
/// </summary>
public static class LevelBooster
{
	const string KEY= "LEVEL_LOSE";
	const string separatop = "|";
	/// <summary>
	/// Remembers that the specified level was lost.
	/// </summary>
	public static void LevelLose(int pack, int level)
	{
		string[] curArr = LosedLevels();
		string hasLevel = Array.Find(LosedLevels(), s => s.Equals(string.Format("{0}_{1}", pack, level)));
		// Appended only when absent, so each level appears at most once.
		if (string.IsNullOrEmpty(hasLevel))
		{
			Array.Resize(ref curArr, curArr.Length + 1);
			curArr[curArr.Length - 1] = string.Format("{0}_{1}", pack, level);
			
			string set = string.Join(separatop, curArr);
			PlayerPrefs.SetString(KEY, set);
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Forgets a previous loss of the specified level.
	/// </summary>
	public static void LevelWin(int pack, int level)
	{
		string[] curArr = LosedLevels();
		string hasLevel = Array.Find(LosedLevels(), s => s.Equals(string.Format("{0}_{1}", pack, level)));
		
		if (!string.IsNullOrEmpty(hasLevel))
		{
			System.Collections.Generic.List<string> levs = new System.Collections.Generic.List<string>();
			Array.ForEach(curArr, val => levs.Add(val));
			// Removes every matching entry, duplicates included.
			levs.RemoveAll(lev => lev.Equals(hasLevel));

			string set = string.Join(separatop, levs.ToArray());
			PlayerPrefs.SetString(KEY, set);
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Determines whether the specified pack level was previously lost.
	/// </summary>
	/// <returns><c>true</c> if the specified pack level was previously lost; otherwise, <c>false</c>.</returns>
	/// <param name="pack">Pack.</param>
	/// <param name="level">Level.</param>
	public static bool IsPreviousLost(int pack, int level)
	{
		bool isLost = false;
		string hasLevel = Array.Find(LosedLevels(), s => s.Equals(string.Format("{0}_{1}", pack, level)));
		
		if (!string.IsNullOrEmpty(hasLevel))
		{
			isLost = true;
		}
		return isLost;
	}
	
	static string[] LosedLevels()
	{
		string strLevels = PlayerPrefs.GetString(KEY, string.Empty);
		// RemoveEmptyEntries makes an unset key yield an empty array rather than one empty entry.
		string[] levels = strLevels.Split(new string[]{separatop}, StringSplitOptions.RemoveEmptyEntries);
		
		return levels;
	}
}
