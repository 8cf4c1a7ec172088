/*
 * Checks the shop side: skin menus, gem and store purchases, the gacha, hidden skins,
 * collectibles, the package offer, the free gift timer and the free skin trial. Tests set up by
 * writing GameManager's collect lists, selections and gem balance directly, then click UI paths or
 * call the managers' methods and check collections, balances and panels. A store purchase succeeds
 * only for a product id passed to UnityPurchasing.MarkPaid first; an unmarked one unlocks nothing.
 * The helpers play one abandoned try, read a skin's lock state, count owned entries, read product
 * ids by reflection, and replay collectible rolls over fixed seeds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Skins for gems and from the store, random skins and the gacha, hidden skins, collectibles,
/// packages, the free gift and the free skin trial.
/// </summary>
public class ShopTests
{
	// One try, quit from pause: home starts the next try on the main menu.
	static void Try(Game g)
	{
		// Home from pause ends the try, which is what the per-try checks (random skin reroll,
		// package offer, free trial offer) count.
		g.Click("StartButton");
		g.Click("PauseButton");
		g.Click("HomeButton");
	}

	static bool Locked(int trunkIdx)
	{
		// A trunk skin reads as locked while its toggle's "Button" child is active.
		return GameManager.instance.skinm.trunkSkinToggle[trunkIdx].transform.Find("Button").gameObject.activeSelf;
	}

	static int Owned(List<bool> list)
	{
		return list.FindAll(b => b).Count;
	}

	// A store product id, read from Purchaser's own constant.
	static string StoreId(string field)
	{
		// Reads Purchaser's private static constant by reflection, so the test pays for the same
		// id the purchase code asks for.
		return (string)typeof(Purchaser).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	[Fact]
	public void SkinChoiceTrunkOnConfirmBudAtOnce()
	{
		using (Game g = new Game())
		{
			g.gm.trunkCollect[7] = true;
			g.gm.budCollect[4] = true;
			g.Click("TrunkSkinButton");
			Assert.Null(Player.SetToggle("TrunkMenu/Skins/1", false));
			Assert.Null(Player.SetToggle("TrunkMenu/Skins/7", true));
			// A trunk choice waits for Confirm: the selection stays 1 until ConfirmButton is
			// clicked.
			Assert.Equal(1, g.gm.selectTrunkSkin);
			g.Click("TrunkMenu/ConfirmButton");
			Assert.Equal(7, g.gm.selectTrunkSkin);

			g.Click("BudSkinButton");
			Assert.Null(Player.SetToggle("BudMenu/Skins/1", false));
			Assert.Null(Player.SetToggle("BudMenu/Skins/4", true));
			// A bud choice applies on the toggle itself and swaps the active bud model at once.
			Assert.Equal(4, g.gm.selectBudSkin);
			Assert.True(Bud.instance.budModels[4].activeSelf);
			Assert.False(Bud.instance.budModels[1].activeSelf);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void GemPurchaseUnlocksAndCharges()
	{
		using (Game g = new Game())
		{
			g.gm.gem = 250;
			g.Click("TrunkSkinButton");
			g.Click("TrunkMenu/Skins/3/Button/Gem");
			Assert.True(g.gm.trunkCollect[3]);
			// The price is taken from the balance, and the bought skin is selected and shown on
			// the skin-get panel at once.
			Assert.Equal(250 - g.gm.skinm.skinPrice, g.gm.gem);
			Assert.Equal(3, g.gm.selectTrunkSkin);
			Assert.False(Locked(3));
			Assert.True(UIManager.instance.skinGetPanel.activeSelf);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void GemLackShowsNoticeAndUnlocksNothing()
	{
		using (Game g = new Game())
		{
			g.gm.gem = 50;
			g.Click("TrunkSkinButton");
			g.Click("TrunkMenu/Skins/4/Button/Gem");
			Assert.True(Notice.instance.GemPanel.activeSelf);
			Assert.False(g.gm.trunkCollect[4]);
			Assert.True(Locked(4));
			Assert.Equal(50, g.gm.gem);
			// With too few gems the gem notice shows and the balance, lock and selection stay as
			// they were.
			Assert.Equal(1, g.gm.selectTrunkSkin);
		}
	}

	[Fact]
	public void RandomTrunkSkinRollsAnOwnedSkinEachTry()
	{
		using (Game g = new Game())
		{
			g.gm.trunkCollect[3] = true;
			g.gm.trunkCollect[7] = true;
			g.Click("TrunkSkinButton");
			Assert.Null(Player.SetToggle("TrunkMenu/Skins/1", false));
			Assert.Null(Player.SetToggle("TrunkMenu/Skins/0", true));
			g.Click("TrunkMenu/ConfirmButton");
			g.Click("TrunkMenu/CloseButton");
			// Toggle 0 is the random choice; each try rerolls among the owned skins 1, 3 and 7,
			// and six tries must land on more than one of them.
			Assert.True(g.gm.CheckSelectedRandomSkin(SkinType.TRUNK));
			HashSet<int> rolled = new HashSet<int>();
			for (int i = 0; i < 6; i++)
			{
				Try(g);
				rolled.Add(g.gm.selectTrunkSkin);
			}
			Assert.Subset(new HashSet<int> { 1, 3, 7 }, rolled);
			Assert.True(rolled.Count > 1);
		}
	}

	[Fact]
	public void GachaBuysARandomLockedSkinWithGems()
	{
		using (Game g = new Game())
		{
			int owned = Owned(g.gm.trunkCollect) + Owned(g.gm.budCollect);
			// Exactly the price, so one gacha roll leaves the balance at 0.
			g.gm.gem = g.gm.skinm.skinPrice;
			g.Click("GachaButton");
			Assert.Equal(owned + 1, Owned(g.gm.trunkCollect) + Owned(g.gm.budCollect));
			// The gacha never gives hidden trunk skins 24 or 25.
			Assert.False(g.gm.trunkCollect[24] || g.gm.trunkCollect[25]);
			Assert.Equal(0, g.gm.gem);
			Assert.True(UIManager.instance.skinGetPanel.activeSelf);
			// no gems left: the gem-lack notice, nothing more
			g.Click("GachaButton");
			Assert.True(Notice.instance.GemPanel.activeSelf);
			Assert.Equal(owned + 1, Owned(g.gm.trunkCollect) + Owned(g.gm.budCollect));
		}
	}

	[Fact]
	public void HiddenSkinsCandleOnThirdRibbonOnSeventhClick()
	{
		using (Game g = new Game())
		{
			// Each round clicks both buttons once: skin 24 unlocks on the third candle click and
			// 25 on the seventh ribbon click, each selected when unlocked, at no gem cost.
			for (int i = 1; i <= 7; i++)
			{
				g.Click("CandleButton");
				g.Click("RibbonButton");
				Assert.Equal(i >= 3, g.gm.trunkCollect[24]);
				Assert.Equal(i >= 7, g.gm.trunkCollect[25]);
				if (i == 3)
					Assert.Equal(24, g.gm.selectTrunkSkin);
			}
			Assert.Equal(25, g.gm.selectTrunkSkin);
			Assert.False(Locked(24) || Locked(25));
			Assert.Equal(0, g.gm.gem);
		}
	}

	[Fact]
	public void LevelMilestoneRollsAndShowsACollectible()
	{
		using (Game g = new Game())
		{
			// played records each roll sound; a hit at level 1 plays none.
			AudioSource rolls = AudioManager.instance.cllcAudioSource;
			g.Click("StartButton");
			g.TapAtHit();
			Assert.Empty(rolls.played);
			for (int i = 0; i < 10 && !g.gm.collCollect.Contains(true); i++)
			{
				g.gm.level = 24;	// as if grown to the level before the milestone 25
				g.TapAtHit();
				// Each hit from level 24 rolls once, so roll sounds count up one per loop until
				// something is collected, for at most 10 tries.
				Assert.Equal(i + 1, rolls.played.Count);
			}
			int idx = g.gm.collCollect.IndexOf(true);
			Assert.True(idx >= 0);
			Assert.True(UIManager.instance.collectiblePanel.activeSelf);
			Assert.Equal(g.gm.cllcm.collectibles[idx].cllcName, UIManager.instance.collectibleNameText.text);
			// A trunk collectible sits on the trunk root, a level below the one it was rolled at.
			Collectible onTrunk = null;
			// Keeps rolling, up to 20 times, until a TRUNK_VERTICAL collectible is in the scene.
			for (int i = 0; i < 20 && onTrunk == null; i++)
			{
				g.gm.level = 24;
				g.TapAtHit();
				onTrunk = Array.Find(UnityEngine.Object.FindObjectsOfType<Collectible>(), c => c.cType == CollectibleType.TRUNK_VERTICAL);
			}
			Assert.Same(g.gm.trunkRoot, onTrunk.transform.parent);
			Assert.Equal(23f, onTrunk.transform.localPosition.y);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void StoreUnpaidPurchaseUnlocksNothing()
	{
		using (Game g = new Game())
		{
			g.Click("TrunkSkinButton");
			g.Click("TrunkMenu/Skins/2/Button");
			// The store flow for skin 2 without a paid product leaves skin 2 locked and no-ads
			// unbought.
			g.Click("NoAdButton");
			Assert.False(g.gm.trunkCollect[2]);
			Assert.True(Locked(2));
			Assert.False(g.gm.noAdPurchased);
		}
	}

	[Fact]
	public void StorePaidPurchaseUnlocksTheSkin()
	{
		using (Game g = new Game())
		{
			// GetProductID maps a skin type and index to the store id that is marked paid here.
			UnityPurchasing.MarkPaid(g.gm.purchase.GetProductID(SkinType.TRUNK, 2));
			g.Click("TrunkSkinButton");
			g.Click("TrunkMenu/Skins/2/Button");
			Assert.True(g.gm.trunkCollect[2]);
			Assert.False(Locked(2));
			// Only the paid skin unlocks; its neighbour 3 stays locked.
			Assert.False(g.gm.trunkCollect[3]);
		}
	}

	[Fact]
	public void PackageOfferOnTrySixAndPaidStarterPack()
	{
		using (Game g = new Game())
		{
			GameObject offer = UIManager.instance.packageAD.gameObject;
			for (int i = 1; i <= 6; i++)
			{
				Try(g);
				// The package offer shows on the sixth try only.
				Assert.Equal(i == 6, offer.activeSelf);
			}
			UnityPurchasing.MarkPaid(StoreId("kProductID_starterPack"));
			g.Click("PackageAD/back/BuyButton");
			// The starter pack gives trunks 2 to 5, bud 3 and no-ads, which hides the no-ads
			// button.
			foreach (int t in new int[] { 2, 3, 4, 5 })
				Assert.True(g.gm.trunkCollect[t]);
			Assert.True(g.gm.budCollect[3]);
			Assert.True(g.gm.noAdPurchased);
			Assert.False(UIManager.instance.noAdButton.activeSelf);
			// The pack is recorded and saved, the offer closes and the thanks notice shows.
			Assert.True(g.gm.packageCollect[0]);
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(g.dir, "playerInfo.dat")));
			Assert.False(offer.activeSelf);
			Assert.True(Notice.instance.PackagePanel.activeSelf);
		}
	}

	[Fact]
	public void FreeGiftGivesGemsOnceAndRestartsTheTimer()
	{
		using (Game g = new Game())
		{
			Assert.True(UIManager.instance.canGetFreeGift);
			g.Click("FreeGiftButton");
			Assert.Equal(g.gm.skinm.rewardQty, g.gm.gem);
			Assert.False(UIManager.instance.canGetFreeGift);
			Assert.StartsWith("23:59:", UIManager.instance.freeGiftTimeText.text);
			Assert.NotNull(Player.Click("FreeGiftButton"));
			// Called directly during the cooldown, GetFreeGift adds nothing.
			UIManager.instance.GetFreeGift();
			Assert.Equal(g.gm.skinm.rewardQty, g.gm.gem);
		}
	}

	[Fact]
	public void FreeTrialOffersALockedSkinForOneRun()
	{
		using (Game g = new Game())
		{
			// every trunk skin owned but 9 and the hidden 24 and 25
			for (int i = 2; i < g.gm.trunkCollect.Count; i++)
				g.gm.trunkCollect[i] = i != 9 && i != 24 && i != 25;
			for (int i = 0; i < 4; i++)
				Try(g);
			Assert.True(Notice.instance.FreeSkinPanel.activeSelf);
			Image shown = Notice.instance.FreeSkinPanel.transform.Find("back/Body/Image").GetComponent<Image>();
			// The offered skin is found by matching the panel's sprite against trunkSkinImage.
			int idx = Array.IndexOf(g.gm.skinm.trunkSkinImage, shown.sprite);
			Assert.Equal(9, idx);

			g.Click("FreeSkinPanel/back/TryButton");
			Assert.False(Notice.instance.FreeSkinPanel.activeSelf);
			Assert.Equal(idx, g.gm.selectTrunkSkin);
			g.Click("StartButton");
			Assert.Equal(idx, g.gm.selectTrunkSkin);
			// a new session could offer again, but today's trial is used
			UIManager.instance.canTryFreeSkin = true;
			g.TapAtMiss();
			Player.Wait(2f);
			g.Click("RetryButton");
			Assert.Equal(1, g.gm.selectTrunkSkin);
			Assert.False(g.gm.trunkCollect[idx]);
			Assert.False(Notice.instance.FreeSkinPanel.activeSelf);
		}
	}

	// ---- rules

	[Fact]
	public void GemBalanceEdgeExactPriceBuys()
	{
		using (Game g = new Game())
		{
			SkinManager skinm = g.gm.skinm;
			g.gm.gem = skinm.skinPrice;
			// At exactly the price the purchase goes through and leaves 0; one gem short shows the
			// notice and keeps the balance.
			skinm.CheckBuyTrunkSkin(6);
			Assert.True(g.gm.trunkCollect[6]);
			Assert.Equal(0, g.gm.gem);
			g.gm.gem = skinm.skinPrice - 1;
			skinm.CheckBuyBudSkin(5);
			Assert.False(g.gm.budCollect[5]);
			Assert.True(Notice.instance.GemPanel.activeSelf);
			Assert.Equal(skinm.skinPrice - 1, g.gm.gem);
		}
	}

	[Fact]
	public void StoreReceiptsAndPackageValidation()
	{
		using (Game g = new Game())
		{
			PackageAD pkg = UIManager.instance.packageAD;
			foreach (int t in new int[] { 2, 3, 4, 5 })
				g.gm.trunkCollect[t] = true;
			g.gm.budCollect[3] = true;
			g.Click("NoAdButton");
			// The unpaid no-ads click leaves CheckNoAdBuyable false, and package 0 still validates
			// because no-ads is missing even with its skins owned.
			Assert.False(g.gm.purchase.CheckNoAdBuyable());
			Assert.True(pkg.ValidatePackage(0));	// no-ads still missing

			UnityPurchasing.MarkPaid(StoreId("kProductID_no_ad"));
			g.Click("NoAdButton");
			Assert.True(g.gm.purchase.CheckNoAdBuyable());
			Assert.True(g.gm.noAdPurchased);
			Assert.False(pkg.ValidatePackage(0));
			// Package 1 validates until trunks 13, 16, 17, 26 and buds 6, 17 are owned; package 2
			// is then false too.
			Assert.True(pkg.ValidatePackage(1));
			foreach (int t in new int[] { 13, 16, 17, 26 })
				g.gm.trunkCollect[t] = true;
			g.gm.budCollect[6] = g.gm.budCollect[17] = true;
			Assert.False(pkg.ValidatePackage(1));
			Assert.False(pkg.ValidatePackage(2));
		}
	}

	// Rolls CheckCollecting once a seed; the first Random.value of a roll is its rarity lotto.
	static void Collect(Game g, int level, int trunk, int bud, params int[] allowed)
	{
		CollectibleManager cllcm = g.gm.cllcm;
		g.gm.level = level;
		g.gm.selectTrunkSkin = trunk;
		g.gm.selectBudSkin = bud;
		HashSet<int> seen = new HashSet<int>();
		for (int seed = 0; seed < 300; seed++)
		{
			// The first Random.value of a seed is read as the lotto, then the seed is reset so
			// CheckCollecting draws that same value first.
			UnityEngine.Random.InitState(seed);
			float lotto = UnityEngine.Random.value;
			UnityEngine.Random.InitState(seed);
			for (int i = 0; i < g.gm.collCollect.Count; i++)
				g.gm.collCollect[i] = false;
			cllcm.CheckCollecting(level);
			int idx = g.gm.collCollect.IndexOf(true);
			// Above 0.95 expects LEGEND, above 0.8 RARE, above 0.5 NORMAL, else nothing; for
			// example 0.9 expects RARE and 0.4 expects no collectible.
			CollectibleRarity want = lotto > 0.95f ? CollectibleRarity.LEGEND : lotto > 0.8f ? CollectibleRarity.RARE
				: lotto > 0.5f ? CollectibleRarity.NORMAL : CollectibleRarity.NONE;
			Assert.Equal(want, idx < 0 ? CollectibleRarity.NONE : cllcm.collectibles[idx].cRarity);
			if (idx >= 0)
				seen.Add(idx);
		}
		// The seen set must equal allowed exactly: every allowed index turns up within 300 seeds
		// and no other.
		Assert.Equal(new HashSet<int>(allowed), seen);
	}

	[Fact]
	public void CollectiblesFollowRarityLevelAndSkinTerms()
	{
		using (Game g = new Game())
		{
			// the scene: 0 Acorn, 1 Feather (from lv 50) NORMAL; 2 Moon, 3 Lantern (trunk 24) RARE;
			// 4 Crown, 5 Star (bud 2, up to lv 100) LEGEND
			Collect(g, 25, 1, 1, 0, 2, 4);
			Collect(g, 60, 24, 2, 0, 1, 2, 3, 4, 5);
			// At level 150 the Star drops out, being limited to level 100.
			Collect(g, 150, 24, 2, 0, 1, 2, 3, 4);
			Assert.Equal(0, Debug.errorCount);
		}
	}

	[Fact]
	public void FreeGiftNotBeforeTheInterval()
	{
		using (Game g = new Game())
		{
			int interval = TimeManager.instance.giftIntervalBySeconds;
			g.Click("FreeGiftButton");
			// The stamp is set so 90 seconds remain, hence a countdown of "00:01:"; a stamp one
			// second past the interval opens the gift.
			g.gm.freeGiftTimeStamp = DateTime.Now.AddSeconds(90 - interval);
			Player.Wait(1.1f);
			Assert.False(UIManager.instance.canGetFreeGift);
			Assert.StartsWith("00:01:", UIManager.instance.freeGiftTimeText.text);
			g.Reopen();
			Assert.False(UIManager.instance.canGetFreeGift);
			g.gm.freeGiftTimeStamp = DateTime.Now.AddSeconds(-interval - 1);
			Player.Wait(1.1f);
			Assert.True(UIManager.instance.canGetFreeGift);
			Assert.True(TimeManager.instance.CheckFreeGiftTime());
		}
	}

	[Fact]
	public void FreeTrialOnceADay()
	{
		using (Game g = new Game())
		{
			TimeManager t = TimeManager.instance;
			Assert.True(t.CheckTodayFreeSkin());
			t.SetTodayFreeSkin();
			Assert.False(t.CheckTodayFreeSkin());
			g.Reopen();
			t = TimeManager.instance;
			Assert.False(t.CheckTodayFreeSkin());
			// the same day of another year, another day of this year
			PlayerPrefs.SetInt("TodayFreeSkin_Year", DateTime.Now.Year - 1);
			Assert.True(t.CheckTodayFreeSkin());
			t.SetTodayFreeSkin();
			PlayerPrefs.SetInt("TodayFreeSkin_Day", DateTime.Now.DayOfYear % 365 + 1);
			Assert.True(t.CheckTodayFreeSkin());
		}
	}
}
