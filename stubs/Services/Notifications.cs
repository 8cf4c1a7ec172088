// Simple Android Notifications (local notifications on the device), plain stand-in: logs what is scheduled.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell }

	public static class NotificationManager
	{
		// NotificationParams is in src/, out of sight here: kept as objects, read by field name.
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
