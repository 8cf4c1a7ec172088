using UnityEngine;

/// <summary>
/// Sits beside AdManager and talks to the ad network's interstitials: keeps one loaded and shows
/// it when asked.
/// </summary>
public class InterstitialScript : MonoBehaviour {

	/// <summary>
	/// Loads an interstitial unless one is ready already.
	/// </summary>
	public void CheckInterstitial() {
		if (!Supersonic.Agent.isInterstitialReady ()) {
			Supersonic.Agent.loadInterstitial ();
		}
	}

	/// <summary>
	/// Shows the ready interstitial; with none ready, loads one for the next time instead.
	/// </summary>
	public void ShowInterstitial() {
		if (Supersonic.Agent.isInterstitialReady ()) {
			Supersonic.Agent.showInterstitial ();
		} else {
			Supersonic.Agent.loadInterstitial ();
		}
	}

	public void ShowInterstitial(string placement) {
		if (Supersonic.Agent.isInterstitialReady ()) {
			Supersonic.Agent.showInterstitial (placement);
		} else {
			Supersonic.Agent.loadInterstitial ();
		}
	}
}
