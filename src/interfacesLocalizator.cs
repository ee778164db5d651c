/*
 * Looks up localized words in the current language table from LocalizationManagerMTC, and its
 * public string fields hold lookup keys that other views pass to GetWord. Awake loads the table
 * and Refresh reloads it, so GetWord needs one of them to have run first.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class interfacesLocalizator : MonoBehaviour
{
    public string MoreGames;

    public string Pause;
    public string Resume;
    public string Levels;
    public string Restart;

    public string Next;
    public string Victory;
    public string Defeat;

    public string Go;
    public string Go123;

    public string LevelNum;

    public string EGYPT;
    public string POMPEI;
    public string ANTARCTICA;
    public string TRANSYLVANIA;
    public string NEMEZIDA;

    public string WinTheRace;
    public string Collected;
    public string Kills;
    public string Total;

    public string Goals;
    public string CoinsMission;
    public string KillsMission;
    public string FlipsMission;
    public string TimeMission;
    public string RamMission;
    public string ObstaclesMission;
    public string KillBossMission;
    public string PlaceMission;

    public List<Text> textsToLocalize = new List<Text>();
    Dictionary<string, string> database;

    /// <summary>
    /// A missing key is logged and returns null, since TryGetValue clears the out value.
    /// </summary>
    public string GetWord(string key)
    {
        string word = string.Empty;

        if (database.TryGetValue(key, out word))
        {


        }
        else
            Debug.Log("Localization data base isn't contains key \"" + key + "\"");

        return word;
    }

    void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        database = LocalizationManagerMTC.instance.currentlyLanguageDatabase;
    }

    void Start()
    {
        // Uses each listed Text's current content as its key and replaces that content only when a
        // non-empty word is found.
        textsToLocalize.ForEach(delegate (Text t)
        {
            string newString = GetWord(t.text);

            if (!string.IsNullOrEmpty(newString))
                t.text = newString;

        });
    }
}
