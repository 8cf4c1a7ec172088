/*
 * Exposes one handler, ShowRewardVideo, which closes the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class UAdManager : MonoBehaviour {

	public void ShowRewardVideo()
	{
		Application.Quit ();
	}
}
