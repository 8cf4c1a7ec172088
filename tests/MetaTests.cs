using System;
using System.Collections.Generic;
using System.IO;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Around the play: badges, notices, saves (local and cloud), local push, settings toggles,
/// the palette, the FPS label and the WWW check.
/// </summary>
public class MetaTests
{
	static NewNotifier Badge(string button)
	{
		return Player.Find<Button>(button).GetComponentInChildren<NewNotifier>();
	}

	// A short run that ends in game over.
	static void PlayRun(Game g)
	{
		g.Click("StartButton");
		g.TapAtHit();
		g.TapAtHit();
		g.TapAtMiss();
		Player.Wait(4);
	}

	[Fact]
	public void BadgeGoesWhenClickedAndStaysGone()
	{
		using (Game g = new Game())
		{
			Assert.True(Badge("MainPanel/TrunkSkinButton") != null);
			g.Click("MainPanel/TrunkSkinButton");
			Assert.True(Badge("MainPanel/TrunkSkinButton") == null);
			g.Reopen();
			Assert.True(Badge("MainPanel/TrunkSkinButton") == null);
			Assert.True(Badge("MainPanel/BudSkinButton") != null);
		}
	}

	[Fact]
	public void NewVersionBringsEveryBadgeBack()
	{
		using (Game g = new Game())
		{
			g.Click("MainPanel/TrunkSkinButton");
			g.Click("MainPanel/CollectionButton");
			try
			{
				Application.version = "2.0";
				g.Reopen();
				Assert.True(Badge("MainPanel/TrunkSkinButton") != null);
				Assert.True(Badge("MainPanel/CollectionButton") != null);
			}
			finally
			{
				Application.version = "1.0";
			}
		}
	}

	[Fact]
	public void ErrorNoticeShowsTheLanguageText()
	{
		using (Game g = new Game())
		{
			g.gm.AddMoney();
			g.gm.gem = 1000;
			g.Click("GachaButton");
			Assert.Equal("You already own every skin.", Player.Texts()["Canvas/Notice/ErrorPanel/Text"]);
			Assert.Equal(1000, g.gm.gem);
		}
	}

	[Fact]
	public void HintShowsTheCollectibleTerms()
	{
		using (Game g = new Game())
		{
			g.Click("MainPanel/CollectionButton");
			// Star: bud skin 2, level up to 100, any trunk.
			g.Click("CollectionMenu/Items/5");
			Dictionary<string, string> t = Player.Texts();
			Assert.Equal("How to find it", t["Canvas/Notice/HintPanel/Image/Title/Text"]);
			Assert.Equal(LanguageManager.instance.GetSkinName(SkinType.BUD, 2), t["Canvas/Notice/HintPanel/Image/BudTerm/Text"]);
			Assert.Equal(" ~ 100", t["Canvas/Notice/HintPanel/Image/LevelTerm/Text"]);
			Assert.True(Player.Find<Text>("HintPanel/Image/TrunkTerm/Text") == null);
			// Lantern: trunk skin 24, no level bound, any bud.
			g.Click("CollectionMenu/Items/3");
			t = Player.Texts();
			Assert.Equal(LanguageManager.instance.GetSkinName(SkinType.TRUNK, 24), t["Canvas/Notice/HintPanel/Image/TrunkTerm/Text"]);
			Assert.Equal(" ~ ", t["Canvas/Notice/HintPanel/Image/LevelTerm/Text"]);
			Assert.True(Player.Find<Text>("HintPanel/Image/BudTerm/Text") == null);
		}
	}

	[Fact]
	public void QuitSavesAndReopenRestores()
	{
		using (Game g = new Game())
		{
			PlayRun(g);
			Assert.Equal(GameState.END, g.gm.gState);
			int best = g.gm.SnapData().bestScore;
			Assert.True(best > 0);
			g.Click("RetryButton");
			g.gm.gem = 123;
			g.gm.trunkCollect[5] = true;
			g.gm.selectTrunkSkin = 5;
			// Only the quit saves these.
			g.Reopen();
			GameManager.SaveData d = g.gm.SnapData();
			Assert.Equal(123, d.gem);
			Assert.Equal(best, d.bestScore);
			Assert.True(d.trunkCollect[5]);
			Assert.Equal(5, d.selectTrunkSkin);
			Assert.Equal("123", Player.Texts()["Canvas/TopBar/GemText"]);
		}
	}

