using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ads settings example.
/// </summary>
public class AdsSettingsExample : ScriptableObject 
{    
	/// <summary>
	/// The ISN settings asset name.
	/// </summary>
    private const string ISNSettingsAssetName   = "AdsSettingsExample";
	/// <summary>
	/// The ISN settings path.
	/// </summary>
    private const string ISNSettingsPath        = "Extensions/Ads/xExample/Resources";
	/// <summary>
	/// The ISN settings asset extension.
	/// </summary>
    private const string ISNSettingsAssetExtension  = ".asset";



	/// <summary>
	/// The chartboost android app I.
	/// </summary>
	public string ChartboostAndroidAppID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	/// <summary>
	/// The chartboost android app signature.
	/// </summary>
	public string ChartboostAndroidAppSignature = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";
	/// <summary>
	/// The chartboost I.
	/// </summary>
	public string ChartboostIOSAppID = "YOUR_CHARTBOOST_IOS_APP_ID";
	/// <summary>
	/// The chartboost I signature.
	/// </summary>
	public string ChartboostIOSAppSignature = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
	
	/// <summary>
	/// The ad mo_ banner s_ A d_ I d_ android.
	/// </summary>
	public string AdMob_BANNERS_AD_ID_ANDROID 			= "YOUR_ADMOB_ANDROID_BANNER_AD_UNIT_ID";
	/// <summary>
	/// The ad mo_ interstisial s_ A d_ I d_ android.
	/// </summary>
	public string AdMob_INTERSTISIALS_AD_ID_ANDROID 	= "YOUR_ADMOB_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	
    /// <summary>
    /// The ad mo_ publishe r_ I d_ I.
    /// </summary>
    public string AdMob_PUBLISHER_ID_IOS             = "YOUR_ADMOB_IOS_PUBLISHER_ID";

    /// <summary>
    /// The ad mo_ banner s_ A d_ I d_ I.
    /// </summary>
	public string AdMob_BANNERS_AD_ID_IOS			 = "YOUR_ADMOB_IOS_BANNER_AD_UNIT_ID";
	/// <summary>
	/// The ad mo_ interstisial s_ A d_ I d_ I.
	/// </summary>
	public string AdMob_INTERSTISIALS_AD_ID_IOS 	= "YOUR_ADMOB_IOS_INTERSTITIAL_AD_UNIT_ID";
	
    /// <summary>
    /// The ad mo test devices identifiers.
    /// </summary>
    public List<string> AdMobTestDevicesIDs =  new List<string> ();


	public string VungleIdAndroid = "YOUR_VUNGLE_ANDROID_APP_ID";
	
	public string VungleIdIOS = "YOUR_VUNGLE_IOS_APP_ID";


	private static AdsSettingsExample instance = null;
	/// <summary>
	/// Loads the asset named "AdsSettingsExample" from any Resources folder on first use. If none
	/// is found, an in-memory instance holding the placeholder ids is created instead and kept for
	/// later calls; it is not saved as an asset.
	/// </summary>
	public static AdsSettingsExample Instance {
		get {
			if(instance == null) {
				instance = Resources.Load(ISNSettingsAssetName) as AdsSettingsExample;

				if(instance == null) {
                    instance = CreateInstance<AdsSettingsExample>();
                }


            }

            return instance;		
		}
	}


	


}
