using UnityEngine;

/// <summary>
/// The game's English texts. Skin names come from the store's product ids.
/// </summary>
public class LanguageManager : MonoBehaviour {

	public static LanguageManager instance;

	// Error codes for Notice.ShowError.
	public const int ERROR_NO_VIDEO = 0;
	public const int ERROR_ALL_OWNED = 1;

	public string newBestText = "New Best!";
	public string bestFormat = "Best {0}";	// {0}: the old best score

	public string[] errorMsgs = {
		"No video is ready. Please try again later.",
		"You already own every skin.",
	};

	public string[] packageTexts = {
		"Special Offer",
		"Starter Pack",
		"Four season trunks, a red bud and no more ads!",
		"Thank you for your purchase!",
	};

	public string hintTitle = "How to find it";
	public string hintDesc = "Grow your tree within these terms and it may come to you.";

	void Awake() {
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy (this);
	}

	/// <summary>
	/// The best-score line of the end screen. When the best is not beaten it is a format string
	/// with {0} for the old best, filled in by GameManager.
	/// </summary>
	public string SetGameOverRateText(bool isBeatBest) {
		return isBeatBest ? newBestText : bestFormat;
	}

	public string GetErrorMsg(int code) {
		return errorMsgs [code];
	}

	/// <summary>
	/// 0 is the random choice and 1 the basic skin. Others take the part of the store's product id
	/// after the last '.', first letter upper-cased, e.g. "x.candlelight" gives "Candlelight".
	/// Skins with no product get a plain name.
	/// </summary>
	public string GetSkinName(SkinType type, int idx) {
		if (idx == 0)
			return "Random";
		if (idx == 1)
			return "Basic";

		Purchaser purchaser = (GameManager.instance != null) ? GameManager.instance.purchase : null;

		string pdID = (purchaser != null) ? purchaser.GetProductID (type, idx) : null;
		if (string.IsNullOrEmpty (pdID))
			return string.Format ("Skin {0}", idx);

		string name = pdID.Substring (pdID.LastIndexOf ('.') + 1);
		if (name.Length == 0)
			return string.Format ("Skin {0}", idx);
		return char.ToUpperInvariant (name [0]) + name.Substring (1);
	}

	/// <summary>
	/// 0 title, 1 package name, 2 description, 3 the purchased text.
	/// </summary>
	public string packageADText(int i) {
		return packageTexts [i];
	}

	public string GetCollectibleHintTitle(bool isTitle) {
		return isTitle ? hintTitle : hintDesc;
	}
}
