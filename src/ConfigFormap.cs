/*
 * Gives lazily loaded, cached access to a single ScriptableObject that holds the cooldown and
 * reward settings used by the map video buttons.
 */
using System;
using UnityEngine;


public class ConfigFormap : ScriptableObject
{

    private const string ISNSettingsAssetName = "ConfigForMap";
    private const string ISNSettingsPath = "Resources";
    private const string ISNSettingsAssetExtension = ".asset";

    public Currency currency;

    /// <summary>
    /// Times are in seconds; each CollReclamToTimer value is the watched-video count that starts a
    /// cooldown.
    /// </summary>
    [Serializable]
    public class Currency
    {
        [Header("FUEL")]
        public int TimeFuelInSeconds = 0;
        public int CollReclamToTimerFuel = 0;
        public int CollFuelZaREclamu = 0;

        [Header("COIN")]
        public int TimeCoinInSeconds = 0;
        public int CollReclamToTimerCoin = 0;
        public int CollCoinZaREclamu = 0;
    }

    private static ConfigFormap _instance = null;


    public static ConfigFormap instance
    {
        get
        {
            if (_instance == null)
            {
                // Loaded by asset name from a Resources folder; if no such asset exists, a fresh
                // in-memory instance with default values is created and cached.
                _instance = Resources.Load(ISNSettingsAssetName) as ConfigFormap;
                if (_instance == null)
                {
                    _instance = CreateInstance<ConfigFormap>();
                }
            }
            return _instance;
        }
    }
}
