using System;
using System.Globalization;
using UnityEngine;

// Daily bonus calendar of 5 days. One bonus can be collected every 24 hours; missing a day, or
// having collected all 5, starts over at day 1.
public static class DailyBonus
{
    private const string dateFormat = "yyyy.dd.MM HH:mm:ss";
    private const string lastKey = "DailyBonusLastCollected";
    private const string dayKey = "DailyBonusDay";
    private const string notificationName = "DailyBonus";
    private const int notificationId = 1;
    private const int days = 5;

    public static DateTime lastCollectedDB
    {
        get
        {
            if (!PlayerPrefs.HasKey(lastKey))
                return DateTime.MinValue;
            return DateTime.ParseExact(PlayerPrefs.GetString(lastKey), dateFormat, CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString(lastKey, value.ToString(dateFormat, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    // The day to collect, from 1. Right after collecting day n it is n + 1 until the next bonus
    // is due.
    public static int daysRunning
    {
        get
        {
            int day = PlayerPrefs.GetInt(dayKey, 1);
            if (isAvailable() && (day > days || (DateTime.Now - lastCollectedDB).TotalDays >= 2))
                return 1;
            return day;
        }
    }

    public static bool isAvailable()
    {
        return DateTime.Now >= lastCollectedDB.AddDays(1);
    }

    public static void Collect(Action onCollected)
    {
        PlayerPrefs.SetInt(dayKey, daysRunning + 1);
        lastCollectedDB = DateTime.Now;
        if (onCollected != null)
            onCollected();
    }

    // Schedules the reminder for the moment the next bonus is due, replacing the previous one.
    public static void AddNotifications(string message)
    {
        ProgressManager.Notifications notifications = ProgressManager.instance.notifications;
        if (notifications.GetNotificationId(notificationName) >= 0)
        {
            NotificationsWrapper.Clear(notificationId);
            notifications.Remove(notificationName);
        }
        int seconds = (int)(lastCollectedDB.AddDays(1) - DateTime.Now).TotalSeconds;
        NotificationsWrapper.ScheduleLocalNotification(notificationId, "Daily Bonus", message, seconds);
        notifications.Add(notificationId, notificationName);
        ProgressManager.instance.notifications = notifications;
    }
}
