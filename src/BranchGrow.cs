using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Grows the branches: a tap that meets an energy shoots a pooled branch from the top trunk toward
/// the marker and scores; a miss ends the run. Also plans sub-branches, hands out leaves of the
/// selected trunk skin and keeps the decos of the run.
/// </summary>
public class BranchGrow : MonoBehaviour
{
	public GameObject[] branchPrefab;
	public GameObject[] subBranchPrefab;
	public GameObject[] leavesPrefab;		// by trunk skin, 0 when out of range
	public GameObject[] decoPrefab;			// by trunk skin, entries may be null
	public ObjectPool[] branchPools;
	public ObjectPool[] subBranchPools;
	public ObjectPool[] leavesPools;
	public int poolSize = 10;

	public float cleanMatchMargin = 6f;		// degrees
	public float matchMargin = 18f;			// degrees

	public Count subDepthLimit = new Count(1, 4);
	public Count subBranchCount = new Count(1, 4);
	public Degree subBranchDist = new Degree(0.7f, 0.95f);
	public Degree subBranchPos = new Degree(0.6f, 0.95f);
	public float branchLength = 1.5f;

	public Transform leavePoolTr;			// set by ObjectPool
	public GameObject fallingBranch;
	public Transform recentBranchPoint;		// tip of the last grown branch
	public float fallSpeed = 4f;
	public float fallTime = 3f;

	Transform topTrunk;
	int currentLeavesIdx;
	GameObject currentDeco;
	List<GameObject> tempDecoList = new List<GameObject>();

	void Awake()
	{
		// GameManager's Awake has run, so its pool maker is ready.
		branchPools = GameManager.instance.InitPools(branchPrefab, transform, poolSize);
		subBranchPools = GameManager.instance.InitPools(subBranchPrefab, transform, poolSize);
		leavesPools = GameManager.instance.InitPools(leavesPrefab, transform, poolSize);
		if (recentBranchPoint == null)
			recentBranchPoint = transform;
	}

	/// <summary>
	/// The trunk the next branch grows from (a new scene passes its first trunk).
	/// </summary>
	public void Initialise(Transform trunk)
	{
		topTrunk = trunk;
	}

	#region Grow
	/// <summary>
	/// A tap. isFail: the bare branch of a failed run, which falls.
	/// </summary>
	public void StartGrow(bool isFail = false)
	{
		if (isFail)
		{
			GrowFallingBranch();
			return;
		}

		GameManager gm = GameManager.instance;
		bool isTrunk;
		int itmMatIdx;
		bool isClean = true;
		Vector3 hitPos = gm.em.CheckHit(cleanMatchMargin, out isTrunk, out itmMatIdx);
		if (itmMatIdx == -1)
		{
			isClean = false;
			hitPos = gm.em.CheckHit(matchMargin, out isTrunk, out itmMatIdx);
		}
		if (itmMatIdx == -1)
		{
			gm.FailGrow(false);
			return;
		}

		Trunk trunk = topTrunk.GetComponent<Trunk>();
		Transform scaleBase = trunk.GetScaleBase();
		Branch branch = SpawnBranch(scaleBase);
		if (branch != null)
		{
			trunk.SetChildBranch(branch);
			branch.StartGrow(this, scaleBase);
			recentBranchPoint = branch.anchor;
		}

		gm.ShowShootEffect(hitPos.y);
		if (isClean)
		{
			gm.ShowCleanHitEffect(hitPos);
			gm.camTargetFocus.SetShaking(3, 0.2f);
		}
		// Score adds the trunks and returns the new top, where the next branch grows.
		topTrunk = gm.Score(itmMatIdx + 1, isClean);
		AudioManager.instance.PlayHit();
	}

	/// <summary>
	/// A pooled branch on the scale base, facing the marker's angle around the trunk.
	/// </summary>
	Branch SpawnBranch(Transform scaleBase)
	{
		if (branchPools.Length < 1)
			return null;
		int idx = Random.Range(0, branchPools.Length);
		GameObject go = branchPools[idx].GetPooledObject(branchPrefab[idx]);
		if (go == null)
			return null;

		Vector3 mp = GameManager.instance.marker.transform.position;
		float angle = Mathf.Atan2(mp.x, mp.z) * Mathf.Rad2Deg;

		Branch branch = go.GetComponent<Branch>();
		go.transform.SetParent(scaleBase);
		go.transform.localPosition = Vector3.zero;
		go.transform.rotation = Quaternion.Euler(0f, angle, 0f);
		branch.Initialise();
		branch.ColorMesh();
		return branch;
	}

