/*
 * A pooled branch segment that grows by stretching its local z scale every frame until it reaches
 * its planned length, growing child branches from the plans it got from its BranchGrow as its
 * length passes them. When growth ends it reparents to the given trunk and may, by chance, attach
 * a pooled leaf particle effect and an instantiated decoration at its anchor, tinted or chosen
 * according to the selected trunk skin. SubBranchBuilder is the serializable plan for one branch:
 * length, position, rotation, side and a spawned flag. Initialise restores the scale captured in
 * Awake and clears bgrow, so bgrow must be assigned again before StartGrow is called on a branch
 * within the depth limit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SubBranchBuilder
{
    public bool _isSpawned;
    public bool _isRightSide;
    public float _dist;
    public float _pos;
    public Vector2 _rot;

    public SubBranchBuilder(float dist, float pos, Vector2 rot)
    {
        _isSpawned = false;
        // Each plan picks its side with even odds.
        _isRightSide = (Random.value < 0.5f) ? true : false;
        _dist = dist;
        _pos = pos;
        _rot = rot;
    }



}

public class SubBranch : MonoBehaviour
{
    public Transform orgParent;
    /// <summary>
    /// Initialise restores this value on x and y and sets z to 1.
    /// </summary>
    float orgSizeFactor;
    public BranchGrow bgrow;
    public Transform anchor;
    public Branch rootBranch;

    public int depth;

    public MeshFilter mf;
    MeshFilter lodmf;


    int subBCount = 0;
    SubBranchBuilder[] subs;
    SubBranchBuilder tBranch;

    GameObject sBranch, leave;

    int choiceIdx;
    Vector3 sVtr;
    SubBranch sBranchScript;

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
    }

    public void Unparenting()
    {
        transform.SetParent(orgParent);
    }

    public void StartGrow(SubBranchBuilder sBB, Transform baseTrunk)
    {
        // Branches deeper than the root's limit get no sub-branch plans, which stops further
        // nesting.
        if (depth <= rootBranch.depthLimit)
        {
            subs = bgrow.GetSubs(sBB._dist);
        }
        else
        {
            // A pooled branch drops the plans of its earlier use.
            subs = null;
        }

        // Thickness shrinks with depth: depth 1 gives (0.8, 0.8 to 0.82, 0.2), and depth 2 gives
        // (0.4, 0.4 to 0.42, 0.1).
        sVtr = new Vector3(0.8f / depth, 0.8f / depth + Random.Range(0, 0.02f), 0.2f / depth);
        transform.localScale = sVtr;


        StartCoroutine(SmoothGrow(sBB._dist, baseTrunk));
    }

    public IEnumerator SmoothGrow(float remainDist, Transform baseTrunk)
    {
        // z grows by growSpeed per second from 0.2/depth; with length 1, growSpeed 0.5 and depth
        // 1, growth takes about 1.6 seconds.
        while (remainDist >= transform.localScale.z)
        {
            Vector3 vtr = transform.localScale;
            vtr.z += rootBranch.growSpeed * Time.deltaTime;
            transform.localScale = vtr;



            if (subs != null)
            {
                // CheckSubs returns -1 when no plan is chosen at this length.
                choiceIdx = bgrow.CheckSubs(subs, vtr.z);

                if (choiceIdx != -1)
                {
                    // The plan is flagged in the shared array before GrowSubBranch receives this
                    // branch, its anchor position and its depth.
                    subs[choiceIdx]._isSpawned = true;
                    bgrow.GrowSubBranch(this.gameObject, subs[choiceIdx], anchor.position, depth, rootBranch);
                }
            }


            yield return null;
        }

        // Reparenting happens only after growth finishes.
        transform.SetParent(baseTrunk);

        // The leaf chance rises with depth: 20% at depth 1 and certain at depth 5; skin 24 drops
        // it to 5% per depth.
        float spawnLeavesRate = 0.2f * depth;

        if (GameManager.instance.selectTrunkSkin == 24) spawnLeavesRate = 0.05f * depth;

        if (Random.value < spawnLeavesRate)
        {
            leave = bgrow.GetPooledLeaves();
            ParticleSystem ps = leave.GetComponent<ParticleSystem>();
            Color tCol = rootBranch.branchColor;
            // The random alpha only applies in the default case below.
            tCol.a = Random.Range(0.5f, 1f);

            switch (GameManager.instance.selectTrunkSkin)
            {
                case 13:
                    //setting snow effect
                    ps.startColor = Color.white * Color.gray; break;
                case 16:
                case 17:
                    ps.startColor = Color.gray; break;
                case 24:
                    ps.startColor = GameManager.instance.clrm.candleColor; break;
                case 29:
                    // Color multiplication is per channel including alpha, so red and alpha both
                    // come out between 0.8 and 1.
                    ps.startColor = Color.red * (Color.white * Random.Range(0.8f, 1f)); break;
                default:
                    ps.startColor = tCol; break;
            }

            leave.transform.position = anchor.position;
            leave.transform.SetParent(baseTrunk);
            leave.transform.localScale = Vector3.one;
            leave.transform.localRotation = Random.rotation;
            rootBranch.AddLeaves(leave);
        }

        GameObject deco = bgrow.GetCurrentDeco();
        if (deco != null)
        {
            // Decorations appear 6% of the time for skins 13 and 17 and 3% otherwise, each with a
            // random yaw.
            float randThreshold = 0f;
            switch (GameManager.instance.selectTrunkSkin)
            {
                case 13:
                case 17:
                    randThreshold = 0.06f;
                    break;
                default:
                    randThreshold = 0.03f;
                    break;
            }
            if (Random.value < randThreshold)
            {
                GameObject decoInstance = Instantiate(deco, anchor.position, Quaternion.Euler(0f, Random.Range(0, 360), 0f)) as GameObject;
                // The instance is registered with BranchGrow's temporary list before being
                // parented to the trunk.
                bgrow.AddTempDecoList(decoInstance);
                decoInstance.transform.SetParent(baseTrunk);
            }

        }
    }

    public void ColorMesh()
    {
        GameManager.instance.ColorMesh(transform, mf, rootBranch.branchColor);
        GameManager.instance.ColorMesh(transform, lodmf, rootBranch.branchColor);
    }

    public void SetPerformance(bool isLow)
    {
        // Collects every MeshRenderer on this object and its children at call time, and gives each
        // one the same material.
        MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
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
