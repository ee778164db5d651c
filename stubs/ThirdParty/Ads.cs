// Stand-in for the ad networks behind AdvertWrapper (video and interstitials) and AdColonyWrapper: there is never an ad, so nothing is granted.
using System;

public class AdvertWrapper
{
	static AdvertWrapper _instance;
	public static AdvertWrapper instance { get { return _instance ?? (_instance = new AdvertWrapper()); } }

	// No video: the fail path, else a "not watched" result.
	public void ShowDaltavikVideo(bool showNoVideo, string placement, Action<bool> onResult, Action onFail)
	{
		if (onFail != null) onFail();
		else if (onResult != null) onResult(false);
	}

	public void ShowInterstitial() { }
}

public class AdColonyWrapper
{
	static AdColonyWrapper _instance;
	public static AdColonyWrapper instance { get { return _instance ?? (_instance = new AdColonyWrapper()); } }

	public void ConfigureAds() { }

	// The action is the caller's "no ad" path.
	public void PlayAdVideo(Action onNoVideo) { onNoVideo(); }

	public void PlayAdInter(Action onNoAd) { onNoAd(); }
}
