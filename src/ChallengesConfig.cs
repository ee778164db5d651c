/*
 * Holds the challenge tuning values: base mission targets in Kilcist, scaling coefficients in
 * Coefficient, and base reward amounts in reward. The instance property loads the Resources asset
 * named ISNSettingsAssetName on first access and caches it. If no such asset exists, it creates an
 * empty in-memory instance, so callers get zero-valued settings instead of null.
 */
using UnityEngine;

using UnityEngine.UI;

public class ChallengesConfig : ScriptableObject {
	private const string ISNSettingsAssetName = "ChallengesConfig";
	private const string ISNSettingsPath      = "Resources";
	private const string ISNSettingsAssetExtension = ".asset";



    [System.Serializable]
    public class Currency
    {
        public int SaltoColl;
        public int KilsColl;
        public int CoinsColl;
        public int DistansMetr;
        public int CubkiColl;


    }
[System.Serializable]
public class coeff
{
    public float LocationCoeff;
    public float WeeklyCoeff;
    public float MonthCoeff;


}
[System.Serializable]
public class Reward
    {

    public float Coins;
    public float Fuel;
    public float Spins;
    public float CoinsW;
    public float CoinsM;


}
    public Currency Kilcist ;
    public coeff Coefficient;
    public Reward reward;

    static ChallengesConfig _instance = null;
	public static ChallengesConfig instance  {
		get {
			if(_instance == null) {
				_instance =  Resources.Load(ISNSettingsAssetName) as ChallengesConfig;
				if (_instance == null) {
					_instance = ChallengesConfig.CreateInstance<ChallengesConfig>();
					
				}
			}

			return _instance;
		}
	}

}
