using System;
/// <summary>
/// Vungle_ iOS stub.
/// </summary>
public class Vungle_IOS
{
	/// <summary>
	/// Init the specified appId.
	/// </summary>
	/// <param name="appId">App I.</param>
	public static void Init(string appId) {
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="Vungle_IOS"/> is video available.
	/// </summary>
	/// <value><c>true</c> if is video available; otherwise, <c>false</c>.</value>
	public static bool IsVideoAvailable { get { 
			// Always false, so callers that check availability first never reach DisplayAdvert on
			// this path.
			return false;
		} 
	}

	/// <summary>
	/// Displaies the advert.
	/// </summary>
	/// <param name="isSound">If set to <c>true</c> is sound.</param>
	/// <param name="callback">Callback.</param>
	public static void DisplayAdvert(bool isSound = true, Action callback = null) {
	}
}