	[Fact]
	public void CloudSaveThenLoadRestoresGems()
	{
		using (Game g = new Game())
		{
			g.gm.gem = 40;
			g.Click("CloudSaveButton");
			Assert.Single(Directory.GetFiles(Path.Combine(g.dir, "savedgames")));
			Assert.False(UnityEngine.Object.FindObjectOfType<CloudManager>().coverGO.activeSelf);
			g.gm.gem = 5;
			g.Click("CloudLoadButton");
			Assert.Equal(40, g.gm.gem);
			Assert.False(UnityEngine.Object.FindObjectOfType<CloudManager>().coverGO.activeSelf);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void PauseSchedulesThePushOnlyWhileTheGiftWaits()
	{
		using (Game g = new Game())
		{
			// A fresh game has its gift ready: nothing to tell.
			Host.ApplicationPause(true);
			Assert.Empty(NotificationManager.scheduled);
			g.Click("FreeGiftButton");
			Host.ApplicationPause(true);
			NotificationParams p = (NotificationParams)Assert.Single(NotificationManager.scheduled);
			Assert.Equal("Your gift is ready", p.Title);
		}
	}

	[Fact]
	public void PushDelayIsTheTimeLeftToTheGift()
	{
		using (Game g = new Game())
		{
			g.gm.freeGiftTimeStamp = DateTime.Now.AddHours(-5);
			Host.ApplicationPause(true);
			NotificationParams p = (NotificationParams)Assert.Single(NotificationManager.scheduled);
			Assert.InRange(p.Delay.TotalSeconds, 19 * 3600 - 1, 19 * 3600 + 1);
		}
	}

	[Fact]
	public void SoundToggleSilencesAndRestores()
	{
		using (Game g = new Game())
		{
			List<AudioClip> played = AudioManager.instance.genericAudioSource.played;
			Assert.Null(Player.SetToggle("SoundToggle", false));
			Assert.False(PlayerPrefs.HasKey("isSoundOn"));
			// A hint plays the UI sound.
			g.Click("CollectionMenu/Items/0");
			Assert.Empty(played);
			Assert.Null(Player.SetToggle("SoundToggle", true));
			Assert.True(PlayerPrefs.HasKey("isSoundOn"));
			g.Click("CollectionMenu/Items/0");
			Assert.Equal(AudioManager.instance.uiSelect, Assert.Single(played));
		}
	}

	[Fact]
	public void LowPerformanceSetsMaterialsAndLimits()
	{
		using (Game g = new Game())
		{
			PerformanceHelper perf = PerformanceHelper.instance;
			BranchGrow bg = g.gm.branchGrow;
			Assert.Null(Player.SetToggle("PerformanceToggle", true));
			Assert.True(PlayerPrefs.HasKey("LowPerformanceSet"));
			Assert.Equal("Low", Player.Texts()["Canvas/MainPanel/PerformanceText"]);
			Assert.Equal(2, bg.subDepthLimit.maximum);
			Assert.Equal(3, bg.subBranchCount.maximum);
			GameObject branch = bg.branchPools[0].pooledObjects[0];
			Assert.Same(perf.mat_branch_low, branch.GetComponent<MeshRenderer>().sharedMaterial);
			Trunk trunk = UnityEngine.Object.FindObjectOfType<Trunk>();
			Assert.Same(perf.mat_trunk_low, trunk.GetComponentInChildren<MeshRenderer>().sharedMaterial);
			Assert.Null(Player.SetToggle("PerformanceToggle", false));
			Assert.False(PlayerPrefs.HasKey("LowPerformanceSet"));
			Assert.Equal(4, bg.subDepthLimit.maximum);
			Assert.Same(perf.mat_branch_high, branch.GetComponent<MeshRenderer>().sharedMaterial);
		}
	}

	[Fact]
	public void GradientSetterLaysOutThePalette()
	{
		using (Game g = new Game())
		{
			Color[] pal = ColorManager.g_gradients;
			GradientElement[] els = UnityEngine.Object.FindObjectsOfType<GradientElement>();
			Assert.Equal(pal.Length / 2, els.Length);
			foreach (GradientElement e in els)
			{
				int i = int.Parse(e.transform.Find("Text").GetComponent<TextMesh>().text);
				Assert.Equal(new Vector3(i % 40, -100 + i / 40 * 2, 0), e.transform.position);
				Color[] c = e.GetComponent<MeshFilter>().sharedMesh.colors;
				Assert.Equal(new Color[] { pal[i], pal[i + 1], pal[i], pal[i + 1] }, c);
			}
		}
	}

	[Fact]
	public void FpsLabelShowsFrameTime()
	{
		using (Game g = new Game())
		{
			Player.Wait(2);
			Assert.Contains("16.7 ms (60 fps)", GUI.labels);
		}
	}

	// Logs of a game opened with WWW_ROOT set to root (or unset).
	static string OpenWithWww(string root)
	{
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Environment.SetEnvironmentVariable("WWW_ROOT", root);
		Console.SetOut(log);
		try
		{
			using (Game g = new Game())
				Player.Step();
		}
		finally
		{
			Console.SetOut(old);
			Environment.SetEnvironmentVariable("WWW_ROOT", null);
		}
		return log.ToString();
	}

	[Fact]
	public void WwwCheckLogsTheFileOrNoInternet()
	{
		string root = Path.Combine(Path.GetTempPath(), "www-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "downloads.example"));
		File.WriteAllText(Path.Combine(root, "downloads.example", "test.txt"), "hello tree");
		try
		{
			Assert.Contains("Warning: hello tree", OpenWithWww(root));
			Assert.Contains("Log: Internet No", OpenWithWww(null));
		}
		finally
		{
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void LoadPadsShortSkinListsAndRebuildsMissingOnes()
	{
		using (Game g = new Game())
		{
			// The scene is gone first, so the reopen's quit does not save over the file.
			Host.Reset();
			File.WriteAllText(Path.Combine(g.dir, "playerInfo.dat"), "{\"gem\":42,\"selectTrunkSkin\":3,\"selectBudSkin\":5,\"selectBobbleSkin\":1,"
				+ "\"trunkCollect\":[true,true,false,true,false],\"freeGiftTime\":\"0\"}");
			g.Reopen();
			GameManager gm = g.gm;
			Assert.Equal(GameScene.TrunkSkins, gm.trunkCollect.Count);
			Assert.Equal(new bool[] { true, true, false, true }, gm.trunkCollect.GetRange(0, 4));
			Assert.DoesNotContain(true, gm.trunkCollect.GetRange(4, GameScene.TrunkSkins - 4));
			Assert.Equal(3, gm.selectTrunkSkin);
			Assert.Equal(GameScene.BudSkins, gm.budCollect.Count);
			Assert.Equal(2, gm.budCollect.FindAll(b => b).Count);
			Assert.True(gm.budCollect[0] && gm.budCollect[1]);
			Assert.Equal(1, gm.selectBudSkin);
			Assert.Equal(42, gm.gem);
		}
	}

	[Fact]
	public void SaveThenLoadKeepsEveryValue()
	{
		using (Game g = new Game())
		{
			GameManager gm = g.gm;
			DateTime stamp = DateTime.Now.AddHours(-3);
			gm.gem = 77;
			gm.freeGiftTimeStamp = stamp;
			gm.trunkCollect[7] = true;
			gm.selectTrunkSkin = 7;
			gm.collCollect[2] = true;
			string before = JsonUtility.ToJson(gm.SnapData());
			gm.Save();
			gm.gem = 1;
			gm.freeGiftTimeStamp = DateTime.MinValue;
			gm.trunkCollect = null;
			gm.collCollect = null;
			gm.Load();
			Assert.Equal(before, JsonUtility.ToJson(gm.SnapData()));
			Assert.Equal(stamp, gm.freeGiftTimeStamp);
		}
	}

	[Fact]
	public void CloudGameDataRoundTrip()
	{
		using (Game g = new Game())
		{
			g.gm.gem = 33;
			g.gm.freeGiftTimeStamp = DateTime.Now.AddMinutes(-7);
			GameManager.SaveData sd = g.gm.SnapData();
			CloudManager.GameData gd = new CloudManager.GameData(CloudManager.objectToString(sd));
			CloudManager.GameData back = CloudManager.GameData.FromBytes(gd.ToBytes());
			Assert.Equal(gd.Data, back.Data);
			Assert.Equal(JsonUtility.ToJson(sd), JsonUtility.ToJson(CloudManager.stringToObject(back.Data)));
			// Foreign bytes: an error, and the data is not taken.
			Assert.NotEqual(gd.Data, CloudManager.GameData.FromString("junk:x:1").Data);
			Assert.Equal(1, Debug.errorCount);
		}
	}
}
