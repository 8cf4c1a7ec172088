/*
 * Receives OnEndAnim from OnEndAnimCaller and puts the game back into the running state.
 */
using UnityEngine;

    public class ResumPanel : MonoBehaviour {

	void OnEndAnim() {
		GameManager.instance.gState = GameState.RUNTIME;
	}
}
