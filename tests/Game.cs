using System;
using System.IO;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game for one test: its own data folder, a seeded Random and the example's scene, driven
/// through the example's Player. The engine stand-in is global, so tests run one at a time.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly string dir;

	public Game(bool tutorialDone = true, int seed = 1)
	{
		dir = Path.Combine(Path.GetTempPath(), "tree-test-" + Guid.NewGuid().ToString("N"));
		Open(tutorialDone, seed);
	}

	public GameManager gm { get { return GameManager.instance; } }

	/// <summary>
	/// Builds the scene on this game's data folder; the first frame runs every Start.
	/// </summary>
	void Open(bool tutorialDone, int seed)
	{
		Host.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		UnityEngine.Random.InitState(seed);
		if (tutorialDone)
			PlayerPrefs.SetInt("tuto2017feb", 1);
		Debug.errorCount = 0;
		NotificationManager.scheduled.Clear();
		GooglePlayGames.PlayGamesPlatform.Instance.achievements.Clear();
		GooglePlayGames.PlayGamesPlatform.Instance.scores.Clear();
		// Purchaser keeps its store in static fields: each game starts the store anew.
		foreach (string f in new string[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(Purchaser).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameScene.Build();
		Player.Step();
	}

	/// <summary>
	/// Quits (the game saves) and starts again on the same data.
	/// </summary>
	public void Reopen()
	{
		Host.ApplicationQuit();
		Open(false, 2);
	}

	public void Click(string name)
	{
		Assert.Null(Player.Click(name));
	}

	/// <summary>
	/// Steps frames until CheckHit finds the energy well inside the margin (clean) or inside
	/// matchMargin but outside cleanMatchMargin, then taps.
	/// </summary>
	public void TapAtHit(bool clean = true)
	{
		BranchGrow bg = gm.branchGrow;
		for (int i = 0; i < 600 && !AtHit(clean ? bg.cleanMatchMargin / 2 : bg.matchMargin - 4, clean ? 0 : bg.cleanMatchMargin + 4); i++)
			Player.Step();
		Player.Tap();
	}

	/// <summary>
	/// Steps frames until no energy is within matchMargin, then taps: a miss.
	/// </summary>
	public void TapAtMiss()
	{
		for (int i = 0; i < 600 && AtHit(gm.branchGrow.matchMargin + 10, 0); i++)
			Player.Step();
		Player.Tap();
	}

	bool AtHit(float within, float outside)
	{
		bool isTrunk;
		int idx;
		if (gm.em.CheckHit(within, out isTrunk, out idx) == Vector3.zero)
			return false;
		return outside <= 0 || gm.em.CheckHit(outside, out isTrunk, out idx) == Vector3.zero;
	}

	public void Dispose()
	{
		Host.Reset();
		UnityPurchasing.ClearPaid();
		try
		{
			Directory.Delete(dir, true);
		}
		catch (IOException) { }
		catch (UnauthorizedAccessException) { }
	}
}
