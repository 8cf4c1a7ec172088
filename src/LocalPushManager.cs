using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Schedules the device notification that tells the player the free gift is ready.
/// </summary>
public class LocalPushManager : MonoBehaviour {

	public static LocalPushManager Instance;

	public string title;
	public string message;
	public string ticker;
	public int notificationId = 1;
	public Color iconColor = Color.white;
	public string largeIcon = "app_icon";

	void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy (this);
		}
	}

	/// <summary>
	/// The gift is ready giftIntervalBySeconds after the last one was given. Nothing is scheduled
	/// when it is ready already. The same id each time, so a new schedule replaces the old one.
	/// </summary>
	public void DoLocalPush() {
		DateTime ready = GameManager.instance.freeGiftTimeStamp.AddSeconds (TimeManager.instance.giftIntervalBySeconds);
		TimeSpan delay = ready - DateTime.Now;
		if (delay <= TimeSpan.Zero)
			return;

		NotificationManager.SendCustom (new NotificationParams {
			Id = notificationId,
			Delay = delay,
			Title = title,
			Message = message,
			Ticker = string.IsNullOrEmpty (ticker) ? message : ticker,
			SmallIcon = NotificationIcon.Bell,
			SmallIconColor = iconColor,
			LargeIcon = largeIcon
		});
	}
}
