/*
 * Draws a debug button panel and sends each press to one static AdsWrapperExample call, in three
 * columns: Chartboost at x 0, AdMob at 200 and Vungle at 400. Within each column the Init button
 * must be pressed before the others take effect.
 */
using UnityEngine;

/// <summary>
/// Ads test.
/// </summary>
public class AdsTest : MonoBehaviour  {

	/// <summary>
	/// OnGUI runs several times per frame, but GUI.Button returns true only on the event where the
	/// click lands, so each press triggers its call once.
	/// </summary>
	void OnGUI () {
		if (GUI.Button(new Rect(0,0, 150, 75), "Init ChartBoost"))	{
			AdsWrapperExample.InitChartboost();
		}

		if (GUI.Button(new Rect(0,100, 150, 75), "Show Interstitial"))	{
			AdsWrapperExample.ChartboostShowInterstitial();
		}

		if (GUI.Button(new Rect(0,200, 150, 75), "Show Rewarded video"))	{
			AdsWrapperExample.ChartboostShowRewardedVideo();
		}



	    if (GUI.Button(new Rect(200,0, 150, 75), "Init AdMob"))	{
			AdsWrapperExample.AdMobInit();
		}

		if (GUI.Button(new Rect(200,100, 150, 75), "Refresh AdMob"))	{
			AdsWrapperExample.AdMobBannerRefresh();
		}

		if (GUI.Button(new Rect(200,200, 150, 75), "Show Admob"))	{
			AdsWrapperExample.AdMobBannerShow();
		}

		if (GUI.Button(new Rect(200,300, 150, 75), "Hide Admob"))	{
			AdsWrapperExample.AdMobBannerHide();
		}

		if (GUI.Button(new Rect(200,400, 150, 75), "InterstisialLoad"))	{
			AdsWrapperExample.AdMobInterstisialLoad();
		}

		if (GUI.Button(new Rect(200,500, 150, 75), "InterstisialShow"))	{
			AdsWrapperExample.AdMobInterstisialShow();
		}



		if (GUI.Button(new Rect(400,0, 150, 75), "Init Vungle"))	{
			AdsWrapperExample.VungleInit();
		}

		if (GUI.Button(new Rect(400,100, 150, 75), "Show Vungle"))	{
			if(AdsWrapperExample.VungleIsVideoAvailable()) {
				// VungleCallback is an instance method, so its delegate Target is this component.
				// Vungle_Android drops a callback whose Target is null, so a static method passed
				// here would never run.
				AdsWrapperExample.VungleDisplayAdvert(true, VungleCallback);
			} else {
                Debug.Log("No vungle video is available now");
            }
		}
	}


    void VungleCallback()
    {
        Debug.Log("Vungle watched!");
    }

}
