// Stand-in for the ad networks behind AdvertWrapper (video and interstitials) and AdColonyWrapper: there is never an ad, so nothing is granted.
using System;

public class AdvertWrapper
{
	public static readonly AdvertWrapper instance = new AdvertWrapper();

	// No video: the fail path.
	public void ShowDaltavikVideo(bool showNoVideo, string placement, Action<bool> onResult, Action onFail) { onFail(); }

	public void ShowInterstitial() { }
}

public class AdColonyWrapper
{
	public static readonly AdColonyWrapper instance = new AdColonyWrapper();

	public void ConfigureAds() { }

	// The action is the caller's "no ad" path.
	public void PlayAdVideo(Action onNoVideo) { onNoVideo(); }

	public void PlayAdInter(Action onNoAd) { onNoAd(); }
}
