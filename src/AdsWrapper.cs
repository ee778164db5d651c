/*
 * A static wrapper for ads. The Chartboost members answer false to every query and return at once
 * from every call. The AdMob members pass each call on to AdMob_Android, which gets its Android ad
 * unit IDs from AdsSettings.Instance.
 */
using System;
using UnityEngine;

public class AdsWrapper{

	private static AdsWrapper _instance = null;

	/// <summary>
	/// The instance is built lazily on the first read. The setter can replace it; if it is set to
	/// null, the next read builds a new one.
	/// </summary>
	public static AdsWrapper instance {
		get{ 
			if (_instance == null) {
				_instance = new AdsWrapper();
			}
			return _instance; 
		}
		set { _instance = value; }
	}
	
	private static Action didCloseInterstitial;

	/// <summary>
	/// The result is false whatever location is passed, including the "Default" one.
	/// </summary>
	public static bool ChartboostHasCachedInterstitial(string location = "Default"){
		return false;
	}
    public static bool ChartboostHasCachedRewardedVideo {
        get {

            return false;
        }
    }
    public static bool ChartboostHasCachedMoreApps {
        get {
            return false;
        }
    }
	public static bool ChartboostIsInited {
		get {
            return false;
		}
	}
	
	public static void InitChartboost() {
	}

    public static void ChartboostShowInterstitial(string location, Action onBegin, Action onClose)
    {
    }

    public static void ChartboostShowRewardedVideo(string location = "Default",Action<string, int> ActionFinishRewardedVideo = null, Action<string> ActionCompleteRewardedVideo = null)
    {
    }


    public static void ChartboostShowMoreApps(string location = "Default")
    {
    }



    public static void ChartboostCacheInterstitial(string location = "Default")
	{
	}


    public static void ChartboostCacheMoreApps(string location = "Default")
    {
    }

    // AdMob
	public static void AdMobInit()
	{
		// The banner ID is passed first and the interstitial ID second, both read from the shared
		// AdsSettings instance.
		AdMob_Android.Init(AdsSettings.Instance.AdMob_BANNERS_AD_ID_ANDROID,AdsSettings.Instance.AdMob_INTERSTISIALS_AD_ID_ANDROID);
	}

	public static void AdMobBannerShow()
	{
		AdMob_Android.BannerShow();
	}

	public static void AdMobBannerRefresh()
	{
		AdMob_Android.BannerRefresh();
	}

	public static void AdMobBannerHide()
	{
		AdMob_Android.BannerHide();
	}

	public static void AdMobInterstisialLoad()
	{
		AdMob_Android.InterstisialLoad();
	}

	public static void AdMobInterstisialShow()
	{
		AdMob_Android.InterstisialShow();
	}
}
