/*
 * Removes a Branch-tagged object that touches this collider or trigger, clearing the
 * falling-branch reference and deactivating it for pool reuse.
 */
using UnityEngine;

public class FallDestroyer : MonoBehaviour {
	void OnCollisionEnter(Collision collision){
		if (collision.gameObject.CompareTag ("Branch")) {
			GameManager.instance.branchGrow.fallingBranch=null;
			collision.gameObject.SetActive (false);
		}
	}

	void OnTriggerEnter(Collider collision){
		if (collision.gameObject.CompareTag ("Branch")) {
			GameManager.instance.branchGrow.fallingBranch=null;
			collision.gameObject.SetActive (false);
		}
	}
}
