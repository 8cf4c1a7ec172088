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

	// what was called: start and the init calls
	public bool started, rewardedVideoInitialised, interstitialInitialised, offerwallInitialised;
	bool interstitialReady;

	public void start()
	{
		started = true;
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		rewardedVideoInitialised = true;
	}

	public void initInterstitial(string appKey, string userId)
	{
		interstitialInitialised = true;
	}

	public void initOfferwall(string appKey, string userId)
	{
		offerwallInitialised = true;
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

	/// <summary>
	/// Raises the reward at once with no ad shown; the real agent rewards only after the player has
	/// watched the video.
	/// </summary>
	public void showRewardedVideo()
	{
		if (!isRewardedVideoAvailable()) return;
		Debug.Log("Rewarded video shown: DefaultRewardedVideo");
		SupersonicEvents.RaiseRewarded("DefaultRewardedVideo");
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