	void GrowFallingBranch()
	{
		if (fallingBranch != null)
			fallingBranch.SetActive(false);

		Transform scaleBase = topTrunk.GetComponent<Trunk>().GetScaleBase();
		Branch branch = SpawnBranch(scaleBase);
		if (branch == null)
			return;
		branch.StartGrow(this, scaleBase, true);
		// Off the trunk (back under its pool, same pose), so it falls on its own.
		branch.Unparenting();
		fallingBranch = branch.gameObject;
		StartCoroutine(Fall(fallingBranch));
	}

	IEnumerator Fall(GameObject go)
	{
		float t = 0f;
		// FallDestroyer (or a new scene) ends the fall by clearing fallingBranch.
		while (fallingBranch == go && t < fallTime)
		{
			go.transform.position += Vector3.down * fallSpeed * Time.deltaTime;
			t += Time.deltaTime;
			yield return null;
		}
	}
	#endregion

	#region SubBranch
	/// <summary>
	/// Sub-branch plans for a parent of the given length: how many from subBranchCount, their
	/// lengths and positions as fractions of it.
	/// </summary>
	public SubBranchBuilder[] GetSubs(float parentLength)
	{
		int count = Random.Range(subBranchCount.minimum, subBranchCount.maximum + 1);
		SubBranchBuilder[] subs = new SubBranchBuilder[count];
		for (int i = 0; i < count; i++)
		{
			float dist = parentLength * Random.Range(subBranchDist.minimum, subBranchDist.maximum);
			float pos = parentLength * Random.Range(subBranchPos.minimum, subBranchPos.maximum);
			Vector2 rot = new Vector2(Random.Range(20f, 60f), Random.Range(0f, 360f));
			subs[i] = new SubBranchBuilder(dist, pos, rot);
		}
		return subs;
	}

	/// <summary>
	/// Index of the first plan not spawned yet whose position the length has reached, else -1.
	/// </summary>
	public int CheckSubs(SubBranchBuilder[] subs, float length)
	{
		for (int i = 0; i < subs.Length; i++)
		{
			if (!subs[i]._isSpawned && subs[i]._pos <= length)
				return i;
		}
		return -1;
	}

	public void GrowSubBranch(GameObject parent, SubBranchBuilder sbb, Vector3 anchorPos, int depth, Branch rootBranch)
	{
		if (subBranchPools.Length < 1)
			return;
		int idx = Random.Range(0, subBranchPools.Length);
		GameObject go = subBranchPools[idx].GetPooledObject(subBranchPrefab[idx]);
		if (go == null)
			return;

		// Tilted off the parent's direction by _rot.x to its side, spun around it by _rot.y.
		float side = sbb._isRightSide ? 1f : -1f;
		Quaternion rot = Quaternion.AngleAxis(sbb._rot.y, Vector3.forward) * Quaternion.AngleAxis(side * sbb._rot.x, Vector3.right);

		go.transform.SetParent(parent.transform);
		go.transform.position = anchorPos;
		go.transform.rotation = parent.transform.rotation * rot;

		SubBranch sb = go.GetComponent<SubBranch>();
		sb.depth = depth + 1;
		sb.bgrow = this;
		sb.rootBranch = rootBranch;
		sb.ColorMesh();
		rootBranch.AddSubBranch(sb);
		sb.StartGrow(sbb, rootBranch.baseTrunk);
	}
	#endregion

	#region Leaves
	/// <summary>
	/// Only picks the leaves of the selected trunk skin; it runs before the pools exist.
	/// </summary>
	public void SetCurrentLeaves()
	{
		int skin = GameManager.instance.selectTrunkSkin;
		bool inRange = leavesPrefab != null && skin >= 0 && skin < leavesPrefab.Length;
		currentLeavesIdx = inRange ? skin : 0;
	}

	public GameObject GetPooledLeaves()
	{
		return leavesPools[currentLeavesIdx].GetPooledObject(leavesPrefab[currentLeavesIdx]);
	}
	#endregion

	#region Deco
	/// <summary>
	/// Removes the decos of the last run and picks the skin's deco, or none.
	/// </summary>
	public void CheckDeco(int skin)
	{
		for (int i = 0; i < tempDecoList.Count; i++)
		{
			if (tempDecoList[i] != null)
				Destroy(tempDecoList[i]);
		}
		tempDecoList.Clear();

		bool inRange = decoPrefab != null && skin >= 0 && skin < decoPrefab.Length;
		currentDeco = inRange ? decoPrefab[skin] : null;
	}

	public GameObject GetCurrentDeco()
	{
		return currentDeco;
	}

	public void AddTempDecoList(GameObject deco)
	{
		tempDecoList.Add(deco);
	}

	/// <summary>
	/// At game over each deco takes the scale of the trunk it sits on.
	/// </summary>
	public void ScaleDeco()
	{
		for (int i = 0; i < tempDecoList.Count; i++)
		{
			GameObject deco = tempDecoList[i];
			if (deco != null && deco.transform.parent != null)
				deco.transform.localScale = deco.transform.parent.localScale;
		}
	}
	#endregion
}
