// Google Play Games (sign-in, achievements, leaderboards, saved games), plain stand-in; also the engine's Social front.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (Active == null)
			{
				Debug.LogWarning("No social platform active: progress not reported");
				if (callback != null) callback(false);
				return;
			}
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active == null)
			{
				Debug.LogWarning("No social platform active: score not reported");
				if (callback != null) callback(false);
				return;
			}
			Active.ReportScore(score, board, callback);
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		ISavedGameClient savedGame = new SavedGameClient();

		// what was reported: achievement id -> progress, board -> scores in order
		public Dictionary<string, double> achievements = new Dictionary<string, double>();
		public Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void Activate()
		{
			Social.Active = Instance;
		}

		public ISavedGameClient SavedGame { get { return savedGame; } }

		/// <summary>
		/// Always calls back true at once and signs no one in; the real sign-in uses the device's
		/// Google account and can call back false.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Play Games: signed in");
			if (callback != null) callback(true);
		}

		/// <summary>
		/// Only stores the progress and calls back true; the real platform sends it to Play Games
		/// and can report failure.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			Debug.Log("Achievement " + achievementID + ": " + progress + "%");
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.ContainsKey(board))
				scores[board] = new List<long>();
			scores[board].Add(score);
			Debug.Log("Leaderboard " + board + ": " + score);
			if (callback != null) callback(true);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SelectUIStatus { SavedGameSelected, UserClosedUI }

	public enum SavedGameRequestStatus { Success, BadInputError }

	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
	}

	// Nothing reads a slot's description or played time back, so an update carries none.
	public class SavedGameMetadataUpdate
	{
		public class Builder
		{
			public Builder WithUpdatedPlayedTime(TimeSpan time)
			{
				return this;
			}

			public Builder WithUpdatedDescription(string text)
			{
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string title, uint maxDisplayedSavedGames, bool showCreateSaveUI,
			bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
			byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
	}

	class SavedGameMetadata : ISavedGameMetadata
	{
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
	}

	// each save is one file under persistentDataPath/savedgames
	class SavedGameClient : ISavedGameClient
	{
		static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "savedgames"); }
		}

		// a slot name must be a plain file name
		static bool ValidName(string name)
		{
			return !string.IsNullOrEmpty(name) && name != "." && name != ".."
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		static bool Usable(ISavedGameMetadata metadata)
		{
			return metadata != null && metadata.IsOpen && ValidName(metadata.Filename);
		}

		public void ShowSelectSavedGameUI(string title, uint maxDisplayedSavedGames, bool showCreateSaveUI,
			bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			Debug.Log("Saved games: " + title);
			// The "UI" answers on the next frame, as the player's pick would.
			Host.Later(() => Select(showCreateSaveUI, callback));
		}

		/// <summary>
		/// Stands in for the player's choice. With showCreateSaveUI it returns a new unnamed slot;
		/// otherwise it returns the most recently written save file, or UserClosedUI when there is
		/// none. The real UI lets the player pick, create or close.
		/// </summary>
		void Select(bool showCreateSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			if (showCreateSaveUI)
			{
				// a new slot: the caller names it
				callback(SelectUIStatus.SavedGameSelected, new SavedGameMetadata { Filename = "" });
				return;
			}
			FileInfo newest = null;
			if (Directory.Exists(Folder))
			{
				foreach (FileInfo f in new DirectoryInfo(Folder).GetFiles())
					if (newest == null || f.LastWriteTimeUtc > newest.LastWriteTimeUtc)
						newest = f;
			}
			if (newest == null)
			{
				callback(SelectUIStatus.UserClosedUI, null);
				return;
			}
			callback(SelectUIStatus.SavedGameSelected, new SavedGameMetadata { Filename = newest.Name });
		}

		/// <summary>
		/// Source and strategy are ignored: slots are local files, so no conflict ever arises, and
		/// an unknown name gets an empty file; the real client opens the snapshot from Play Games.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!ValidName(filename))
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			Directory.CreateDirectory(Folder);
			string path = Path.Combine(Folder, filename);
			if (!File.Exists(path))
				File.WriteAllBytes(path, new byte[0]);
			callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = filename, IsOpen = true });
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
			byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!Usable(metadata) || updatedBinaryData == null)
			{
				callback(SavedGameRequestStatus.BadInputError, metadata);
				return;
			}
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(Path.Combine(Folder, metadata.Filename), updatedBinaryData);
			// committing closes the slot
			SavedGameMetadata saved = new SavedGameMetadata { Filename = metadata.Filename };
			Debug.Log("Saved game written: " + saved.Filename + " (" + updatedBinaryData.Length + " bytes)");
			callback(SavedGameRequestStatus.Success, saved);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
		{
			string path = Usable(metadata) ? Path.Combine(Folder, metadata.Filename) : null;
			if (path == null || !File.Exists(path))
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			callback(SavedGameRequestStatus.Success, File.ReadAllBytes(path));
		}
	}
}
