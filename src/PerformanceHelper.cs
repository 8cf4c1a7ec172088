/*
 * SimpleRotator spins its object about the Y axis at a frame-rate-independent speed.
 * PerformanceHelper keeps a single active instance, restores the saved quality level on start, and
 * pushes that level into branch and sub-branch prefabs, their pooled objects, every active Trunk,
 * and the growth limits of bGrow. The saved choice is only the presence or absence of the
 * "LowPerformanceSet" key in PlayerPrefs. stateText shows the level and stateToggle mirrors it.
 */
using UnityEngine;using System.Collections;
using UnityEngine.UI;

public class SimpleRotator: MonoBehaviour
{
    public float speed = 10f;

    // Use this for initialization
    void Start(){
    }
    
    // Update is called once per frame
    void Update()
    {
        // With speed 10 the object turns 10 degrees per second, since the angle is scaled by the
        // frame time.
        transform.Rotate(new Vector3(0, Time.deltaTime * speed, 0));
    }
}//class SimpleRotator

public class PerformanceHelper : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the label for high performance, index 1 for low.
    /// </summary>
    private static string[] sTxt = {"High", "Low"};
    public static PerformanceHelper instance;

    public Toggle stateToggle;
    public Text stateText;

    public BranchGrow bGrow;

    public Material mat_trunk_high;
    public Material mat_trunk_low;

    public Material mat_branch_high;
    public Material mat_branch_low;

    private static Count subDepthLimit_high = new Count(1, 4);
    private static Count subBranchCount_high = new Count(1, 4);
    private static Degree subBranchDist_high = new Degree(.7f, .95f);
    private static Degree subBranchPos_high = new Degree(.6f, .95f);

    /// <summary>
    /// The low set narrows only the depth limit and sub-branch count; distance and position ranges
    /// equal the high set.
    /// </summary>
    private static Count subDepthLimit_low = new Count(1, 2);
    private static Count subBranchCount_low = new Count(1, 3);
    private static Degree subBranchDist_low = new Degree(.7f, .95f);
    private static Degree subBranchPos_low = new Degree(.6f, .95f);

    public bool _performance_low;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Destroy(this) removes only this component, so a duplicate's GameObject stays in the
            // scene.
            Destroy(this);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Only whether the key exists matters; its stored value is never read.
        bool low = PlayerPrefs.HasKey ("LowPerformanceSet");
        SetPerformance(low);
        stateToggle.isOn = low;
    }

    public bool performance_low
    {
        get { return _performance_low; }
        set
        {
            _performance_low = value;
            // Besides storing the flag, the setter updates the label and adds or removes the key
            // so the choice persists across sessions.
            if (false != value)
            {
                stateText.text = sTxt[1];
                if (false == PlayerPrefs.HasKey ("LowPerformanceSet"))
                {
                    PlayerPrefs.SetInt ("LowPerformanceSet", 0);
                }
            }
            else
            {
                stateText.text = sTxt[0];
                if (true == PlayerPrefs.HasKey ("LowPerformanceSet"))
                {
                    PlayerPrefs.DeleteKey ("LowPerformanceSet");
                }
            }
        } 
    }

    public void SetPerformance(bool isLow)
    {
        // Set through the property so the label and saved key stay in step with the level.
        performance_low = isLow;

        //branchs
        for (int i=0; i<bGrow.branchPrefab.Length; i++)
        {
            bGrow.branchPrefab[i].GetComponent<Branch>().SetPerformance(isLow);
        }

        for (int i=0; i<bGrow.subBranchPrefab.Length; i++)
        {
            bGrow.subBranchPrefab[i].GetComponent<SubBranch>().SetPerformance(isLow);
        }

        // Objects already sitting in the pools are updated along with the prefabs.
        for (int i = 0; i < bGrow.branchPools.Length; i++)
        {
            for (int j = 0; j < bGrow.branchPools[i].pooledObjects.Count; j++)
            {
                bGrow.branchPools[i].pooledObjects[j].GetComponent<Branch>().SetPerformance(isLow);
            }
        }

        for (int i = 0; i < bGrow.subBranchPools.Length; i++)
        {
            for (int j = 0; j < bGrow.subBranchPools[i].pooledObjects.Count; j++)
            {
                bGrow.subBranchPools[i].pooledObjects[j].GetComponent<SubBranch>().SetPerformance(isLow);
            }
        }

        // FindObjectsOfType returns only active objects, so an inactive trunk keeps its previous
        // setting.
        Trunk[] trunks = FindObjectsOfType<Trunk>();
        for (int i = 0; i < trunks.Length; i++)
        {
            trunks[i].SetPerformance(isLow);
        }

        //growers setup
        if (isLow)
        {
            bGrow.subDepthLimit = subDepthLimit_low;
            bGrow.subBranchCount = subBranchCount_low;
            bGrow.subBranchDist = subBranchDist_low;
            bGrow.subBranchPos = subBranchPos_low;
        }
        else
        {
            bGrow.subDepthLimit = subDepthLimit_high;
            bGrow.subBranchCount = subBranchCount_high;
            bGrow.subBranchDist = subBranchDist_high;
            bGrow.subBranchPos = subBranchPos_high;
        }
        return;
    }
}//class PerfomanceHelper
