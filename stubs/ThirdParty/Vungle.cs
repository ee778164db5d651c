// Stand-in for the Vungle ads plugin (Android): no video is ever available, so nothing is shown and no view event is raised.
using System;

public static class VungleAndroid
{
	public static void init(string appId) { }
	public static bool isVideoAvailable() { return false; }
	public static void setSoundEnabled(bool isEnabled) { }
	public static void displayAdvert() { }
}

public static class VungleAndroidManager
{
	public static event Action<double, double> onVungleViewEvent;
}
