// Stand-in for the Android local-notification plugin: keeps what is scheduled (a notification with the same id replaces the old one); shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public class Action { }

	public static readonly List<(int id, TimeSpan delay, string title, string message)> scheduled = new List<(int, TimeSpan, string, string)>();

	public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 smallIconColor, bool sound, bool vibrate,
		bool lights, string bigIcon, string soundName, string channel, Action[] actions)
	{
		CancelNotification(id);
		scheduled.Add((id, delay, title, message));
	}

	public static void CancelNotification(int id) { scheduled.RemoveAll(n => n.id == id); }

	public static void CancelAllNotification() { scheduled.Clear(); }
}
