/*
 * Maps in-app purchase tiers to per-platform event token strings, and provides static tracking
 * entry points for purchases, tutorial steps, social actions and level milestones. The token
 * lookup checks the running platform first and then switches on the tier.
 */
using UnityEngine;

public class AdjustDaltavikWrapper {

	public enum IAP_Tier { Tier1, Tier2, Tier3, Tier4, Tier5, Tier6, Tier7, Tier8 };


	/// <summary>
	/// The platform is checked before the tier, so one tier gives different strings on Android and
	/// iPhone; for example, Tier3 gives "IOS_TIER3_EVENT_TOKEN" on iPhone.
	/// </summary>
	static string GetIApTierToken(IAP_Tier tier){
		if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			switch (tier) {
			case IAP_Tier.Tier1:
				return "ANDROID_TIER1_EVENT_TOKEN";
			case IAP_Tier.Tier2:
				return "ANDROID_TIER2_EVENT_TOKEN";
			case IAP_Tier.Tier3:
				return "ANDROID_TIER3_EVENT_TOKEN";
			case IAP_Tier.Tier4:
				return "ANDROID_TIER4_EVENT_TOKEN";
			case IAP_Tier.Tier5:
				return "ANDROID_TIER5_EVENT_TOKEN";
			case IAP_Tier.Tier6:
				return "ANDROID_TIER6_EVENT_TOKEN";
			case IAP_Tier.Tier7:
				return "ANDROID_TIER7_EVENT_TOKEN";
			case IAP_Tier.Tier8:
				return "ANDROID_TIER8_EVENT_TOKEN";

			}
		} else if( UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ) {
			switch (tier) {
			case IAP_Tier.Tier1:
				return "IOS_TIER1_EVENT_TOKEN";
			case IAP_Tier.Tier2:
				return "IOS_TIER2_EVENT_TOKEN";
			case IAP_Tier.Tier3:
				return "IOS_TIER3_EVENT_TOKEN";
			case IAP_Tier.Tier4:
				return "IOS_TIER4_EVENT_TOKEN";
			case IAP_Tier.Tier5:
				return "IOS_TIER5_EVENT_TOKEN";
			case IAP_Tier.Tier6:
				return "IOS_TIER6_EVENT_TOKEN";
			case IAP_Tier.Tier7:
				return "IOS_TIER7_EVENT_TOKEN";
			case IAP_Tier.Tier8:
				return "IOS_TIER8_EVENT_TOKEN";

			}
		}
		// Reached on every other platform, including the Unity editor, and for an enum value
		// outside the eight cases, such as (IAP_Tier)8.
		return string.Empty;
	}

	public static void TrackIAP(IAP_Tier tier){
	}

	public static void TrackTutorialComplete(){
	}

	public static void TrackTutorialSkipped(){
	}   

	public static void TrackRegister() {
	}

	public static void TrackSocialShare() {
	}

	public static void TrackInviteFriends() {
	}

	public static void TrackPurchasers() {
	}

	public static void TrackLevelComplete_1() {
	}

	public static void TrackLevelComplete_15() {
	}

	public static void TrackLevelComplete_30() {
	}
}
