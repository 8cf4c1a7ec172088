/*
 * Plays the whole game through a test harness: each test opens a Game in a using block, clicks UI
 * buttons by path, taps at hit or miss positions, steps or waits simulated time, then checks
 * GameManager's state, panels, counters and saved data. Many tests also assert that no error was
 * logged during the run. Three helpers at the end set up the common moves: Aim places energies
 * around the trunk with time stopped, TutorialTap waits for the tutorial's prompt, and RunTo plays
 * a short run through to the end screen. The tests below the rules divider probe exact margins,
 * counts and thresholds.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// A run from the main menu to the end screen: hits, combos, misses, the chaser, best score,
/// pause, capture, the back key and the first-run tutorial.
/// </summary>
public class RunTests
{
	[Fact]
	public void LaunchShowsTheMainMenu()
	{
		using (Game g = new Game())
		{
			Assert.Equal(GameState.START, g.gm.gState);
			Assert.True(g.gm.mainPanel.activeInHierarchy);
			Assert.False(g.gm.runtimePanel.activeInHierarchy);
			// AdManager started the ad network and its rewarded video, interstitials and offerwall.
			Supersonic ads = Supersonic.Agent;
			// The ad agent must report started and all three ad kinds initialised before the menu
			// counts as ready.
			Assert.True(ads.started && ads.rewardedVideoInitialised && ads.interstitialInitialised && ads.offerwallInitialised);
			// An error count of zero checks that launching logged nothing as an error.
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void HitsGrowTheTree()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Assert.True(g.gm.runtimePanel.activeInHierarchy);
			// TapAtHit(false) taps at a plain, not clean, hit; each one raises level and trunk
			// count by one, so two taps give 2 and the level label reads "2".
			g.TapAtHit(false);
			g.TapAtHit(false);
			Assert.Equal(2, g.gm.level);
			Assert.Equal(2, g.gm.trunkCount);
			Assert.Equal("2", g.gm.lvText.text);
			// Each hit left a branch on the top piece and put a new piece on it.
			int branched = 0;
			// top starts at 0 and keeps the highest local y of any trunk piece; after two hits the
			// newest piece sits at 2.
			float top = 0;
			foreach (Trunk t in Object.FindObjectsOfType<Trunk>())
			{
				if (t.childBranch != null)
					branched++;
				top = Mathf.Max(top, t.transform.localPosition.y);
			}
			Assert.Equal(2, branched);
			Assert.Equal(2f, top);
			// Plain hits pay no gems; only clean hits do.
			Assert.Equal(0, g.gm.gem);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void CleanHitsShowTheComboAndGiveGems()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			// The first clean hit pays one gem but the combo panel stays hidden; it shows only
			// from the second clean hit in a row, reading "X2!".
			g.TapAtHit(true);
			Assert.Equal(1, g.gm.gem);
			Assert.Equal("1", g.gm.gemText.text);
			Assert.False(g.gm.cleanHitComboPanel.activeSelf);
			g.TapAtHit(true);
			Assert.Equal(2, g.gm.gem);
			Assert.True(g.gm.cleanHitComboPanel.activeSelf);
			Assert.Equal("X2!", g.gm.cleanHitComboText.text);
			Assert.True(g.gm.cleanHitComboAnim.IsTriggered("Combo") && g.gm.gemAnim.IsTriggered("Gem"));
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void MissEndsTheRunAfterTheFailDelay()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			g.TapAtHit(false);
			// A miss leaves the level where it was, raises the block panel and drops a falling
			// branch while GameOver is pending.
			g.TapAtMiss();
			Assert.Equal(1, g.gm.level);
			Assert.True(g.gm.blockPanel.activeSelf);
			Assert.NotNull(g.gm.branchGrow.fallingBranch);
			// Taps during the delay do nothing.
			Player.Tap();
			Assert.Equal(1, g.gm.level);
			// The end lands between 1.3 and 1.5 seconds after the miss: still RUNTIME after 1.3,
			// END after 1.5 in total.
			Player.Wait(1.3f);
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Player.Wait(0.2f);
			Assert.Equal(GameState.END, g.gm.gState);
			Assert.True(g.gm.endPanel.activeSelf);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void ChaserCatchesAWaitingPlayer()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			// The chaser warning's "show" child turns on as soon as a run starts.
			Assert.True(Player.Find<WarningChaser>("Warning").transform.Find("show").gameObject.activeSelf);
			// Steps until GameOver is scheduled, capped at 60 * 30 steps so a chaser that never
			// catches up cannot hang the test.
			for (int i = 0; i < 60 * 30 && !g.gm.IsInvoking("GameOver"); i++)
				Player.Step();
			Assert.True(g.gm.chaser.success);
			// Being caught drops no falling branch, unlike a miss.
			Assert.Null(g.gm.branchGrow.fallingBranch);
			Player.Wait(1.6f);
			Assert.Equal(GameState.END, g.gm.gState);
			Assert.True(g.gm.endPanel.activeSelf);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void GameOverSavesANewBestScore()
	{
		using (Game g = new Game())
		{
			RunTo(g, 2);
			Assert.Equal(GameState.END, g.gm.gState);
			Assert.True(g.gm.bestScoreIcon.activeSelf);
			Assert.Equal("New Best!", g.gm.bestScoreText.text);
			Assert.True(g.gm.bestScorePanel.activeSelf);
			// The new best is written to playerInfo.dat in the Game's directory as a "bestScore":2
			// entry, and the last score posted to the leaderboard is 2.
			Assert.Contains("\"bestScore\":2", File.ReadAllText(Path.Combine(g.dir, "playerInfo.dat")));
			Assert.Equal(2, GooglePlayGames.PlayGamesPlatform.Instance.scores["leaderboard_score"][^1]);
			// The default skin's profile (parts 0.1 and 0.8) is normalised: half-way up lies 7/16
			// into the second part, from 0.8 to 1.5.
			Assert.Equal(1.10625f, g.gm.trunkSizer.GetTrunkScaleFactor(1, 1, 2), 4);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void RetryAndHomeGoBackToTheMainMenu()
	{
		using (Game g = new Game())
		{
			RunTo(g, 1);
			// Retry goes back to START with level and trunk count at 0 rather than straight into a
			// new run.
			g.Click("RetryButton");
			Assert.Equal(GameState.START, g.gm.gState);
			Assert.True(g.gm.mainPanel.activeSelf);
			Assert.False(g.gm.endPanel.activeSelf);
			Assert.Equal(0, g.gm.level);
			Assert.Equal(0, g.gm.trunkCount);

			// Home mid-run ends the chase: the next run's chaser climbs from the bottom again.
			g.Click("StartButton");
			// 9.5 seconds lets the chaser climb before the pause, so the checks below show that
			// Home put it back at -chaserDist and hid the warning and every energy.
			Player.Wait(9.5f);
			g.Click("PauseButton");
			g.Click("HomeButton");
			Assert.Equal(GameState.START, g.gm.gState);
			Assert.True(g.gm.mainPanel.activeSelf);
			Assert.False(UIManager.instance.pausePanel.activeSelf);
			// Pause set the time scale to 0; leaving through Home must restore it to 1.
			Assert.Equal(1f, Time.timeScale);
			Player.Wait(1f);
			Assert.Equal(-g.gm.chaserDist, g.gm.chaser.transform.position.y);
			Assert.False(WarningChaser.instance.transform.Find("show").gameObject.activeSelf);
			Assert.DoesNotContain(g.gm.em.energies, e => e.activeSelf);
			g.Click("StartButton");
			// Eight seconds into the new run without a tap it is still running, so the chaser did
			// not keep its old height.
			Player.Wait(8f);
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void EscapeActsByState()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			// Escape during a run does nothing: the state stays RUNTIME and no quit is requested.
			Player.Escape();
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Assert.False(Application.quitRequested);

			g.Click("PauseButton");
			// From pause, Escape starts the same resume countdown as the Resume button, back to
			// RUNTIME after about a second.
			Player.Escape();
			Assert.True(UIManager.instance.resumePanel.activeSelf);
			Player.Wait(1.1f);
			Assert.Equal(GameState.RUNTIME, g.gm.gState);

			g.TapAtMiss();
			Player.Wait(1.6f);
			// Escape steps back one screen at a time: capture to end screen, end screen to main
			// menu, and only on the main menu does it request quit.
			g.Click("CaptureButton");
			Player.Escape();
			Assert.Equal(GameState.END, g.gm.gState);
			Assert.True(g.gm.endPanel.activeSelf);
			Player.Escape();
			Assert.Equal(GameState.START, g.gm.gState);
			Assert.False(Application.quitRequested);
			Player.Escape();
			Assert.True(Application.quitRequested);
		}
	}

	[Fact]
	public void PauseStopsTimeUntilTheResumeAnimationEnds()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			Player.Wait(0.5f);
			g.Click("PauseButton");
			Assert.Equal(GameState.PAUSE, g.gm.gState);
			// With the time scale at 0, the bud's rotation and the chaser's position must stay
			// fixed over five seconds of waiting.
			Assert.Equal(0f, Time.timeScale);
			Assert.True(UIManager.instance.pausePanel.activeSelf);
			Quaternion bud = Bud.instance.transform.rotation;
			Vector3 chaser = g.gm.chaser.transform.position;
			Player.Wait(5f);
			Assert.Equal(bud, Bud.instance.transform.rotation);
			Assert.Equal(chaser, g.gm.chaser.transform.position);

			// Resume swaps the pause panel for the resume panel but keeps PAUSE for about a
			// second; by 1.1 seconds the game runs again at scale 1 and the bud turns.
			g.Click("ResumeButton");
			Assert.False(UIManager.instance.pausePanel.activeSelf);
			Assert.True(UIManager.instance.resumePanel.activeSelf);
			Player.Wait(0.9f);
			Assert.Equal(GameState.PAUSE, g.gm.gState);
			Player.Wait(0.2f);
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(UIManager.instance.resumePanel.activeSelf);
			Assert.NotEqual(bud, Bud.instance.transform.rotation);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void CaptureTakesTheScreenshotOnceUntilReserved()
	{
		using (Game g = new Game())
		{
			RunTo(g, 1);
			g.Click("CaptureButton");
			Assert.Equal(GameState.CAPTURE, g.gm.gState);
			Assert.True(g.gm.capturePanel.activeSelf);
			Assert.False(g.gm.endPanel.activeSelf);
			// The capture screen opens with the text toggle on.
			Assert.True(UIManager.instance.rtTextToggle.isOn);

			string file = Path.Combine(g.dir, UIManager.instance.captureFileName);
			g.gm.isReserveShareCapture = false;
			// With no file yet, Take writes one even though no capture was reserved.
			g.Click("TakeButton");
			Assert.True(File.Exists(file));
			// An existing capture is kept...
			File.WriteAllText(file, "old");
			g.Click("TakeButton");
			Assert.Equal("old", File.ReadAllText(file));
			// ...unless a new one was reserved.
			g.gm.isReserveShareCapture = true;
			g.Click("TakeButton");
			Assert.NotEqual("old", File.ReadAllText(file));
			// Taking a reserved capture clears the reservation, so the next Take keeps the file
			// again.
			Assert.False(g.gm.isReserveShareCapture);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void FirstRunTutorialEndsAfterFiveTaps()
	{
		// tutorialDone: false starts the Game as on a first launch, with the tutorial on.
		using (Game g = new Game(tutorialDone: false))
		{
			Assert.True(g.gm.isTutorial);
			g.Click("StartButton");
			Assert.True(TutorialManager.instance != null);
			// Each TutorialTap waits for the TouchNow prompt before tapping; after five the level
			// is at least 5.
			for (int n = 0; n < 5; n++)
				TutorialTap();
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Assert.True(g.gm.level >= 5);
			// A little over three seconds after the fifth tap the tutorial removes itself, clears
			// isTutorial, stores 1 in its PlayerPrefs flag and hides its panel.
			Player.Wait(3.1f);
			Assert.True(TutorialManager.instance == null);
			Assert.False(g.gm.isTutorial);
			Assert.Equal(1, PlayerPrefs.GetInt("tuto2017feb"));
			Assert.False(UIManager.instance.transform.Find("TutoPanel").gameObject.activeSelf);

			// After Reopen the stored flag keeps the tutorial off, so starting adds no
			// TutorialManager.
			g.Reopen();
			Assert.False(g.gm.isTutorial);
			g.Click("StartButton");
			Assert.Null(g.gm.GetComponent<TutorialManager>());
			Assert.Equal(0, Debug.errorCount);
		}
	}

	// ---- rules

	[Fact]
	public void MarginsTellCleanFromPlainHitsAndMisses()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			BranchGrow bg = g.gm.branchGrow;
			// Just inside cleanMatchMargin is a clean hit (one gem); just past it on the negative
			// side is a plain hit (level up, no gem); just inside matchMargin still hits; just
			// past matchMargin misses, leaves the level at 3 and schedules GameOver.
			Aim(g, 0, bg.cleanMatchMargin - 0.5f);
			Player.Tap();
			Assert.Equal(1, g.gm.level);
			Assert.Equal(1, g.gm.gem);
			Aim(g, 0, -bg.cleanMatchMargin - 0.5f);
			Player.Tap();
			Assert.Equal(2, g.gm.level);
			Assert.Equal(1, g.gm.gem);
			Aim(g, 0, bg.matchMargin - 0.5f);
			Player.Tap();
			Assert.Equal(3, g.gm.level);
			Assert.False(g.gm.IsInvoking("GameOver"));
			Aim(g, 0, bg.matchMargin + 0.5f);
			Player.Tap();
			Assert.Equal(3, g.gm.level);
			Assert.True(g.gm.IsInvoking("GameOver"));
		}
	}

	[Fact]
	public void SecondEnergyShowsOnlyAfterACleanHitAndIsWorthTwo()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			GameObject[] energies = g.gm.em.energies;
			Assert.True(energies[0].activeSelf);
			Assert.False(energies[1].activeSelf);
			// A clean hit shows the second energy, placed one unit above the first at 3 and 2;
			// hitting that second energy then takes the level from 1 to 3 in one tap.
			Aim(g, 0, 0);
			Player.Tap();
			Assert.True(energies[1].activeSelf);
			Assert.Equal(2f, energies[0].transform.position.y);
			Assert.Equal(3f, energies[1].transform.position.y);
			Aim(g, 1, 0);
			Player.Tap();
			Assert.Equal(3, g.gm.level);
			Assert.Equal(3, g.gm.trunkCount);
			Assert.Equal("3", g.gm.lvText.text);
			// A plain hit hides the second energy again.
			Aim(g, 0, g.gm.branchGrow.cleanMatchMargin + 1);
			Player.Tap();
			Assert.Equal(4, g.gm.level);
			Assert.False(energies[1].activeSelf);
		}
	}

	[Fact]
	public void ComboGemsRoundUpByThreesAndAPlainHitResetsTheCombo()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			// Each clean hit pays the combo count divided by three, rounded up: combos 1, 2 and 3
			// pay 1 each and combo 4 pays 2.
			for (int i = 0; i < 4; i++)
				g.TapAtHit(true);
			// 1 + 1 + 1 + 2
			Assert.Equal(5, g.gm.gem);
			Assert.Equal("X4!", g.gm.cleanHitComboText.text);
			// The combo of three earned its achievement.
			Assert.Equal(100.0, GooglePlayGames.PlayGamesPlatform.Instance.achievements["achievement_combo_0"]);
			// A plain hit pays nothing and hides the combo panel; the next clean hit starts over
			// at one gem.
			g.TapAtHit(false);
			Assert.Equal(5, g.gm.gem);
			Assert.False(g.gm.cleanHitComboPanel.activeSelf);
			g.TapAtHit(true);
			Assert.Equal(6, g.gm.gem);
		}
	}

	[Fact]
	public void ATiedScoreIsNotANewBest()
	{
		using (Game g = new Game())
		{
			RunTo(g, 2);
			g.Click("RetryButton");
			// The second run ties the best at 2, so it shows "Best 2" with no icon and no
			// confetti: the best has to be strictly beaten.
			RunTo(g, 2);
			Assert.False(g.gm.bestScoreIcon.activeSelf);
			Assert.Equal("Best 2", g.gm.bestScoreText.text);
			Assert.False(UIManager.instance.confetti.activeSelf);
		}
	}

	[Fact]
	public void ChaserFailsTheRunOnlyAboveTheLevel()
	{
		using (Game g = new Game())
		{
			g.Click("StartButton");
			g.TapAtHit(false);
			g.TapAtHit(false);
			Transform chaser = g.gm.chaser.transform;
			// After two hits the top is at 2; steps until the chaser reaches it, capped at 60 * 30
			// steps.
			for (int i = 0; i < 60 * 30 && chaser.position.y < 2f; i++)
				Player.Step();
			// Climbed level with the top: still running.
			Player.Wait(1f);
			Assert.Equal(2f, chaser.position.y);
			Assert.Equal(GameState.RUNTIME, g.gm.gState);
			Assert.False(g.gm.IsInvoking("GameOver"));
			// It fails only once it has climbed to 3, above the top; this loop is capped at 60 * 5
			// steps.
			for (int i = 0; i < 60 * 5 && !g.gm.IsInvoking("GameOver"); i++)
				Player.Step();
			Assert.Equal(3f, chaser.position.y);
			Assert.True(g.gm.IsInvoking("GameOver"));
		}
	}

	[Fact]
	public void TutorialCloseButtonEndsItAtOnce()
	{
		using (Game g = new Game(tutorialDone: false))
		{
			g.Click("StartButton");
			TutorialTap();
			Assert.Equal("1/5", UIManager.instance.transform.Find("TutoPanel/Seq1/count").GetComponent<UnityEngine.UI.Text>().text);
			// Skipped while time is held at the next hit: time runs again.
			for (int i = 0; i < 600 && Time.timeScale != 0; i++)
				Player.Step();
			g.Click("TutoPanel/CloseButton");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(TutorialManager.instance == null);
			Assert.False(g.gm.isTutorial);
			Assert.Equal(1, PlayerPrefs.GetInt("tuto2017feb"));
			// Taps are no longer held for the tutorial.
			g.TapAtHit(false);
			Assert.Equal(2, g.gm.level);
		}
	}

	// Places energy idx at offset degrees from the marker around the trunk, the other energies
	// opposite, and stops time so the bud holds still for the tap (as the tutorial does).
	static void Aim(Game g, int idx, float offset)
	{
		// A time scale of 0 keeps the bud from turning between placing the energies and the tap.
		Time.timeScale = 0;
		Vector3 m = g.gm.marker.transform.position;
		float radius = new Vector2(m.x, m.z).magnitude;
		// Radius and angle are taken in the x–z plane, with the angle measured from +z toward +x;
		// each energy keeps its height. A marker at (1, y, 0) gives radius 1 and angle 90, so
		// offset 10 puts energy idx at (sin 100°, y, cos 100°).
		float angle = Mathf.Atan2(m.x, m.z) * Mathf.Rad2Deg;
		GameObject[] energies = g.gm.em.energies;
		for (int i = 0; i < energies.Length; i++)
		{
			// Every other energy goes 180 degrees away, so only energy idx can match the marker.
			float a = (angle + (i == idx ? offset : 180f)) * Mathf.Deg2Rad;
			Vector3 p = energies[i].transform.position;
			energies[i].transform.position = new Vector3(Mathf.Sin(a) * radius, p.y, Mathf.Cos(a) * radius);
		}
	}

	// Waits for the tutorial's "tap now" and taps.
	static void TutorialTap()
	{
		GameObject touchNow = UIManager.instance.transform.Find("TutoPanel/TouchNow").gameObject;
		// Gives up after 600 steps and taps anyway.
		for (int i = 0; i < 600 && !touchNow.activeSelf; i++)
			Player.Step();
		Player.Tap();
	}

	// Plain hits up to level, then a miss and the end screen.
	static void RunTo(Game g, int level)
	{
		g.Click("StartButton");
		for (int i = 0; i < level; i++)
			g.TapAtHit(false);
		g.TapAtMiss();
		// 1.6 seconds is past the fail delay, so the end screen is up when RunTo returns.
		Player.Wait(1.6f);
	}
}
