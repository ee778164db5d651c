/*
 * Gives one shared settings object holding ad unit id strings. On first access it loads the
 * Resources asset "AdsSettings"; if no such asset exists, it creates an instance that keeps the
 * field defaults. Either result is cached.
 */
using UnityEngine;

// The game's ad unit ids, loaded from the Resources asset "AdsSettings" (like AdsSettingsExample).
public class AdsSettings : ScriptableObject
{
    private const string AssetName = "AdsSettings";

    public string AdMob_BANNERS_AD_ID_ANDROID = "YOUR_ADMOB_ANDROID_BANNER_AD_UNIT_ID";
    public string AdMob_INTERSTISIALS_AD_ID_ANDROID = "YOUR_ADMOB_ANDROID_INTERSTITIAL_AD_UNIT_ID";

    private static AdsSettings instance = null;

    public static AdsSettings Instance
    {
        get
        {
            // Unity's null check, so a cached asset that has been destroyed is loaded again.
            if (instance == null)
            {
                instance = Resources.Load(AssetName) as AdsSettings;
                if (instance == null)
                {
                    instance = CreateInstance<AdsSettings>();
                }
            }
            return instance;
        }
    }
}
