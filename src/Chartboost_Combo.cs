/*
 * Wraps the static Chartboost API behind static calls. A lazily created private instance
 * subscribes its handlers to Chartboost's events when Init runs, and each handler re-raises its
 * event through this class's own instance events. The Show methods switch activity impressions on,
 * and the finish and complete handlers switch them off again. Interstitial and rewarded-video
 * finishes also request a new cache for the "None" location. Each rewarded-video show stores
 * one-shot callbacks in static fields, which the matching handler runs once and then clears.
 */
using System;

/// <summary>
/// Chartboost combo.
/// </summary>
public class Chartboost_Combo
{
	/// <summary>
	/// This field holds one pending callback for the whole program. Each ShowRewardedVideo call
	/// overwrites it, so only the callback from the latest show runs.
	/// </summary>
	static Action<string, string> DidFinishRewardedVideo = null;	
	static Action<int> DidCompleteRewardedVideo = null;	

	private static Chartboost_Combo p_instance = null;
	/// <summary>
	/// The instance is needed only because the handlers and the forwarding events are instance
	/// members. Init is the only caller shown.
	/// </summary>
	private static Chartboost_Combo instance
	{
		get
		{
			if (Chartboost_Combo.p_instance == null)
			{
				Chartboost_Combo.p_instance = new Chartboost_Combo();
			}
			return Chartboost_Combo.p_instance;
		}
	}
	
	public delegate void ChartboostDidCacheInterstitialEvent(string location);
	public delegate void ChartboostDidFailToCacheInterstitialEvent(string location);
	public delegate void ChartboostDidFinishInterstitialEvent(string result);

	public event ChartboostDidCacheInterstitialEvent OnChartboostDidCacheInterstitialEvent;
	public event ChartboostDidFailToCacheInterstitialEvent OnChartboostDidFailToCacheInterstitialEvent;
	public event ChartboostDidFinishInterstitialEvent OnChartboostDidFinishInterstitialEvent;

	public delegate void ChartboostDidCacheRewardedVideoEvent(string location);
	public delegate void ChartboostDidFailToLoadRewardedVideoEvent(string location);
	public delegate void ChartboostDidFinishRewardedVideoEvent(string location, string reason);
	public delegate void ChartboostDidCompleteRewardedVideoEvent(int reward);


	public event ChartboostDidCacheRewardedVideoEvent OnChartboostDidCacheRewardedVideoEvent;
	public event ChartboostDidFailToLoadRewardedVideoEvent OnChartboostDidFailToLoadRewardedVideoEvent;
	public event ChartboostDidFinishRewardedVideoEvent OnChartboostDidFinishRewardedVideoEvent;
	public event ChartboostDidCompleteRewardedVideoEvent OnChartboostDidCompleteRewardedVideoEvent;

	public delegate void ChartboostDidCacheMoreAppsEvent(string location);
	public delegate void ChartboostDidFailToCacheMoreAppsEvent(string location);
	public delegate void ChartboostDidFinishMoreAppsEvent(string location, string reason);

	public event ChartboostDidCacheMoreAppsEvent OnChartboostDidCacheMoreAppsEvent;
	public event ChartboostDidFailToCacheMoreAppsEvent OnChartboostDidFailToCacheMoreAppsEvent;
	public event ChartboostDidFinishMoreAppsEvent OnChartboostDidFinishMoreAppsEvent;

	/// <summary>
	/// The handlers are added each time this runs. Calling Init twice adds a second set, and every
	/// Chartboost event is then handled twice.
	/// </summary>
	void InitCallbacks()
	{
		Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
		Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;

		Chartboost.didCacheRewardedVideoEvent += didCacheRewardedVideoEvent;
		Chartboost.didFailToLoadRewardedVideoEvent += didFailToLoadRewardedVideoEvent;
		Chartboost.didFinishRewardedVideoEvent += didFinishRewardedVideoEvent;
		Chartboost.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;

		Chartboost.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
		Chartboost.didFailToCacheMoreAppsEvent += didFailToCacheMoreAppsEvent;
		Chartboost.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
	}
	
	void didCacheInterstitialEvent(string location)
	{
		if (OnChartboostDidCacheInterstitialEvent!=null) OnChartboostDidCacheInterstitialEvent(location);
	}
	
	/// <summary>
	/// The error text is dropped, and subscribers receive only the location.
	/// </summary>
	void didFailToCacheInterstitialEvent(string location, string error)
	{
		if (OnChartboostDidFailToCacheInterstitialEvent!=null) OnChartboostDidFailToCacheInterstitialEvent(location);
	}
	
	/// <summary>
	/// The next interstitial is cached at "None" whatever location was shown, so a later
	/// ShowInterstitial("None") can find one ready.
	/// </summary>
	void didFinishInterstitialEvent(string result, string str2)
	{
		if (OnChartboostDidFinishInterstitialEvent!=null) OnChartboostDidFinishInterstitialEvent(result);
		ChartboostAndroid.setImpressionsUseActivities(false);
		Chartboost.cacheInterstitial("None");
	}

	void didCacheRewardedVideoEvent(string location)
	{
		if (OnChartboostDidCacheRewardedVideoEvent!=null) OnChartboostDidCacheRewardedVideoEvent(location);
	}
	
	void didFailToLoadRewardedVideoEvent(string location, string error)
	{
		if (OnChartboostDidFailToLoadRewardedVideoEvent!=null) OnChartboostDidFailToLoadRewardedVideoEvent(location);
	}
	
