using UnityEngine;
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public sealed class AdMob_Android {
	private static AdMob_Android _instance = null;
	
	public static AdMob_Android instance {
		get {
			if (_instance == null) {
				_instance = new AdMob_Android();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	public static void Init(string BANNED_ID, string INTERSTITIAL_ID) {
	}

	public static void AdMobInit(string BANNERS_AD_UNIT_ID, string INTERSTISIALS_AD_UNIT_ID) {
	}

	public static void BannerShow() {
	}

	public static void BannerRefresh() {
	}
	
	public static void BannerHide() {
	}

	public static void InterstisialLoad() {
	}

	public static void InterstisialShow() {
	}

	public static bool AdMobInterstisialIsLoaded {
		get { return false; }
	}
}
