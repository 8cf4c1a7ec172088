using UnityEngine;

/// <summary>
/// NONE is last, so default(CollectibleRarity) is NORMAL, not NONE.
/// </summary>
public enum CollectibleRarity {NORMAL,RARE,LEGEND,NONE}
public enum CollectibleType {BRANCH_FLY,CAM_HORIZONTAL,TRUNK_VERTICAL,TRUNK_FLY}
public enum CllcBranchFlySeq {FLY_IN,LANDING,FLY_OUT}