	/// <summary>
	/// The order of steps is: notify subscribers, re-cache, run the one-shot callback, then clear
	/// it. Because the clear comes last, a callback that starts another ShowRewardedVideo has its
	/// new finish callback wiped here.
	/// </summary>
	void didFinishRewardedVideoEvent(string location, string reason)
	{
		if (OnChartboostDidFinishRewardedVideoEvent!=null) OnChartboostDidFinishRewardedVideoEvent(location, reason);
		ChartboostAndroid.setImpressionsUseActivities(false);
		Chartboost.cacheRewardedVideo("None");
		if(DidFinishRewardedVideo!=null)
		{
			DidFinishRewardedVideo(location, reason);
		}
		DidFinishRewardedVideo = null;
	}
	
	/// <summary>
	/// No re-cache happens here, because didFinishRewardedVideoEvent requests it. The complete and
	/// finish callbacks are cleared separately, each by its own handler.
	/// </summary>
	void didCompleteRewardedVideoEvent(int reward)
	{
		if (OnChartboostDidCompleteRewardedVideoEvent!=null) OnChartboostDidCompleteRewardedVideoEvent(reward);
		ChartboostAndroid.setImpressionsUseActivities(false);
		if(DidCompleteRewardedVideo!=null)
		{
			DidCompleteRewardedVideo(reward);
		}
		DidCompleteRewardedVideo = null;
	}

	void didCacheMoreAppsEvent(string location)
	{
		if (OnChartboostDidCacheMoreAppsEvent!=null) OnChartboostDidCacheMoreAppsEvent(location);
	}
	
	void didFailToCacheMoreAppsEvent(string location, string error)
	{
		if (OnChartboostDidFailToCacheMoreAppsEvent!=null) OnChartboostDidFailToCacheMoreAppsEvent(location);
	}
	
	void didFinishMoreAppsEvent(string location, string reason)
	{
		if (OnChartboostDidFinishMoreAppsEvent!=null) OnChartboostDidFinishMoreAppsEvent(location, reason);
	}

	/// <summary>
	/// Reading this property has a side effect. When no interstitial is cached, it returns false
	/// and starts a load, so a first poll gives false and a later poll gives true once the cache
	/// has filled.
	/// </summary>
	public static bool HasCachedInterstitial { get { 
			if(!Chartboost.hasCachedInterstitial("None")) {
				Chartboost.cacheInterstitial("None");
				return false;
			}
			return true;
		}
	}
	public static bool HasCachedRewardedVideo { get { 
			if(!Chartboost.hasCachedRewardedVideo("None")) {
				Chartboost.cacheRewardedVideo("None");
				return false;
			}
			return true;

		}
	}
	/// <summary>
	/// This always returns true and only requests a cache. It does not report whether More Apps
	/// content is ready.
	/// </summary>
	public static bool HasCachedMoreApps { get { 
			Chartboost.cacheMoreApps("None");
			return true;
		}
	}

	/// <summary>
	/// Init the specified androidAppId, androidAppSignature, iosAppId, iosAppSignature and shouldRequestInterstitialsInFirstSession.
	/// </summary>
	/// <param name="androidAppId">Android app identifier.</param>
	/// <param name="androidAppSignature">Android app signature.</param>
	/// <param name="iosAppId">IOS app identifier.</param>
	/// <param name="iosAppSignature">IOS app signature.</param>
	/// <param name="shouldRequestInterstitialsInFirstSession">If set to <c>true</c> should request interstitials in first session.</param>
	public static void Init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession = true)
	{
		// Subscribing first means the handlers are in place before the caching requests below are
		// made.
		Chartboost_Combo.instance.InitCallbacks();

		Chartboost.init(androidAppId, 
						androidAppSignature, 
						iosAppId, 
						iosAppSignature, 
						shouldRequestInterstitialsInFirstSession
		);

		// Rewarded video and More Apps are cached up front at "None", while the interstitial is
		// not cached here.
		Chartboost.cacheRewardedVideo("None");
		Chartboost.cacheMoreApps("None");
	}

	/// <summary>
	/// Shows the interstitial.
	/// </summary>
	/// <param name="location">Location.</param>
	public static void ShowInterstitial(string location = "None")
	{
		// This flag is set to true just before showing, and the finish handler sets it back to
		// false.
		ChartboostAndroid.setImpressionsUseActivities(true);
		Chartboost.showInterstitial(location);
	}
	
	/// <summary>
	/// Shows the rewarded video.
	/// </summary>
	/// <param name="location">Location.</param>
	/// <param name="ActionFinishRewardedVideo">Action finish rewarded video.</param>
	/// <param name="ActionCompleteRewardedVideo">Action complete rewarded video.</param>
	public static void ShowRewardedVideo(string location = "None", Action<string, string> ActionFinishRewardedVideo = null, Action<int> ActionCompleteRewardedVideo = null)
	{
		// Setting the flag and both callbacks before the show call means the finish and complete
		// events, when they arrive, find this show's callbacks.
		ChartboostAndroid.setImpressionsUseActivities(true);
		DidFinishRewardedVideo = ActionFinishRewardedVideo;
		DidCompleteRewardedVideo = ActionCompleteRewardedVideo;
		Chartboost.showRewardedVideo(location);
	}
	
	/// <summary>
	/// Shows the more apps.
	/// </summary>
	/// <param name="location">Location.</param>
	public static void ShowMoreApps(string location = "None")
	{
		ChartboostAndroid.setImpressionsUseActivities(true);
		Chartboost.showMoreApps(location);
	}

}
