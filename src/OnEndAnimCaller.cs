/*
 * When an animator state exits, sends OnEndAnim to the animator's GameObject, where ResumPanel
 * receives it.
 */
using UnityEngine;

public class OnEndAnimCaller : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.gameObject.SendMessage ("OnEndAnim");
	}

}
