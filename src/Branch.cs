using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The root branch that a hit shoots from the top trunk. It grows like SubBranch (z scale is its
/// length), spawns sub-branches as its length passes their planned positions and keeps the
/// sub-branches and leaves of its tree so ClearChild can return them to their pools.
/// </summary>
public class Branch : MonoBehaviour
{
	public Transform orgParent;		// its pool, set by ObjectPool
	public Transform anchor;		// the tip
	public Transform baseTrunk;		// the scale base of the trunk it grows from
	public int depthLimit;
	public float growSpeed = 3f;
	public Color branchColor = Color.white;

	public MeshFilter mf;
	MeshFilter lodmf;
	float orgSizeFactor;
	BranchGrow bgrow;
	SubBranchBuilder[] subs;
	List<GameObject> leaves = new List<GameObject>();
	List<SubBranch> subBranches = new List<SubBranch>();

	const int rootDepth = 1;
	const float startLength = 0.1f;
	int choiceIdx;

	void Awake()
	{
		orgSizeFactor = transform.localScale.x;
		mf = GetComponent<MeshFilter>();
		lodmf = transform.Find("lodMesh").GetComponent<MeshFilter>();
	}

	public void Initialise()
	{
		transform.localScale = new Vector3(orgSizeFactor, orgSizeFactor, 1f);
		bgrow = null;
		subs = null;
	}

	public void Unparenting()
	{
		transform.SetParent(orgParent);
	}

	/// <summary>
	/// Grows to bg.branchLength under scaleBase. A bare branch plans no sub-branches.
	/// </summary>
	public void StartGrow(BranchGrow bg, Transform scaleBase, bool isBare = false)
	{
		bgrow = bg;
		baseTrunk = scaleBase;
		depthLimit = Random.Range(bg.subDepthLimit.minimum, bg.subDepthLimit.maximum + 1);
		subs = isBare ? null : bg.GetSubs(bg.branchLength);

		Vector3 vtr = transform.localScale;
		vtr.z = startLength;
		transform.localScale = vtr;

		StopAllCoroutines();
		StartCoroutine(SmoothGrow(bg.branchLength));
	}

	IEnumerator SmoothGrow(float length)
	{
		while (length >= transform.localScale.z)
		{
			Vector3 vtr = transform.localScale;
			vtr.z += growSpeed * Time.deltaTime;
			transform.localScale = vtr;

			if (subs != null)
			{
				choiceIdx = bgrow.CheckSubs(subs, vtr.z);
				if (choiceIdx != -1)
					SpawnSub(choiceIdx);
			}
			yield return null;
		}
	}

	void SpawnSub(int idx)
	{
		// Marked first so CheckSubs does not return the same plan again.
		subs[idx]._isSpawned = true;
		bgrow.GrowSubBranch(gameObject, subs[idx], anchor.position, rootDepth, this);
	}

	public void AddSubBranch(SubBranch sb)
	{
		subBranches.Add(sb);
	}

	public void AddLeaves(GameObject leave)
	{
		leaves.Add(leave);
	}

	/// <summary>
	/// Leaves and sub-branches of this tree go back to their pools, inactive.
	/// </summary>
	public void ClearChild()
	{
		for (int i = 0; i < leaves.Count; i++)
		{
			leaves[i].SetActive(false);
			leaves[i].transform.SetParent(GameManager.instance.branchGrow.leavePoolTr);
		}
		leaves.Clear();

		for (int i = 0; i < subBranches.Count; i++)
		{
			// Deactivating stops its growth; unparent before rescaling so the scale is its own.
			subBranches[i].gameObject.SetActive(false);
			subBranches[i].Unparenting();
			subBranches[i].Initialise();
		}
		subBranches.Clear();
	}

	public void SetLeavesScale(float scale)
	{
		for (int i = 0; i < leaves.Count; i++)
		{
			if (leaves[i] != null)
				leaves[i].transform.localScale = Vector3.one * scale;
		}
	}

	public void ColorMesh()
	{
		GameManager.instance.ColorMesh(transform, mf, branchColor);
		GameManager.instance.ColorMesh(transform, lodmf, branchColor);
	}

	public void SetPerformance(bool isLow)
	{
		// Pooled copies are inactive, so inactive children count too.
		MeshRenderer[] mrs = gameObject.GetComponentsInChildren<MeshRenderer>(true);
		Material mat;
		if (isLow)
		{
			mat = PerformanceHelper.instance.mat_branch_low;
		}
		else
		{
			mat = PerformanceHelper.instance.mat_branch_high;
		}
		for (int i = 0; i < mrs.Length; i++)
		{
			mrs[i].material = mat;
		}
	}
}
