using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the panels around the game: pause and resume, the end screen, capture, the free gift, the
/// free skin trial, skin and collectible rewards and the menus. The scene's buttons call the public
/// handlers.
/// </summary>
public class UIManager : MonoBehaviour {

	public static UIManager instance;

	// Runtime
	public GameObject pausePanel;
	public GameObject resumePanel;
	public Button pauseButton;
	public Toggle rtTextToggle;
	public Animator mainAnim;

	// End screen
	public GameObject confetti;
	public GameObject comboGO;
	public Text totalComboText;
	public Text currentComboText;
	public string captureFileName = "capture.png";

	// Store
	public GameObject noAdButton;
	public PackageAD packageAD;

	// Free gift
	public bool canGetFreeGift;
	public GameObject freeGiftButton;
	public Text freeGiftTimeText;

	// Free skin trial
	public bool canTryFreeSkin = true;

	// Rewards
	public GameObject getGemPanel;
	public Text getGemText;
	public GameObject collectiblePanel;
	public Text collectibleNameText;
	public Image collectibleImage;
	public Image collectibleRarityImage;
	public GameObject skinGetPanel;
	public Text skinGetNameText;
	public Image skinGetImage;

	// Menus
	public Menu trunkMenu;
	public Menu budMenu;
	public Menu bobbleMenu;
	public Menu collectionMenu;

	public string instagramURL;
	public string facebookURL;

	int freeSkinIdx = -1;				// the trunk skin offered for the trial
	int freeSkinTryCount = -1;			// GameManager.tryCount when the trial started
	bool isWaitingTrialReward;			// the rewarded video shown was for the trial

	void Awake() {
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy (this);
	}

	void OnEnable() {
		SupersonicEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoRewarded;
	}

	void OnDisable() {
		SupersonicEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoRewarded;
	}

	void Start() {
		canGetFreeGift = TimeManager.instance.CheckFreeGiftTime ();
		if (!canGetFreeGift)
			TimeManager.instance.ActivateTimer ();
	}

	#region Called by the game
	/// <summary>
	/// The back key: quits on the main menu, resumes when paused, leaves the end screen for the
	/// main menu.
	/// </summary>
	public void EscapeControl(GameState state) {
		switch (state) {
		case GameState.START:
			Application.Quit ();
			break;
		case GameState.PAUSE:
			Resume ();
			break;
		case GameState.END:
			GameManager.instance.Outro ();
			break;
		}
	}

	public void IntroAni() {
		mainAnim.SetTrigger ("Intro");
	}

	/// <summary>
	/// A new best gets the reward sound; any other end gets an interstitial unless ads were removed.
	/// </summary>
	public void DoEndGameEvent(bool isBeatBest) {
		comboGO.SetActive (true);
		freeGiftButton.SetActive (canGetFreeGift);

		if (isBeatBest) {
			AudioManager.instance.PlayGetSomething ();
		} else if (!GameManager.instance.noAdPurchased) {
			AdManager.instance.ShowInterstitial ();
		}
	}

	public void SetComboText(int total, int current) {
		totalComboText.text = string.Format ("X{0}", total);
		currentComboText.text = string.Format ("X{0}", current);
	}

	/// <summary>
	/// Offers a random locked trunk skin from index 2 up (not the hidden skins 24 and 25) for one
	/// run. Only one offer is made; with no such skin locked nothing is offered.
	/// </summary>
	public void ShowFreeTrial() {
		List<bool> owned = GameManager.instance.trunkCollect;
		List<int> locked = new List<int> ();
		for (int i = 2; i < owned.Count; i++) {
			if (!owned [i] && i != 24 && i != 25)
				locked.Add (i);
		}
		if (locked.Count == 0)
			return;

		freeSkinIdx = locked [Random.Range (0, locked.Count)];
		Notice.instance.ShowFreeSkin (freeSkinIdx);
		canTryFreeSkin = false;
	}

	/// <summary>
	/// True until a run has been played with the trial skin: GameStart counts the run up past the
	/// count kept when the trial started.
	/// </summary>
	public bool CheckFreeSkinOngoing() {
		return freeSkinTryCount >= 0 && GameManager.instance.tryCount <= freeSkinTryCount;
	}

	public void ShowPackageAD() {
		if (packageAD.ValidatePackage (0)) {
			packageAD.gameObject.SetActive (true);
		}
	}

	public void ShowInstagramPage() {
		Application.OpenURL (instagramURL);
	}

	public void ShowFacebookPage() {
		Application.OpenURL (facebookURL);
	}

	public void ShowGetGem(int amount) {
		GameManager.instance.gem += amount;
		getGemText.text = string.Format ("+{0}", amount);
		getGemPanel.SetActive (true);
	}

	public void SetNoAdButton(bool purchased) {
		noAdButton.SetActive (!purchased);
	}

	public void ShowCollectibleGet(int idx, string name, Sprite img, Sprite rarity) {
		GameManager.instance.collCollect [idx] = true;
		collectibleNameText.text = name;
		collectibleImage.sprite = img;
		collectibleRarityImage.sprite = rarity;
		collectiblePanel.SetActive (true);
		AudioManager.instance.PlayGetSomething ();
	}

