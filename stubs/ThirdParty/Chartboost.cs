// Stand-in for the Chartboost ads SDK: no ad is ever cached or shown; each cache or show request raises its "failed" event at once.
using System;

public static class Chartboost
{
	const string NoAd = "NO_AD_FOUND";

	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string, string> didFailToCacheInterstitialEvent;
	public static event Action<string, string> didFinishInterstitialEvent;
	public static event Action<string> didCacheRewardedVideoEvent;
	public static event Action<string, string> didFailToLoadRewardedVideoEvent;
	public static event Action<string, string> didFinishRewardedVideoEvent;
	/// <summary>
	/// Never raised in this stub, and neither are the cache-success or finish events, whereas the
	/// Chartboost SDK raises them when an ad loads, closes or completes.
	/// </summary>
	public static event Action<int> didCompleteRewardedVideoEvent;
	public static event Action<string> didCacheMoreAppsEvent;
	public static event Action<string, string> didFailToCacheMoreAppsEvent;
	public static event Action<string, string> didFinishMoreAppsEvent;

	public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) { }

	public static bool hasCachedInterstitial(string location) { return false; }
	public static bool hasCachedRewardedVideo(string location) { return false; }

	public static void cacheInterstitial(string location) { if (didFailToCacheInterstitialEvent != null) didFailToCacheInterstitialEvent(location, NoAd); }
	public static void cacheRewardedVideo(string location) { if (didFailToLoadRewardedVideoEvent != null) didFailToLoadRewardedVideoEvent(location, NoAd); }
	public static void cacheMoreApps(string location) { if (didFailToCacheMoreAppsEvent != null) didFailToCacheMoreAppsEvent(location, NoAd); }

	public static void showInterstitial(string location) { cacheInterstitial(location); }
	public static void showRewardedVideo(string location) { cacheRewardedVideo(location); }
	public static void showMoreApps(string location) { cacheMoreApps(location); }
}

public static class ChartboostAndroid
{
	public static void setImpressionsUseActivities(bool impressionsUseActivities) { }
}
