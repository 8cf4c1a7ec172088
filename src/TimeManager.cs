/*
 * Keeps a single instance that tracks two timed rewards. ActivateTimer starts a once-per-second
 * check in Update that measures time since GameManager.freeGiftTimeStamp. Each check pushes the
 * remaining time to UIManager, and once the interval has passed it flags the gift and stops
 * itself. The daily free skin is tracked separately, through a day-of-year and year pair in
 * PlayerPrefs.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {

	public static TimeManager instance;

	// free gift
	private System.DateTime currentDate;
	private float doOneTimePerSec;
	public int giftIntervalBySeconds;
	private System.TimeSpan giftIntervalTime;
	private bool showFreeGiftTimer;

	void Awake () {

		if(instance == null) {
			instance = this;
		}
		else if(instance != this) {
			// Removes only the duplicate component, not its GameObject.
			Destroy(this);
		}
	}
	void Start () {

		// Any value below 1 falls back to 86400 seconds, which is 24 hours.
		if (giftIntervalBySeconds < 1) {
			giftIntervalBySeconds = 86400;
		}
		giftIntervalTime = new System.TimeSpan (0, 0, giftIntervalBySeconds);
	}

	void Update () {

		// free gift
		if (showFreeGiftTimer) {
			doOneTimePerSec -= Time.deltaTime;
			if (doOneTimePerSec < 0) {
				currentDate = System.DateTime.Now;
				System.TimeSpan freeGiftTimeProcess = currentDate.Subtract (GameManager.instance.freeGiftTimeStamp);
				// With an interval of 86400 and 3600 seconds elapsed, the label reads 23:00:00.
				// Only the hour, minute and second parts are shown, so any whole days are dropped.
				System.TimeSpan remaining = giftIntervalTime.Subtract (freeGiftTimeProcess);

				UIManager.instance.UpdateFreeGiftTime (string.Format ("{0:D2}:{1:D2}:{2:D2}", remaining.Hours, remaining.Minutes, remaining.Seconds)) ;
				// The comparison is strict, so a gift is ready only after the full interval has
				// passed.
				if (freeGiftTimeProcess > giftIntervalTime) {
					// get gift!!
					UIManager.instance.canGetFreeGift = true;
					DeActivateTimer ();		// 여러번 호출되면 지체현상이 발생하기 때문에 중지시킴
				}
				// Resets the throttle, so the label refreshes about once per second of scaled
				// time.
				doOneTimePerSec = 1;
			}
		}
	}

	public bool CheckFreeGiftTime()
	{
		// Runs the same elapsed-time test as Update, without touching the UI or the timer.
		currentDate = System.DateTime.Now;
		System.TimeSpan freeGiftTimeProcess = currentDate.Subtract (GameManager.instance.freeGiftTimeStamp);

		return freeGiftTimeProcess > giftIntervalTime;
	}

	public void ActivateTimer()
	{
		// Starting below zero makes the first Update refresh the label at once.
		doOneTimePerSec = -1;
		showFreeGiftTimer = true;
	}
	private void DeActivateTimer()
	{
		showFreeGiftTimer = false;
	}
	public void UpdateFreeGiteGivenTime()
	{
		GameManager.instance.freeGiftTimeStamp = System.DateTime.Now;
	}
	/// <summary>
	/// 오늘의 스킨 체크, ture: 사용할 수 있음 / false: 이미 사용함.
	/// </summary>
	/// <returns><c>true</c>, if today free skin was checked, <c>false</c> otherwise.</returns>
	public bool CheckTodayFreeSkin()
	{
		System.DateTime currentDate = System.DateTime.Now;
		int currentDay = currentDate.DayOfYear;
		int currentYear = currentDate.Year;

		// Only the day key's presence is checked. If it exists, the stored day and year must both
		// match today to block the skin.
		bool freeSkinKeyExist = PlayerPrefs.HasKey ("TodayFreeSkin_Day");

		if (freeSkinKeyExist) {
			int tempday = 365;
			int tempyear = 1900;
			// These reads replace the 365 and 1900 start values.
			tempday = PlayerPrefs.GetInt ("TodayFreeSkin_Day");
			tempyear = PlayerPrefs.GetInt ("TodayFreeSkin_Year");

			if(tempyear == currentYear && tempday == currentDay) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// 오늘의 스킨을 받음, 플레그 세팅
	/// </summary>
	public void SetTodayFreeSkin()
	{
		// Uses local time, so the skin becomes available again when the local date changes.
		System.DateTime currentDate = System.DateTime.Now;
		int currentDay = currentDate.DayOfYear;
		int currentYear = currentDate.Year;

		PlayerPrefs.SetInt ("TodayFreeSkin_Day", currentDay);
		PlayerPrefs.SetInt ("TodayFreeSkin_Year", currentYear);
	}
}
