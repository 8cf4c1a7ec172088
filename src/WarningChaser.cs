/*
 * Keeps a warning marker over a chased object: each frame the chaser's world position is converted
 * to canvas coordinates and written to this element's anchored position. The visible child named
 * show starts hidden and is toggled by ShowWarning and HideWarning. A single instance is kept in
 * the static instance field.
 */
using UnityEngine;

public class WarningChaser : MonoBehaviour {
	public Chaser chaser;
	GameObject show;

	RectTransform thisRect;
	Vector3 tVtr;

	public static WarningChaser instance=null;

	void Awake () {
		// First, check if instance is not already set
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy (this);
		
		thisRect = transform.GetComponent<RectTransform> ();
		show = transform.Find("show").gameObject;
		show.SetActive (false);
	}

	public void ShowWarning() {
		show.SetActive (true);
	}

	public void HideWarning() {
		show.SetActive (false);
	}

	void Update () {
		// Does nothing until a chaser is assigned.
		if (chaser == null || thisRect==null)
			return;
		
		tVtr = chaser.transform.position;

		Vector2 WorldObject_ScreenPosition = Camera.main.WorldToViewportPoint (tVtr); 
		// Viewport coordinates run from 0 to 1, so scaling by the canvas size and subtracting half
		// gives an offset from the canvas centre; x 0.75 on a 1080-wide canvas gives 270.
		Vector2 MyRect_WorldObjectScreenPosition=new Vector2((WorldObject_ScreenPosition.x * GameManager.instance.CanvasRect.sizeDelta.x)-(GameManager.instance.CanvasRect.sizeDelta.x * 0.5f), (WorldObject_ScreenPosition.y * GameManager.instance.CanvasRect.sizeDelta.y) - (GameManager.instance.CanvasRect.sizeDelta.y*0.5f));

		thisRect.anchoredPosition = MyRect_WorldObjectScreenPosition;
	}
}
