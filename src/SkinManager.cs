/*
 * Runs the skin shop and collection screen for trunk, bud and bobble skins and for collectibles.
 * Start caches each entry's "Button" child as its lock cover and assigns the entry sprites. The
 * purchase checks compare gm.gem with skinPrice and then call BuySkin. BuySkin marks the index
 * owned in GameManager's collect list, hides the cover, selects the skin, deducts gems and usually
 * calls RefreshSkinLock. The random paths use CheckSkinAvailable and GetRandomAvailableIdx, which
 * skip indices 0 and 1 and treat trunk indices 24 and 25 as owned. Start must run first, because
 * BuySkin and RefreshSkinLock index the cover arrays it builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinManager : MonoBehaviour {

	private GameManager gm;
	public Toggle[] trunkSkinToggle;
	public Sprite[] trunkSkinImage;
	/// <summary>
	/// Filled in Start. Entry i is the lock cover for trunkSkinToggle[i], and it is active while
	/// gm.trunkCollect[i] is false. The bud, bobble and collectible cover arrays follow the same
	/// rule with their own lists.
	/// </summary>
	private GameObject[] trunkSkinLckScrn;
	public Toggle[] budSkinToggle;
	public Sprite[] budSkinImage;
	private GameObject[] budSkinLckScrn;

	public Button[] collectibleButton;
	public Sprite[] collectibleImage;
	private GameObject[] collectibleLckScrn;
	/// <summary>
	/// Indexed by each collectible's cRarity cast to int, so it needs one sprite for every rarity
	/// value in use.
	/// </summary>
	public Sprite[] collectibleRarity;

	public Toggle[] bobbleSkinToggle;
	public Sprite[] bobbleSkinImage;
	private GameObject[] bobbleSkinLckScrn;

	/// <summary>
	/// Expected to have one entry per trunkSkinImage entry. Start only logs an error when the
	/// lengths differ.
	/// </summary>
	public Sprite[] skinPreviewImage;

	public Text dMsg;
	public Text skinCountText;
	/// <summary>
	/// Subtracted once for every BuySkin call, including random buys made through BuyRandSkin.
	/// </summary>
	public int skinPrice = 100;
	public int rewardQty = 10;
	public int duplicateReward = 10;
	/// <summary>
	/// Last index picked by BuyRandSkin, which also returns it.
	/// </summary>
	private int ridx;
	/// <summary>
	/// This field and isOwned are scratch values overwritten by CheckSkinAvailable and
	/// CheckAnySkinAvailable.
	/// </summary>
	private int collectCount;
	private bool isOwned;
	/// <summary>
	/// Pending trunk choice set by OnTreeSkinToggle. The game only sees it after ConfirmSkinIdx
	/// copies it into gm.selectTrunkSkin.
	/// </summary>
	private int tempTrunkSkinIdx;
	/// <summary>
	/// Tap counters for the two hidden trunk skins. Nothing shown resets them, so each unlock can
	/// happen only when its counter first reaches its target.
	/// </summary>
	private int hiddenSkinTouch_candle, hiddenSkinTouch_ribbon;

	void Start () {

		gm = GameManager.instance;

		trunkSkinLckScrn = new GameObject[trunkSkinToggle.Length];
		for(int i = 0; i < trunkSkinLckScrn.Length; i++) {
			// Find returns null when the child is missing, and the .gameObject access then throws,
			// so every toggle and button needs a child named "Button".
			trunkSkinLckScrn [i] = trunkSkinToggle [i].transform.Find ("Button").gameObject;
		}
		budSkinLckScrn = new GameObject[budSkinToggle.Length];
		for(int i = 0; i < budSkinLckScrn.Length; i++) {
			budSkinLckScrn [i] = budSkinToggle [i].transform.Find ("Button").gameObject;
		}
		bobbleSkinLckScrn = new GameObject[bobbleSkinToggle.Length];
		for(int i = 0; i < bobbleSkinLckScrn.Length; i++) {
			bobbleSkinLckScrn [i] = bobbleSkinToggle [i].transform.Find ("Button").gameObject;
		}
		collectibleLckScrn = new GameObject[collectibleButton.Length];
		for(int i = 0; i < collectibleLckScrn.Length; i++) {
			collectibleLckScrn [i] = collectibleButton [i].transform.Find ("Button").gameObject;
		}

		// Trunk and bud lock covers show the text "Offline", while bobble covers show no text.
		for(int i = 0; i < trunkSkinLckScrn.Length; i++) {
			trunkSkinLckScrn[i].transform.Find("Panel/Text").GetComponent<Text>().text = "Offline";
		}
		for(int i = 0; i < bobbleSkinLckScrn.Length; i++) {
			bobbleSkinLckScrn[i].transform.Find("Panel/Text").GetComponent<Text>().text = string.Empty;
		}
		for(int i = 0; i < budSkinLckScrn.Length; i++) {
			budSkinLckScrn[i].transform.Find("Panel/Text").GetComponent<Text>().text = "Offline";
		}

		// skin ui img
		for(int j = 0; j < trunkSkinToggle.Length; j++) {
			// The background and the checkmark both get the skin sprite, so the skin is visible
			// whether the toggle is on or off. The image arrays must be at least as long as the
			// toggle arrays.
			trunkSkinToggle [j].transform.Find("Toggle").GetComponent<Image> ().sprite = trunkSkinImage [j];
			trunkSkinToggle [j].transform.Find("Toggle/Check").GetComponent<Image> ().sprite = trunkSkinImage [j];
		}
		for(int j = 0; j < budSkinToggle.Length; j++) {
			budSkinToggle [j].transform.Find("Toggle").GetComponent<Image> ().sprite = budSkinImage [j];
			budSkinToggle [j].transform.Find("Toggle/Check").GetComponent<Image> ().sprite = budSkinImage [j];
		}
		for(int j = 0; j < bobbleSkinToggle.Length; j++) {
			bobbleSkinToggle [j].transform.Find("Toggle").GetComponent<Image> ().sprite = bobbleSkinImage [j];
			bobbleSkinToggle [j].transform.Find("Toggle/Check").GetComponent<Image> ().sprite = bobbleSkinImage [j];
		}
		for(int i = 0; i < collectibleButton.Length; i++) {
			collectibleButton [i].transform.Find("Image").GetComponent<Image> ().sprite = collectibleImage[i];
			// For example, a collectible with rarity value 2 gets collectibleRarity[2].
			// gm.cllcm.collectibles needs at least as many entries as collectibleButton.
			collectibleButton [i].transform.Find("Rarity").GetComponent<Image> ().sprite = collectibleRarity[(int)gm.cllcm.collectibles[i].cRarity];
		}
		if (trunkSkinImage.Length != skinPreviewImage.Length) {
			Debug.LogError ("should preview size match to skin ui size");
		}
	}

	/// <summary>
	/// Only reacts to the on event. It scans every toggle and keeps the last one found on, and it
	/// changes nothing in gm.
	/// </summary>
	public void OnTreeSkinToggle(bool isOn)
	{
		if (isOn) {
			for (int i = 0; i < trunkSkinToggle.Length; i++) {
				if (trunkSkinToggle [i].isOn) {
					tempTrunkSkinIdx = i;		// toggle의 반응에 따라 idx 임시저장 (isReady 확인)
				}
			}
			AudioManager.instance.PlayUI ();
		}
	}
	public void ConfirmSkinIdx()
	{
		gm.selectTrunkSkin = tempTrunkSkinIdx;
	}
	/// <summary>
	/// A balance equal to the price is enough: with 100 gems and a price of 100 the buy goes ahead
	/// and leaves 0. The reward popup is shown before BuySkin changes any state.
	/// </summary>
	public void CheckBuyTrunkSkin(int idx)
	{
		if (gm.gem >= skinPrice) {
			UIManager.instance.ShowSkinGet (SkinType.TRUNK, idx);
			BuySkin (SkinType.TRUNK, idx);
		} else {
			Notice.instance.ShowGemLack();
		}
	}

	/// <summary>
	/// Unlike the trunk handler, this applies the choice at once through Bud.SetBud. If several
	/// toggles are on, each one calls SetBud and the last index wins.
	/// </summary>
	public void OnBudSkinToggle(bool isOn)		// 버튼이 enabled 이면 이벤트 실행
	{
		if(isOn)
		{
			for(int i=0; i<budSkinToggle.Length; i++)
			{
				if(budSkinToggle[i].isOn)		//toggleGroup을 쓰지 않았기 때문에 바인딩 되는 object 에 출력
				{
					gm.selectBudSkin = i;
					Bud.instance.SetBud ();
				}
			}
			AudioManager.instance.PlayUI ();
		}
	}
	public void CheckBuyBudSkin(int idx)
	{
		if (gm.gem >= skinPrice) {
			UIManager.instance.ShowSkinGet (SkinType.BUD, idx);
			BuySkin (SkinType.BUD, idx);
		} else {
			Notice.instance.ShowGemLack();
		}
	}

	public void CheckBuyBobbleSkin(int idx)
	{
		if (gm.gem >= skinPrice) {
			UIManager.instance.ShowSkinGet (SkinType.BOBBLE, idx);
			BuySkin (SkinType.BOBBLE, idx);
		} else {
			Notice.instance.ShowGemLack();
		}
	}
	/// <summary>
	/// Every call counts a tap, but the skin unlocks only on the third call, and only when it isn't
	/// owned yet. No gems are taken, and RefreshSkinLock is not called.
	/// </summary>
	public void HiddenSkin_candle_Get()
	{
		// Index 24 is also treated as owned by GetRandomAvailableIdx, CheckSkinAvailable and
		// CheckAnySkinAvailable, so this skin can't be bought or rolled.
		int candleIdx = 24;
		hiddenSkinTouch_candle++;

		if(hiddenSkinTouch_candle == 3 && !gm.trunkCollect[candleIdx])
		{
			UIManager.instance.ShowSkinGet (SkinType.TRUNK, candleIdx);
			gm.trunkCollect[candleIdx] = true;
			trunkSkinLckScrn [candleIdx].SetActive (false);
			gm.selectTrunkSkin = candleIdx;
		}
	}
	public void HiddenSkin_ribbon_Get()
	{
		// Index 25 gets the same exclusion, and it unlocks on the seventh call.
		int ribbonIdx = 25;
		hiddenSkinTouch_ribbon++;

		if(hiddenSkinTouch_ribbon == 7 && !gm.trunkCollect[ribbonIdx])
		{
			UIManager.instance.ShowSkinGet (SkinType.TRUNK, ribbonIdx);
			gm.trunkCollect[ribbonIdx] = true;
			trunkSkinLckScrn [ribbonIdx].SetActive (false);
			gm.selectTrunkSkin = ribbonIdx;
		}
	}
	private void SkinChangeDelay()
	{
		// Called without arguments, CancelInvoke stops every pending Invoke on this component.
		CancelInvoke ();
	}

	public void OnBoobleSkinToggle(bool isOn) 
	{
		if(isOn)
		{
			for(int i=0; i<bobbleSkinToggle.Length; i++)
			{
				if(bobbleSkinToggle[i].isOn)		//toggleGroup을 쓰지 않았기 때문에 바인딩 되는 object 에 출력
				{
					gm.selectBobbleSkin = i;
					Bud.instance.SetBobble ();
				}
			}
			AudioManager.instance.PlayUI ();
		}
	}
	/// <summary>
	/// The skin is bought with isRandBuy true, so BuySkin deducts gems but skips RefreshSkinLock.
	/// </summary>
	public int BuyRandSkin(SkinType skinT)
	{
		ridx = GetRandomAvailableIdx (skinT);
		BuySkin (skinT, ridx, true);
		return ridx;
	}
	/// <summary>
	/// Only TRUNK and BUD set tmpCount. The loop runs until it draws an unowned index, so callers
	/// must first confirm one exists, for example with CheckSkinAvailable.
	/// </summary>
	private int GetRandomAvailableIdx(SkinType skinT)
	{
		int rIdx = 0;
		bool alreadyActive = false;
		int tmpCount = 0;

		switch (skinT) {
		case SkinType.TRUNK:
			tmpCount = gm.trunkCollect.Count;
			break;
		case SkinType.BUD:
			tmpCount = gm.budCollect.Count;
			break;
		}		

		do {
			// The upper bound of the integer overload is exclusive. With 26 trunk entries it draws
			// from 2 to 25, so the defaults 0 and 1 are never picked.
			rIdx = Random.Range (2, tmpCount);
			switch (skinT) {
			case SkinType.TRUNK:
				alreadyActive = gm.trunkCollect [rIdx];
				if(rIdx==24 || rIdx==25) {
					alreadyActive = true;
				}
				break;
			case SkinType.BUD:
				alreadyActive = gm.budCollect [rIdx];
				break;
			}
		} while(alreadyActive);

		return rIdx;
	}

	private void BuySkin(SkinType skinT, int idx, bool isRandBuy = false)
	{
		switch (skinT) {
		case SkinType.TRUNK:
			gm.trunkCollect [idx] = true;
			trunkSkinLckScrn [idx].SetActive (false);
			gm.selectTrunkSkin = idx;
			// The trunk achievement id is idx + 5, so idx 3 gives 8.
			if (idx < 6) {
				GPGSManager.instance.DoAchievement ((idx - 2) + 7);
			}
			break;
		case SkinType.BUD:
			gm.budCollect [idx] = true;
			budSkinLckScrn [idx].SetActive (false);
			gm.selectBudSkin = idx;
			// turn skin on MOD
			Bud.instance.SetBud();
			if (idx < 6) {
				// The expression reduces to idx + 7, so bud idx 3 gives achievement 10.
				GPGSManager.instance.DoAchievement ((idx - 2) + 4-2 + 7);
			}
			break;
		case SkinType.BOBBLE:
			gm.bobbleCollect [idx] = true;
			bobbleSkinLckScrn [idx].SetActive (false);
			gm.selectBobbleSkin = idx;
			// turn skin on MOD
			Bud.instance.SetBobble();
			break;
		}

		// BuySkin does no balance check of its own. The CheckBuy methods do it before calling.
		gm.gem -= skinPrice;

		// After a random buy, the toggle states and the count text stay as they were until
		// RefreshSkinLock runs again.
		if(!isRandBuy) {		// 골드지급스킨은 스킨목록가림 세팅 무시
			RefreshSkinLock (skinT);
		}
	}		

	/// <summary>
	/// Returns true at the first unowned index from 2 upward. Lists with two or fewer entries
	/// return false. Unlike GetRandomAvailableIdx, it also handles BOBBLE.
	/// </summary>
	public bool CheckSkinAvailable(SkinType skinT)
	{
		bool result = false;

		switch (skinT) {
		case SkinType.TRUNK:
			collectCount = gm.trunkCollect.Count;
			break;
		case SkinType.BUD:
			collectCount = gm.budCollect.Count;
			break;
		case SkinType.BOBBLE:
			collectCount = gm.bobbleCollect.Count;
			break;
		}

		for (int i = 2; i < collectCount; i ++) {		// 기본스킨을 제외하고 검사
			switch (skinT) {
			case SkinType.TRUNK:
				isOwned = gm.trunkCollect[i];
				if(i==24 || i==25) {
					isOwned = true;
				}
				break;
			case SkinType.BUD:
				isOwned = gm.budCollect[i];
				break;
			case SkinType.BOBBLE:
				isOwned = gm.bobbleCollect[i];
				break;
			}
			if (!isOwned){ 
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike CheckSkinAvailable, this scans from index 0, so an unowned default skin counts.
	/// Bobble skins are not checked.
	/// </summary>
	public bool CheckAnySkinAvailable()
	{
		for(int i=0; i<gm.trunkCollect.Count; i++)
		{
			isOwned = gm.trunkCollect[i];

			if(i==24 || i==25) {
				isOwned = true;
			}

			if (!isOwned){ 
				return true;
			}
		}
		for(int i=0; i<gm.budCollect.Count; i++)
		{
			isOwned = gm.budCollect[i];
			if (!isOwned){ 
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each cover is shown exactly when its index is unowned. The owned entries are counted for the
	/// label: 5 owned out of 26 covers shows "5/26". The collect list must be at least as long as
	/// the cover array.
	/// </summary>
	public void RefreshSkinLock(SkinType skinT)
	{
		bool tOn = true;
		int counter = 0;
		int tLen = 0;
		bool owned = false;
		switch (skinT) {
		case SkinType.TRUNK:
			tLen = trunkSkinLckScrn.Length;
			for(int i = 0; i < tLen; i++) {
				owned = gm.trunkCollect[i] == tOn ? true : false;
				trunkSkinLckScrn [i].SetActive (!owned);
				if (owned) {
					counter++;
				}
			}
			// When the game reports a random-skin selection, toggle 0 is turned on. Otherwise the
			// toggle whose index equals the selected skin is turned on, searching from index 1.
			if (gm.CheckSelectedRandomSkin (SkinType.TRUNK)) {
				trunkSkinToggle [0].isOn = true;
			} else {
				for(int k = 1; k < trunkSkinToggle.Length; k++) {
					if (gm.selectTrunkSkin == k) {
						trunkSkinToggle [k].isOn = true;
					}
				}
			}
			break;
		case SkinType.BUD:
			tLen = budSkinLckScrn.Length;
			for(int i = 0; i < tLen; i++) {
				owned = gm.budCollect[i] == tOn ? true : false;
				budSkinLckScrn [i].SetActive(!owned);
				if (owned) {
					counter++;
				}
			}
			if (gm.CheckSelectedRandomSkin (SkinType.BUD)) {
				budSkinToggle [0].isOn = true;
			} else {
				for(int k = 1; k < budSkinToggle.Length; k++) {
					if (gm.selectBudSkin == k) {
						budSkinToggle [k].isOn = true;
					}
				}
			}
			break;
		case SkinType.BOBBLE:
			tLen = bobbleSkinLckScrn.Length;
			for(int i = 0; i < tLen; i++) {
				owned = gm.bobbleCollect[i] == tOn ? true : false;
				bobbleSkinLckScrn [i].SetActive(!owned);
				if (owned) {
					counter++;
				}
			}
			if (gm.CheckSelectedRandomSkin (SkinType.BOBBLE)) {
				bobbleSkinToggle [0].isOn = true;
			} else {
				for(int k = 1; k < bobbleSkinToggle.Length; k++) {
					if (gm.selectBobbleSkin == k) {
						bobbleSkinToggle [k].isOn = true;
					}
				}
			}
			break;
		case SkinType.COLLECTIBLE:
			tLen = collectibleLckScrn.Length;
			for(int i = 0; i < tLen; i++) {
				owned = gm.collCollect[i] == tOn ? true : false;
				collectibleLckScrn [i].SetActive(!owned);
				if (owned) {
					counter++;
				}
			}
			break;

		// Unknown types leave tLen and counter at 0, so the label reads "0/0".
		default:
			break;
		}
		skinCountText.text = string.Format ("{0}/{1}", counter, tLen);
	}

	private void ValidateCollect()
	{
		// trunk
		if (gm.trunkCollect.Count != trunkSkinToggle.Length) {
			// Pads the list with false up to the toggle count. A list that is already longer is
			// left untouched.
			int len = trunkSkinToggle.Length - gm.trunkCollect.Count;
			if (len > 0) {
				for(int i = 0; i < len; i++) {
					gm.trunkCollect.Add (false);
				}
			}
		}
		// bud
		if (gm.budCollect.Count != budSkinToggle.Length) {
			int len = budSkinToggle.Length - gm.budCollect.Count;
			if (len > 0) {
				for(int i = 0; i < len; i++) {
					gm.budCollect.Add (false);
				}
			}
		}
	}
	public void SkinGacha()
	{
		// If both kinds have an unowned skin, a coin flip picks one. If only one kind does, that
		// kind is used. If neither does, the bud branch runs.
		bool isTrunkAvailable, isBudAvailable;
		CheckPossibleState (out isTrunkAvailable, out isBudAvailable);

		if (isTrunkAvailable && isBudAvailable) {
			isTrunkAvailable = Random.value < 0.5f ? true : false;
			isBudAvailable = !isTrunkAvailable;
		}

		if (isTrunkAvailable) {
			UIManager.instance.RandTrunkSkinGet ();
		} else {
			UIManager.instance.RandBudSkinGet ();
		}		
	}
	/// <summary>
	/// 두 종류중 가능한 스킨이 존재하는지 체크
	/// </summary>
	/// <param name="isTrunkAvailable">Trunk skin available.</param>
	/// <param name="isBudAvailable">Bud skin available.</param>
	private void CheckPossibleState(out bool isTrunkAvailable, out bool isBudAvailable)
	{
		isTrunkAvailable = CheckSkinAvailable (SkinType.TRUNK);
		isBudAvailable = CheckSkinAvailable (SkinType.BUD);
	}

	/// <summary>
	/// Every out value gets a default first, so callers get null and empty strings when it returns
	/// false. On success it returns the chosen skin's sprite, localized name and store price
	/// string.
	/// </summary>
	public bool GetRandomSkinAD(out Sprite s, out string n, out string p, out SkinType sT, out int i)
	{
		s = null;
		n = p = string.Empty;
		sT = SkinType.TRUNK;
		i = 0;

		bool isAvailable = CheckAnySkinAvailable ();

		if(isAvailable)
		{
			bool isTrunkAvailable, isBudAvailable;
			CheckPossibleState (out isTrunkAvailable, out isBudAvailable);

			if (isTrunkAvailable && isBudAvailable) {
				isTrunkAvailable = Random.value < 0.5f ? true : false;
				isBudAvailable = !isTrunkAvailable;
			}

			if (isTrunkAvailable) {

				sT = SkinType.TRUNK;
				i = GetRandomAvailableIdx( sT );
				s = trunkSkinImage [i];

			} else {

				sT = SkinType.BUD;
				i = GetRandomAvailableIdx( sT );
				s = budSkinImage[i];
			}

			n = LanguageManager.instance.GetSkinName (sT, i);
			p = GameManager.instance.purchase.GetProductPrice (sT, i);
		}
		return isAvailable;
	}
}
