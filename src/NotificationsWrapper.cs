/*
 * Thin static wrapper over LocalNotification that schedules, cancels one, or cancels every local
 * notification by integer id.
 */
using UnityEngine;

public class NotificationsWrapper {

	public static void ClearAll() {
		LocalNotification.CancelAllNotification();
	}

	public static void Clear(int id) {
		LocalNotification.CancelNotification(id);
	}

	/// <summary>
	/// time is a delay in seconds from now. The id is returned unchanged so the caller can later
	/// cancel this notification with Clear.
	/// </summary>
	public static int ScheduleLocalNotification(int id, string title, string message, int time, bool sound = true, int badges = 0) {
		LocalNotification.SendNotification(
			id, 
			System.TimeSpan.FromSeconds(time), 
			title, 
			message, 
			new Color32(0xFF, 0x44, 0x44, 0xFF), 
			sound, 
			true,
			false, 
			string.Empty, 
			null, 
			"default", 
			new LocalNotification.Action[0]
		);
		return id;
	}

	public static void HideAllNotifications() {
	}
}
