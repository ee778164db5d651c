using System;
/// <summary>
/// Vungle_ android.
/// </summary>
public class Vungle_Android
{
	/// <summary>
	/// The vungle callback.
	/// </summary>
	static Action vungleCallback = null;
	/// <summary>
	/// Ons the vungle view event.
	/// </summary>
	/// <param name="watched">Watched.</param>
	/// <param name="length">Length.</param>
	static void onVungleViewEvent (double watched, double length)
	{
		// Fires the stored callback once, then clears it. A delegate with no Target, such as a
		// static method, is skipped and stays stored.
		if (vungleCallback == null) {
			return;
		} else {
			if (vungleCallback.Target == null) {
				return;
			} else {
				vungleCallback ();
				vungleCallback = null;
			}
		} 
	}
	
	/// <summary>
	/// Init the specified appID.
	/// </summary>
	/// <param name="appID">App I.</param>
	public static void Init(string appID) {
		VungleAndroidManager.onVungleViewEvent+=onVungleViewEvent;
		VungleAndroid.init(appID);
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="Vungle_Android"/> is video available.
	/// </summary>
	/// <value><c>true</c> if is video available; otherwise, <c>false</c>.</value>
	public static bool IsVideoAvailable { get { 
			return VungleAndroid.isVideoAvailable();
		} 
	}

	/// <summary>
	/// Displaies the advert.
	/// </summary>
	/// <param name="isSound">If set to <c>true</c> is sound.</param>
	/// <param name="callback">Callback.</param>
	public static void DisplayAdvert(bool isSound = true, Action callback = null) {
		// Returns silently when no video is ready, and the callback is not stored in that case.
		if(!IsVideoAvailable) {
			return;
		}
		
		VungleAndroid.setSoundEnabled(isSound);
		VungleAndroid.displayAdvert();

		// Replaces any earlier callback that has not fired yet.
		vungleCallback = callback;

	}
}
