/*
 * Runs one AdManager as a singleton that sets up the Supersonic ad agent and passes interstitial
 * requests to an InterstitialScript on the same GameObject. Start initializes the rewarded video,
 * interstitial and offerwall formats with the device id, and schedules an interstitial load one
 * second later. Awake must find the InterstitialScript before CheckInterstitial or
 * ShowInterstitial is called.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

	public static AdManager instance = null;

	InterstitialScript m_interstitialScript;

	void Awake()
	{
		//Check if instance already exists
		if (instance == null)
			
			//if not, set instance to this
			instance = this;
		
		//If instance already exists and it's not this:
		else if (instance != this)
			
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of an AdManager.
			Destroy(this);

		// CheckInterstitial and ShowInterstitial forward to this component, so it must sit on the
		// same GameObject.
		m_interstitialScript = GetComponent<InterstitialScript>();
	}

	// Use this for initialization
	void Start ()
	{
        // Invoke runs OnDelayRequest by name one second from now, so the load comes after the init
        // calls below have already run in this frame.
        Invoke("OnDelayRequest", 1);
        Supersonic.Agent.start();
        // The device identifier is the user id given to each of the three ad formats set up below.
        string uid = SystemInfo.deviceUniqueIdentifier;
        string appKey = "YOUR_APPLICATION_KEY";
        appKey = "YOUR_SUPERSONIC_APP_KEY";
        Supersonic.Agent.initRewardedVideo(appKey, uid);
        Supersonic.Agent.initInterstitial(appKey, uid);
        Supersonic.Agent.initOfferwall(appKey, uid);
    }
    void OnDelayRequest()
    {
        Supersonic.Agent.loadInterstitial();
    }
	void ShowStartUpAD()
	{
		ShowInterstitial("StartUp");
	}

	public void OnPurchased()
	{
		DestroyManual();
	}

    private void RequestBanner()
    {
        
    }

	void BannerView_OnAdLoaded (object sender, EventArgs e)
	{
	}
	void BannerView_OnAdOpening (object sender, EventArgs e)
	{
        
	}
	void BannerView_OnAdClosed (object sender, EventArgs e)
	{



	}
	void BannerView_OnAdLeavingApplication (object sender, EventArgs e)
	{
		DestroyManual();
	}

	public void ShowBanner()
	{
		if(!GameManager.instance.noAdPurchased){

		}
	}

	void RequestInterstitial ()
	{
        
	}

	void Interstitial_OnAdLoaded (object sender, EventArgs e)
	{

	}
	void Interstitial_OnAdOpening (object sender, EventArgs e)
	{

	}
	void Interstitial_OnAdClosed (object sender, EventArgs e)
	{

        
	}
	void Interstitial_OnAdLeavingApplication (object sender, EventArgs e)
	{
		DestroyManual();
	}

	public void CheckInterstitial(){
		m_interstitialScript.CheckInterstitial();
	}
	/// <summary>
	/// A null name calls the overload with no arguments; any other value, such as "StartUp" from
	/// ShowStartUpAD, goes to the named overload.
	/// </summary>
	public void ShowInterstitial(string name = null){
		if (name == null) {
			m_interstitialScript.ShowInterstitial();
		} else {
			m_interstitialScript.ShowInterstitial(name);
		}

	}

	public void DestroyManual ()
	{
	}
}
