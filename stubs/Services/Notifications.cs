// Simple Android Notifications (local notifications on the device), plain stand-in: logs what is scheduled.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell, Clock, Star }

	public static class NotificationManager
	{
		// NotificationParams lives in the game's own files (src/), which this library cannot see,
		// so the scheduled notifications are kept as objects and read by their field names.
		public static List<object> scheduled = new List<object>();

		public static void SendCustom(object p)
		{
			if (p == null) return;
			scheduled.Add(p);
			Debug.Log("Notification scheduled in " + Field(p, "Delay") + ": " + Field(p, "Title") + " - " + Field(p, "Message"));
		}

		static object Field(object p, string name)
		{
			FieldInfo f = p.GetType().GetField(name);
			return f != null ? f.GetValue(p) : null;
		}
	}
}
