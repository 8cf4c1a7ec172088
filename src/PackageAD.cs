/*
 * Fills a purchase offer panel with a localized title, name and description, plus slots showing
 * the items in a package. InitPackage maps each slot index to a skin list number for package 0
 * (plant) or 1 (star). ValidatePackage checks those same items against what the player owns. A
 * single instance is kept in the static instance field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class PackageAD : MonoBehaviour {

	public static PackageAD instance;

	public Text HeadTitle;
	public Text packageNameText;
	public Text packageDesc;

	public Sprite noadIcon;
	PackageElement[] packageElements;

	/// <summary>
	/// A later duplicate destroys only its own component, not its GameObject.
	/// </summary>
	void Awake() {
		// First, check if instance is not already set
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy (this);
	}

	void Start() {
		HeadTitle.text = LanguageManager.instance.packageADText (0);
		packageNameText.text = LanguageManager.instance.packageADText (1);
		packageDesc.text = LanguageManager.instance.packageADText (2);

		// Slots are the PackageElement components under back/Body/SkinImages, in hierarchy order,
		// and the panel opens on the plant package.
		packageElements = transform.Find("back/Body/SkinImages").GetComponentsInChildren<PackageElement>();
		InitPackage (ref packageElements, 0);
	}

	public void InitPackage(ref PackageElement[] pe, int idx) {
		for (int i = 0; i < pe.Length; i++) {
			Sprite img = null;
			string name = null;
			int skinlistno = 0;
			bool trunkSkin = false;

			// Star package: slots 0–3 are trunk skins 16, 13, 17 and 26, and slots 4–5 are bud
			// skins 6 and 17. Any slot past 5 falls through with list number 0 as a bud skin.
			switch (idx) {
			case 1://star package
				switch(i) {
				case 0:
					skinlistno = 16;
					trunkSkin = true;
					break;
				case 1:
					skinlistno = 13;
					trunkSkin = true;
					break;
				case 2:
					skinlistno = 17;
					trunkSkin = true;
					break;
				case 3:
					skinlistno = 26;
					trunkSkin = true;
					break;
				case 4:
					skinlistno = 6;
					trunkSkin = false;
					break;
				case 5:
					skinlistno = 17;
					trunkSkin = false;
					break;
				}

				if (trunkSkin){
					name = LanguageManager.instance.GetSkinName (SkinType.TRUNK, skinlistno);
					img = GameManager.instance.skinm.trunkSkinImage[skinlistno];
				}else{
					name = LanguageManager.instance.GetSkinName (SkinType.BUD, skinlistno);
					img = GameManager.instance.skinm.budSkinImage[skinlistno];
				}
				break;
			case 0:
			default://plant package
				// Plant package: slots 0–3 show trunk skins 2–5 (i + 2), slot 4 shows bud skin 3,
				// and slot 5 shows the no-ad icon without a name. Later slots keep a null image,
				// which makes PackageElement hide them.
				switch (i) {
				case 0:
				case 1:
				case 2:
				case 3:
					skinlistno = i+2;
					img = GameManager.instance.skinm.trunkSkinImage[skinlistno];
					name = LanguageManager.instance.GetSkinName (SkinType.TRUNK, skinlistno);
					break;
				case 4:
					skinlistno = 3;
					img = GameManager.instance.skinm.budSkinImage[skinlistno];
					name = LanguageManager.instance.GetSkinName (SkinType.BUD, skinlistno);
					break;
				case 5:
					img = noadIcon;
					name = string.Empty;
					break;
				}
				break;
			}
				
			pe [i].ShowPackageElement (img, name);
		}
	}

	/// <summary>
	/// Validates the package. return false if everything is already owned, in order to block purchase
	/// </summary>
	/// <returns><c>true</c>, if package was validated, <c>false</c> otherwise.</returns>
	/// <param name="idx">Index.</param>
	public bool ValidatePackage(int idx) {
		// Returns true as soon as one item is unowned, so owning every plant skin but not ad
		// removal still allows the plant package. Any index other than 0 or 1 returns false.
		switch (idx) {
		case 0://plant package
			if (!GameManager.instance.trunkCollect[2])
				return true;
			if (!GameManager.instance.trunkCollect[3])
				return true;
			if (!GameManager.instance.trunkCollect[4])
				return true;
			if (!GameManager.instance.trunkCollect[5])
				return true;
			if (!GameManager.instance.budCollect[3])
				return true;
			if (!GameManager.instance.noAdPurchased)
				return true;

			return false;
		case 1:// star package
			if (!GameManager.instance.trunkCollect[16])
				return true;
			if (!GameManager.instance.trunkCollect[13])
				return true;
			if (!GameManager.instance.trunkCollect[17])
				return true;
			if (!GameManager.instance.trunkCollect[26])
				return true;
			if (!GameManager.instance.budCollect[6])
				return true;
			if (!GameManager.instance.budCollect[17])
				return true;

			return false;
		default:
			return false;
		}
	}


}
