using UnityEngine;

#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public sealed class AdMob_IOS {

	public static void InitForTest(string[] deviceIDs){
	}

	public static void BannerShow(){
	}

	public static void BannerHide(){
	}

	public static void InterstisialLoad(string interstitialID){
	}

	public static void InterstisialShow(){
	}
}
