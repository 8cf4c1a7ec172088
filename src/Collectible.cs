using UnityEngine;

/// <summary>
/// NONE is last, so default(CollectibleRarity) is NORMAL, not NONE.
/// </summary>
public enum CollectibleRarity {NORMAL,RARE,LEGEND,NONE}
public enum CollectibleType {BRANCH_FLY,CAM_HORIZONTAL,TRUNK_VERTICAL,TRUNK_FLY}
public enum CllcBranchFlySeq {FLY_IN,LANDING,FLY_OUT}

/// <summary>
/// Sits on each collectible prefab. A term of 0 means any skin; minLv 0 and maxLv 10000 mean no bound.
/// CollectibleManager sets id to the prefab's index.
/// </summary>
public class Collectible : MonoBehaviour
{
	public int id;
	public string cllcName;
	public CollectibleRarity cRarity;
	public CollectibleType cType;
	public int budSkinTerms;
	public int trunkSkinTerms;
	public int minLv = 0;
	public int maxLv = 10000;
}
