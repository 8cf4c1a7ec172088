/*
 * On each enable, restores the anchored position and size recorded at Awake, undoing moves made
 * while shown. With selfDestroy set, clears the gift panel 300 seconds later.
 */
using UnityEngine;

public class RectTransformKeeper : MonoBehaviour {
	RectTransform rect;
	Vector2	orgAnchorPos;
	Vector2 orgSizeDelta;

	public bool selfDestroy=false;

	void Awake () {
		rect = GetComponent<RectTransform> ();
		orgAnchorPos = rect.anchoredPosition;
		orgSizeDelta = rect.sizeDelta;

		if (selfDestroy) {
			Invoke ("DisableThis",300);
		}
	}

	void OnEnable() {
		GetComponent<RectTransform> ().anchoredPosition = orgAnchorPos;
		GetComponent<RectTransform> ().sizeDelta = orgSizeDelta;
	}

	void DisableThis() {
		GameManager.instance.ClearfGiftPanel ();
	}
}
