/*
 * One pooled trunk segment. Awake caches the main and LOD mesh renderers and filters plus two
 * scale-base transforms. DelayGrow plays a "Grow" trigger and places a randomly chosen pooled
 * appearance effect just below the segment. SetScaleBase turns the Animator off and derives a
 * scale from the game level and the pooling size, widening the trunk model past level 25 and
 * scaling the branch base and the leaves. ResetTrunk detaches and deactivates the attached Branch
 * and restores the scales, and OnEnable turns the Animator back on for reuse.
 */
using UnityEngine;


public class Trunk : MonoBehaviour
{
    public Branch childBranch;
    MeshRenderer mr;
    MeshFilter mf;
    MeshRenderer lodmr;
    MeshFilter lodmf;
    Vector3 orgScale;
    Animator anim;
    int choiceIdx;
    GameObject tGo, pooledGo;

    /// <summary>
    /// 새로운 씬에서는 트렁크 모델이 아닌 상위 오브젝트의 스케일을 조작(트렁크 스케일에 따라 떨림 현상 방지)
    /// </summary>
    Transform trunkScaleBase;
    /// <summary>
    /// The "ScaleBase" child, handed out by GetScaleBase and scaled uniformly by SetScaleBase.
    /// </summary>
    Transform branchScaleBase;

    void Awake()
    {
        mr = transform.Find("TrunkModel/TrunkMesh").GetComponent<MeshRenderer>();
        mf = transform.Find("TrunkModel/TrunkMesh").GetComponent<MeshFilter>();
        lodmr = transform.Find("TrunkModel/lodMesh").GetComponent<MeshRenderer>();
        lodmf = transform.Find("TrunkModel/lodMesh").GetComponent<MeshFilter>();
        anim = GetComponent<Animator>();
        orgScale = transform.localScale;
        trunkScaleBase = transform.Find("TrunkModel");
        branchScaleBase = transform.Find("ScaleBase");
    }

    void OnEnable()
    {
        anim.enabled = true;
    }

    /// <summary>
    /// Re-enables both renderers, so a segment hidden through SetRender shows again when it is
    /// reused.
    /// </summary>
    void OnDisable()
    {
        mr.enabled = true;
        lodmr.enabled = true;
    }

    public void SetChildBranch(Branch branch)
    {
        childBranch = branch;
    }

    public void GrowAnim(float time)
    {
        DelayGrow();
    }


    void DelayGrow()
    {
        anim.SetTrigger("Grow");

        // The index selects from both the effects array and the pools array, so they must line up
        // and have the same length.
        choiceIdx = Random.Range(0, GameManager.instance.trnkApprEffects.Length);
        tGo = GameManager.instance.trnkApprEffects[choiceIdx];
        pooledGo = GameManager.instance.trunkEffectPools[choiceIdx].GetPooledObject(tGo);
        pooledGo.SetActive(true);
        // Moves the effect 0.49 below the segment's local position and keeps x and z.
        pooledGo.transform.localPosition = new Vector3(transform.localPosition.x,
            transform.localPosition.y - 0.49f, transform.localPosition.z);
    }

    public void ResetTrunk()
    {
        if (childBranch != null)
        {
            // The child is cleared and unparented before Initialise and deactivation, so its
            // pieces do not stay attached to this trunk.
            childBranch.ClearChild();
            childBranch.Unparenting();
            childBranch.Initialise();
            childBranch.gameObject.SetActive(false);
            childBranch = null;
        }
        transform.localScale = orgScale;
        trunkScaleBase.localScale = Vector3.one;
        branchScaleBase.localScale = Vector3.one;
    }

    public void SetRender(bool show)
    {
        mr.enabled = show;
    }

    public Transform GetScaleBase()
    {
        return branchScaleBase;
    }
    public void SetScaleBase(float scaleFactor)
    {
        // Only OnEnable turns the Animator back on, so it stays off until the segment is
        // re-enabled.
        anim.enabled = false;

        Vector3 vtr = Vector3.one;

        int poolingSize = GameManager.instance.trunkPoolingSize;
        float halfSize = poolingSize / 2f;

        int gameLevel = GameManager.instance.level;

        // The level is capped at the pooling size, so the scale stops changing beyond it.
        if (gameLevel > poolingSize)
        {
            gameLevel = poolingSize;
        }

        // With pooling size 20 (half 10): level 4 gives -6, driver 0.6, scale Lerp(f, 1, 0.6);
        // level 15 gives 5, scale 1.5f; level 30 is capped to 20, giving 2f. The int cast
        // truncates toward zero.
        int levelToPosition = (int)(gameLevel - halfSize);

        float calculatedScale;


        if (levelToPosition < 1)
        {
            float driver = (Mathf.Abs(levelToPosition) / halfSize);
            calculatedScale = Mathf.Lerp(scaleFactor, 1f, driver);
        }
        else
        {

            float driver = (Mathf.Abs(levelToPosition) / halfSize) + 1f;

            calculatedScale = driver * scaleFactor;
        }

        // Uses the capped level, so this branch never runs when the pooling size is 25 or less;
        // the width is limited to 1.5 and y stays 1.
        if (gameLevel > 25)
        {
            float trunkWidthScale = calculatedScale;
            if (calculatedScale > 1.5f)
            {
                trunkWidthScale = 1.5f;
            }
            vtr = Vector3.one;
            vtr.x = trunkWidthScale;
            vtr.z = trunkWidthScale;
            trunkScaleBase.localScale = vtr;
        }


        Vector3 lScale = new Vector3(calculatedScale, calculatedScale, calculatedScale);
        branchScaleBase.localScale = lScale;

        if (childBranch != null)
        {
            // The leaves get the same factor as the branch base.
            childBranch.SetLeavesScale(calculatedScale);
        }
    }

    public void ColorMesh(bool setBG)
    {
        GameManager.instance.ColorMesh(transform, mf, setBG);
        // Only the main mesh receives setBG; the LOD mesh always gets false.
        GameManager.instance.ColorMesh(transform, lodmf, false);
    }

    public void SetPerformance(bool isLow)
    {
        MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
        Material mat;
        if (isLow)
        {
            mat = PerformanceHelper.instance.mat_trunk_low;
        }
        else
        {
            mat = PerformanceHelper.instance.mat_trunk_high;
        }
        for (int i = 0; i < mrs.Length; i++)
        {
            mrs[i].material = mat;
        }
    }
}
