/*
 * One slot of a package panel, holding the image and caption found on children named Image and
 * Desc.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageElement : MonoBehaviour {

	private Image skinImage;
	private Text skinName;

	void Awake() {
		skinImage = transform.Find ("Image").GetComponent<Image> ();
		skinName = transform.Find ("Desc").GetComponent<Text> ();
	}

	public void ShowPackageElement(Sprite img = null, string desc = null) {
		// A null sprite hides the whole slot and leaves its caption unchanged.
		if (img == null) {
			gameObject.SetActive (false);
			return;
		}
			
		skinImage.sprite = img;
		skinName.text = desc;
	}
}