	public void ShowSkinGet(SkinType type, int idx) {
		SkinManager skinm = GameManager.instance.skinm;
		Sprite[] images;
		switch (type) {
		case SkinType.TRUNK:
			images = skinm.trunkSkinImage;
			break;
		case SkinType.BUD:
			images = skinm.budSkinImage;
			break;
		case SkinType.BOBBLE:
			images = skinm.bobbleSkinImage;
			break;
		default:
			images = skinm.collectibleImage;
			break;
		}
		skinGetImage.sprite = (images != null && idx >= 0 && idx < images.Length) ? images [idx] : null;
		skinGetNameText.text = LanguageManager.instance.GetSkinName (type, idx);
		skinGetPanel.SetActive (true);
		AudioManager.instance.PlayGetSomething ();
	}

	public void RandTrunkSkinGet() {
		RandSkinGet (SkinType.TRUNK);
	}

	public void RandBudSkinGet() {
		RandSkinGet (SkinType.BUD);
	}

	/// <summary>
	/// Buys a random locked skin for gems. SkinManager.BuyRandSkin would draw forever with every
	/// skin owned, so that case gets an error notice instead.
	/// </summary>
	void RandSkinGet(SkinType type) {
		GameManager gm = GameManager.instance;
		SkinManager skinm = gm.skinm;
		if (gm.gem < skinm.skinPrice) {
			Notice.instance.ShowGemLack ();
			return;
		}
		if (!skinm.CheckSkinAvailable (type)) {
			Notice.instance.ShowError (LanguageManager.ERROR_ALL_OWNED);
			return;
		}
		int idx = skinm.BuyRandSkin (type);
		ShowSkinGet (type, idx);
	}

	public void TogglePanel(GameObject panel) {
		panel.SetActive (!panel.activeSelf);
	}

	public void UpdateFreeGiftTime(string text) {
		freeGiftTimeText.text = text;
	}
	#endregion

	#region Button handlers
	public void Pause() {
		if (GameManager.instance.gState != GameState.RUNTIME)
			return;
		GameManager.instance.gState = GameState.PAUSE;
		pausePanel.SetActive (true);
	}

	/// <summary>
	/// Shows the resume countdown. Time is stopped while paused, so its animator runs in unscaled
	/// time; at its end ResumPanel.OnEndAnim puts the game back to RUNTIME.
	/// </summary>
	public void Resume() {
		if (GameManager.instance.gState != GameState.PAUSE || resumePanel.activeSelf)
			return;
		pausePanel.SetActive (false);
		resumePanel.SetActive (true);
	}

	public void Capture() {
		if (GameManager.instance.gState != GameState.END)
			return;
		GameManager.instance.gState = GameState.CAPTURE;
	}

	/// <summary>
	/// Saves the screenshot to share. An existing file is reused unless the skin changed since
	/// (GameManager.isReserveShareCapture).
	/// </summary>
	public void TakeCapture() {
		AudioManager.instance.PlayScreenCapture ();

		GameManager gm = GameManager.instance;
		string path = Path.Combine (Application.persistentDataPath, captureFileName);
		if (!File.Exists (path) || gm.isReserveShareCapture) {
			ScreenCapture.CaptureScreenshot (captureFileName);
			gm.isReserveShareCapture = false;
		}
	}

	/// <summary>
	/// The capture screen's toggle for the score texts.
	/// </summary>
	public void OnRuntimeTextToggle(bool isOn) {
		GameManager.instance.runtimeTextPanel.SetActive (isOn);
	}

	/// <summary>
	/// Plays a rewarded video; its reward starts the trial of the offered skin.
	/// </summary>
	public void TryFreeSkin() {
		if (freeSkinIdx < 0)
			return;
		if (!Supersonic.Agent.isRewardedVideoAvailable ()) {
			Notice.instance.ShowError (LanguageManager.ERROR_NO_VIDEO);
			return;
		}
		isWaitingTrialReward = true;
		Supersonic.Agent.showRewardedVideo ();
	}

	void OnRewardedVideoRewarded(string placement) {
		if (!isWaitingTrialReward)
			return;
		isWaitingTrialReward = false;

		GameManager gm = GameManager.instance;
		freeSkinTryCount = gm.tryCount;
		gm.isInFreeTrySkin = true;
		gm.selectTrunkSkin = freeSkinIdx;
		freeSkinIdx = -1;
		TimeManager.instance.SetTodayFreeSkin ();
		Notice.instance.FreeSkinPanel.SetActive (false);
	}

	public void GetFreeGift() {
		if (!canGetFreeGift)
			return;
		GameManager gm = GameManager.instance;
		gm.gem += gm.skinm.rewardQty;
		canGetFreeGift = false;
		freeGiftButton.SetActive (false);
		TimeManager.instance.UpdateFreeGiteGivenTime ();
		TimeManager.instance.ActivateTimer ();
		gm.Save ();
	}

	/// <summary>
	/// Opens a menu panel; the skin and collection menus refresh their lock screens first.
	/// </summary>
	public void ShowMenu(Menu m) {
		SkinManager skinm = GameManager.instance.skinm;
		if (m == trunkMenu)
			skinm.RefreshSkinLock (SkinType.TRUNK);
		else if (m == budMenu)
			skinm.RefreshSkinLock (SkinType.BUD);
		else if (m == bobbleMenu)
			skinm.RefreshSkinLock (SkinType.BOBBLE);
		else if (m == collectionMenu)
			skinm.RefreshSkinLock (SkinType.COLLECTIBLE);
		m.isOpen = true;
	}

	public void CloseMenu(Menu m) {
		m.isOpen = false;
	}
	#endregion
}
