/*
 * Keeps at most one background particle object as a child of this transform, and each call to
 * SetBgParticle replaces the one before.
 */
using UnityEngine;

public class BgParticleManager : MonoBehaviour {

    public GameObject[] bgParticles;
    public GameObject instance;
    public Vector3 pos;
    public Vector3 rot;

	public void SetBgParticle (int idx) { //150906
        if (instance != null)
            Destroy(instance);
        // idx starts at 1: 0 only removes the current particle, and 3 creates bgParticles[2],
        // placed at the set local pos and rot with unit scale.
        if (idx > 0)
        {
            idx--;
            if (bgParticles.Length > idx)
            {
                instance = Instantiate(bgParticles[idx], Vector3.zero, bgParticles[idx].transform.localRotation) as GameObject;
                instance.transform.SetParent(transform);
                instance.transform.localPosition = pos;
                instance.transform.localRotation = Quaternion.Euler(rot);
                instance.transform.localScale = Vector3.one;
            }
            else
            {
                Debug.LogError("should set bgParticles by trunkSkinSize");
            }
        }
	}
}
