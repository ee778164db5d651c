using System;
using UnityEngine;

/// <summary>
/// Ads wrapper. please refer to AdsTest for an example of use.
/// You will need to create "AdsSettingsExample" inside of a "Resources" folder, right click in here and get it's properties to set your ad ids
/// U can have just one right in the /Resources dir
/// </summary>
public class AdsWrapperExample : MonoBehaviour {
	private static AdsWrapperExample _instance = null;
	public static AdsWrapperExample instance 
	{
		get {
			if(_instance == null) {
				_instance = new GameObject("AdsWrapperExample").AddComponent<AdsWrapperExample>();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="AdsWrapperExample"/> chartboost has cached interstitial.
	/// </summary>
	/// <value><c>true</c> if chartboost has cached interstitial; otherwise, <c>false</c>.</value>
	public static bool ChartboostHasCachedInterstitial { get { 
			// Reading this has a side effect: when nothing is cached it asks Chartboost to cache
			// an interstitial for "None".
			return Chartboost_Combo.HasCachedInterstitial;
		} 
	}
	/// <summary>
	/// Gets a value indicating whether this <see cref="AdsWrapperExample"/> chartboost has cached rewarded video.
	/// </summary>
	/// <value><c>true</c> if chartboost has cached rewarded video; otherwise, <c>false</c>.</value>
	public static bool ChartboostHasCachedRewardedVideo { get { 
			return Chartboost_Combo.HasCachedRewardedVideo; 
		}
	}
	/// <summary>
	/// Gets a value indicating whether this <see cref="AdsWrapperExample"/> chartboost has cached more apps.
	/// </summary>
	/// <value><c>true</c> if chartboost has cached more apps; otherwise, <c>false</c>.</value>
	public static bool ChartboostHasCachedMoreApps { get { 
			// Always true; reading it only requests a more-apps cache.
			return Chartboost_Combo.HasCachedMoreApps; 
		} 
	}
	
	/// <summary>
	/// Inits the chartboost.
	/// </summary>
	public static void InitChartboost() {
		// The first-session interstitial flag is left at its default of true.
		Chartboost_Combo.Init(AdsSettingsExample.Instance.ChartboostAndroidAppID, AdsSettingsExample.Instance.ChartboostAndroidAppSignature, AdsSettingsExample.Instance.ChartboostIOSAppID, AdsSettingsExample.Instance.ChartboostIOSAppSignature);
	}

	/// <summary>
	/// Chartboosts the show interstitial.
	/// </summary>
	/// <param name="location">Location.</param>
	public static void ChartboostShowInterstitial(string location = "None") {
		Chartboost_Combo.ShowInterstitial(location);
	}
	
	/// <summary>
	/// Chartboosts the show rewarded video.
	/// </summary>
	/// <param name="location">Location.</param>
	/// <param name="ActionFinishRewardedVideo">Action finish rewarded video.</param>
	/// <param name="ActionCompleteRewardedVideo">Action complete rewarded video.</param>
	public static void ChartboostShowRewardedVideo(string location = "None", Action<string, string> ActionFinishRewardedVideo = null, Action<int> ActionCompleteRewardedVideo = null) {
		// The actions fire at most once for this show and are replaced if another rewarded video
		// is shown before they run.
		Chartboost_Combo.ShowRewardedVideo(location, ActionFinishRewardedVideo, ActionCompleteRewardedVideo);
	}
	/// <summary>
	/// Chartboosts the show more apps.
	/// </summary>
	/// <param name="location">Location.</param>
	public static void ChartboostShowMoreApps(string location = "None") {
		Chartboost_Combo.ShowMoreApps(location);
	}



	/// <summary>
	/// Admobs the init.
	/// </summary>
	public static void AdMobInit() {
		// Calls the Android AdMob helper on every platform; the iOS ids in the settings are not
		// read here.
		AdMob_Android.Init(AdsSettingsExample.Instance.AdMob_BANNERS_AD_ID_ANDROID, AdsSettingsExample.Instance.AdMob_INTERSTISIALS_AD_ID_ANDROID);
	}

	/// <summary>
	/// Admobs the banner show.
	/// </summary>
	public static void AdMobBannerShow() {
		AdMob_Android.BannerShow();
	}

	/// <summary>
	/// Admobs the banner refresh.
	/// </summary>
	public static void AdMobBannerRefresh() {
		AdMob_Android.BannerRefresh();
	}

	/// <summary>
	/// Admobs the banner hide.
	/// </summary>
	public static void AdMobBannerHide() {
		AdMob_Android.BannerHide();
	}

	/// <summary>
	/// Admobs the interstisial load.
	/// </summary>
	public static void AdMobInterstisialLoad() {
		AdMob_Android.InterstisialLoad();
	}

	/// <summary>
	/// Admobs the interstisial show.
	/// </summary>
	public static void AdMobInterstisialShow() {
		AdMob_Android.InterstisialShow();
	}

	public static void VungleInit() {
		// Only the Android Vungle id and helper are used.
		Vungle_Android.Init(AdsSettingsExample.Instance.VungleIdAndroid);
	}

	public static bool VungleIsVideoAvailable() {
		return Vungle_Android.IsVideoAvailable;
	}

	/// <summary>
	/// The callback is kept only if a video was available, and it runs only if it has a Target.
	/// </summary>
	public static void VungleDisplayAdvert(bool isSound = true, Action callback = null) {
		Vungle_Android.DisplayAdvert(isSound, callback);
	}
}
