using System;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Reports achievements and leaderboard scores to the game service. Ids are set in the scene; the
/// callers pass the index of the achievement they earned.
/// </summary>
public class GPGSManager : MonoBehaviour {

	public static GPGSManager instance;

	public string[] achievementIds;
	public string[] comboAchievementIds;
	public string leaderboardScoreId;
	public string leaderboardComboId;

	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (this);
			return;
		}

		PlayGamesPlatform.Activate ();
	}

	public void DoAchievement(int idx) {
		Unlock (achievementIds, idx);
	}

	public void DoAchievementCombo(int idx) {
		Unlock (comboAchievementIds, idx);
	}

	/// <summary>
	/// Reports the achievement at idx as done (100%).
	/// </summary>
	void Unlock(string[] ids, int idx) {
		string id = ids [idx];
		Social.ReportProgress (id, 100.0, (bool success) => {
			if (!success)
				Debug.LogWarning ("Achievement not reported: " + id);
		});
	}

	public void ReportLBScore(int score) {
		ReportScore (leaderboardScoreId, score);
	}

	public void ReportLBCombo(int combo) {
		ReportScore (leaderboardComboId, combo);
	}

	void ReportScore(string board, int value) {
		Social.ReportScore ((long)value, board, (bool success) => {
			if (!success)
				Debug.LogWarning ("Score not reported: " + board);
		});
	}
}
