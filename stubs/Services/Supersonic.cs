// Supersonic (the ad network: interstitials, rewarded videos, offerwall), plain stand-in.
using System;
using UnityEngine;

public class Supersonic
{
	static Supersonic agent;

	// the one agent
	public static Supersonic Agent
	{
		get
		{
			if (agent == null)
				agent = new Supersonic();
			return agent;
		}
	}

	// what was called, for tests
	public bool started;
	public bool rewardedVideoInitialised;
	public bool interstitialInitialised;
	public bool offerwallInitialised;
	public string appKey;
	public string userId;

	bool interstitialReady;

	public void start()
	{
		started = true;
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		rewardedVideoInitialised = true;
		Remember(appKey, userId);
	}

	public void initInterstitial(string appKey, string userId)
	{
		interstitialInitialised = true;
		Remember(appKey, userId);
	}

	public void initOfferwall(string appKey, string userId)
	{
		offerwallInitialised = true;
		Remember(appKey, userId);
	}

	void Remember(string key, string user)
	{
		appKey = key;
		userId = user;
	}

	public void loadInterstitial()
	{
		interstitialReady = true;
	}

	public bool isInterstitialReady()
	{
		return interstitialReady;
	}

	public void showInterstitial()
	{
		showInterstitial(null);
	}

	public void showInterstitial(string placementName)
	{
		if (!interstitialReady) return;
		interstitialReady = false;
		Debug.Log(placementName == null ? "Interstitial shown" : "Interstitial shown: " + placementName);
	}

	public bool isRewardedVideoAvailable()
	{
		return rewardedVideoInitialised;
	}

	public void showRewardedVideo()
	{
		showRewardedVideo("DefaultRewardedVideo");
	}

	public void showRewardedVideo(string placementName)
	{
		if (!isRewardedVideoAvailable()) return;
		if (placementName == null) placementName = "DefaultRewardedVideo";
		Debug.Log("Rewarded video shown: " + placementName);
		SupersonicEvents.RaiseRewarded(placementName);
	}
}

public static class SupersonicEvents
{
	public static event Action<string> onRewardedVideoAdRewardedEvent;

	internal static void RaiseRewarded(string placementName)
	{
		Action<string> handler = onRewardedVideoAdRewardedEvent;
		if (handler != null) handler(placementName);
	}
}
