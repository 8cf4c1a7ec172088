/*
 * Pre-creates inactive copies of one prefab under this object and hands them out by activating the
 * first inactive one. Callers return an object by deactivating it. InitializePool must run before
 * GetPooledObject, which grows the pool when willGlow is set and otherwise returns null once every
 * copy is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {
	private GameObject pooledObject;
	private int pooledAmount;

	public List<GameObject> pooledObjects;

	public bool willGlow = true;

    public void InitializePool(GameObject poolGo, int willPoolCount) {
		pooledObject = poolGo;
		pooledAmount = willPoolCount;

		// With a null prefab or a count below 1, only an error is logged and the list stays
		// unassigned.
		if (poolGo != null && pooledAmount > 0) {
			pooledObjects = new List<GameObject> ();
			for (int i = 0; i < pooledAmount; i++) {
				GameObject go = Instantiate<GameObject> (pooledObject);
				go.SetActive (false);
				go.transform.SetParent (this.gameObject.transform);
				SetOrgParent (go);

				pooledObjects.Add (go);
			}
		} else {
			Debug.LogError ("invalid input in InitializePool");
		}
    }

    public GameObject GetPooledObject(GameObject obj) {
		for (int i = 0; i < pooledObjects.Count; i++) {
			if (!pooledObjects [i].activeSelf) {
				pooledObjects [i].SetActive (true);
					return pooledObjects [i];
			}
		}

		// A clone made here keeps the prefab's active state and joins the list for later reuse.
		if (willGlow) {
			GameObject go = Instantiate<GameObject> (pooledObject);
			go.transform.SetParent (this.gameObject.transform);
			SetOrgParent (go);				

			pooledObjects.Add (go);

			return go;
		} else {
			Debug.LogError ("pool Maxed! : " + pooledObject.name);
			return null;
		}
    }

	/// <summary>
	/// Records this pool's transform on the copy, chosen by tag.
	/// </summary>
	private void SetOrgParent(GameObject go) {
		if (go.CompareTag ("Branch")) {
			go.GetComponent<Branch> ().orgParent = transform;
		} else if (go.CompareTag ("SubBranch")) {
			go.GetComponent<SubBranch> ().orgParent = transform;
		} else if (go.CompareTag ("Leaves")) {
			GameManager.instance.branchGrow.leavePoolTr = transform;
		}
	}
}
