// Stand-in for the analytics service behind AnalyticsManager: each event is written with Debug.Log.
using UnityEngine;

public static class AnalyticsManager
{
	public static void StartSession() { Debug.Log("Analytics: session start"); }

	public static void LogRetention(int days) { Debug.Log("Analytics: retention " + days); }

	public static void LogRollingRetention(int days) { Debug.Log("Analytics: rolling retention " + days); }

	public static void LogEvent(string category, string action, string label, int value = -1)
	{
		Debug.Log(string.Format("Analytics: {0} / {1} / {2} / {3}", category, action, label, value));
	}
}
