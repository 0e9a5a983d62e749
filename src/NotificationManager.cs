/*
 * Builds local notifications with localized text for hearts refilling, a road block lifting, the
 * daily reward, and a player returning after 3 or 7 days. Each notification carries both a delay
 * in seconds and an absolute fire time. ScheduleTimedNotifications collects the results of four
 * builders into one list and passes it to the base plugin's ScheduleNotifications in a single
 * call. A builder whose condition does not hold returns null instead of a notification. Every
 * builder tags its notification with a NotificationType value, cast to int through
 * getNotification.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class NotificationManager : NotificationsPlugin
{
	/// <summary>
	/// The values are cast to int and stored in Notification.type, so renumbering a member changes
	/// what the plugin receives.
	/// </summary>
	private enum NotificationType
	{
		HeartsFull = 0,
		RoadBlockRemoved = 1,
		DailyReward = 2,
		GameNotPlayed3 = 3,
		GameNotPlayed7 = 4,
	}
	private const string NOTIFICATION_TYPE = "NOTIFICATION_TYPE";
	
	public static void ApplicationInited()
	{
		ScheduleTimedNotifications();
	}
	
	/// <summary>
	/// The list can hold null entries when hearts are already full or no road block is active; the
	/// 3-day and 7-day notifications are built on every call.
	/// </summary>
	public static void ScheduleTimedNotifications()
	{
		List<Notification> canceledNotifList = new List<Notification>()
		{ 
			ScheduleHeartsFullNotification(),
			ScheduleNotPlayedFor3DaysNotification(),
			ScheduleNotPlayedFor7DaysNotification(),
			ScheduleRoadBlockNotification()
		};
		
		NotificationsPlugin.ScheduleNotifications( canceledNotifList );
	}
	
	/// <summary>
	/// Returns null when hearts are full. Otherwise it fires when HeartManager says they will be
	/// full; for example, a 90-minute wait gives SecondsFromNow 5400.
	/// </summary>
	public static Notification ScheduleHeartsFullNotification()
	{
		if (!HeartManager.instance.isHeartsFull())
		{
			string title = TextManager.Instance.getText("TID_NOTIFICATION_TITLE");
			string message = TextManager.Instance.getText("TID_HEARTS_REFILLED");
			
			TimeSpan ts = HeartManager.instance.getTimeUntilFullHearts();
			Notification n = getNotification(NotificationType.HeartsFull);
			// The int cast truncates fractional seconds, so 5400.7 becomes 5400.
			n.SecondsFromNow = (int)ts.TotalSeconds;
			n.DateTimeWhen = DateTime.Now + ts;
			n.Title = title;
			n.Message = message;
			
			return n;
		}
		return null;
	}
	
	public static Notification ScheduleNotPlayedFor3DaysNotification()
	{
		string title = TextManager.Instance.getText("TID_NOTIFICATION_TITLE");
		string message = TextManager.Instance.getText("TID_NOT_PLAYED_3_DAYS");
		Notification n = getNotification(NotificationType.GameNotPlayed3);
		
		// 3 days gives SecondsFromNow = 3 * 86400 = 259200, matching the AddDays fire time.
		int numberOfDays = 3;
		TimeSpan ts = new TimeSpan(numberOfDays, 0, 0, 0);
		n.SecondsFromNow = (int)ts.TotalSeconds;
		n.DateTimeWhen = DateTime.Now.AddDays(numberOfDays);
		n.Title = title;
		n.Message = message;
			
		return n;
	}
	
	public static Notification ScheduleNotPlayedFor7DaysNotification()
	{
		string title = TextManager.Instance.getText("TID_NOTIFICATION_TITLE");
		string message = TextManager.Instance.getText("TID_NOT_PLAYED_7_DAYS");
		Notification n = getNotification(NotificationType.GameNotPlayed7);
		
		// 7 days gives 7 * 86400 = 604800 seconds.
		int numberOfDays = 7;
		TimeSpan ts = new TimeSpan(numberOfDays, 0, 0, 0);
		n.SecondsFromNow = (int)ts.TotalSeconds;
		n.DateTimeWhen = DateTime.Now.AddDays(numberOfDays);
		n.Title = title;
		n.Message = message;
			
		return n;
	}
	
	public static Notification ScheduleRoadBlockNotification()
	{
		if (GeneralManager.isCurrentlyRoadBlocked())
		{
			string title = TextManager.Instance.getText("TID_NOTIFICATION_TITLE");
			string message = TextManager.Instance.getText("TID_NOTIFICATION_ROAD_BLOCK_REMOVED");
			Notification n = getNotification(NotificationType.RoadBlockRemoved);
			
			DateTime ts = GeneralManager.getRoadblockUnlockDateTime();
			// The delay runs from now to the unlock time; an unlock time already in the past makes
			// SecondsFromNow negative.
			TimeSpan relativeTime = ts.Subtract(DateTime.Now);
			n.SecondsFromNow = (int)relativeTime.TotalSeconds;
			n.DateTimeWhen = ts;
			n.Title = title;
			n.Message = message;
			
			return n;
		}
		return null;
	}
	
    public static Notification ScheduleDailyRewardNotification()
	{
		DateTime nextDailyDateTime = new DateTime();
		// getNextTime fills nextDailyDateTime through its out parameter, and its bool result alone
		// decides whether a notification is built.
		bool everyDayFull = DailyRewarder.instance.getNextTime(out nextDailyDateTime);
		if (everyDayFull)
		{
			string title = TextManager.Instance.getText("TID_NOTIFICATION_TITLE");
			string message = TextManager.Instance.getText("TID_NOTIFICATION_DAILY");
			Notification n = getNotification(NotificationType.DailyReward);
			
			TimeSpan ts = nextDailyDateTime.Subtract(DateTime.Now);
			n.SecondsFromNow = (int)ts.TotalSeconds;
			n.DateTimeWhen = nextDailyDateTime;
			n.Title = title;
			n.Message = message;
			
			return n;
		}
		return null;
	}
	
	/// <summary>
	/// Sets only the type; callers fill in timing, title and message.
	/// </summary>
	private static Notification getNotification(NotificationType type)
	{
		return new Notification { type = (int)type };
	}
	
	/// <summary>
	/// Upper-cases the first character and lower-cases the rest, so "TestTitle" becomes
	/// "Testtitle". Null gives an empty string, and strings of length 0 or 1 come back unchanged.
	/// </summary>
	private static string onlyFirstLetterToUpper(string input)
	{
		if (input == null) 
		{
			return string.Empty;
		}
		if (input.Length > 1)
		{
			return char.ToUpper(input[0]) + input.Substring(1).ToLower();
		}
		return input;
	}
	
    /// <summary>
    /// Schedules one notification secFromNow seconds ahead with fixed text, passed straight to the
    /// plugin as a one-item list.
    /// </summary>
    public static void ScheduleTestNotification(int secFromNow)
	{
		string title = onlyFirstLetterToUpper("TestTitle");
		string message = onlyFirstLetterToUpper("TestMessage");
		
		TimeSpan ts = new TimeSpan(0, 0, secFromNow);
		Notification n = getNotification(NotificationType.DailyReward);
		//invalid index
		n.type = 100;
		n.SecondsFromNow = (int)ts.TotalSeconds;
		n.DateTimeWhen = DateTime.Now + ts;
		n.Title = title;
		n.Message = message;
		
		List<Notification> testList = new List<Notification>();
		testList.Add(n);
		NotificationsPlugin.ScheduleNotifications(testList);
	}
}
