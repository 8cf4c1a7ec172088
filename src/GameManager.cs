/*
 * Runs one round of the tree-climbing game from a single scene-wide instance. Awake builds the
 * object pools and reads the save file, Start plays the intro that sets up a fresh scene,
 * GameStart moves into RUNTIME, and each successful grow calls Score. Score pulls pooled trunk
 * pieces to the top of the stack, moves the camera target up and pays gems for clean-hit combos.
 * FailGrow schedules GameOver, which records bests, rescales the trunk, recolors the background
 * and saves. Writing gState always runs SetState, and Update reads that state to gate touch input
 * and the camera spin. Progress, skins and purchases round-trip as JSON through SaveData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using System.IO;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake by the first instance; any later instance destroys its own GameObject, so other
    /// scripts reach the shared run state through this field.
    /// </summary>
    public static GameManager instance;
    public BranchGrow branchGrow;
    public EnergyManager em;
    public BgParticleManager bgPm;
    public SkinManager skinm;
    public CollectibleManager cllcm;
    public ColorManager clrm;
    public EndingTrunkSizer trunkSizer;
    public Purchaser purchase;
    public Chaser chaser;

    //Basic
    [SerializeField]
    GameState _gState;
    /// <summary>
    /// Every assignment calls SetState, even when the value is unchanged, so writing the same state
    /// again still resets time scale, frame rate and panels.
    /// </summary>
    public GameState gState
    {
        get { return _gState; }
        set
        {
            _gState = value;
            SetState(_gState);
        }
    }
    public int level = 1;            //Current level of game.
    static int increment = 10;               //for Budy to go grown bigger on its 10 level growth. after 10 it would change branch.
    /// <summary>
    /// Any nonzero assignment shows "+N", where N is the change from the old value; setting 12 over
    /// 10 shows "+2". Assigning 0, as InitialiseScene does, only refreshes the label. The label is
    /// written after _score is stored, so it shows the new value.
    /// </summary>
    public int score
    {
        get { return _score; }
        set
        {
            if (value != 0)
            {
                scoreAnimText.text = string.Format("+{0}", value - _score);
                scoreAnim.SetTrigger("Score");
            }
            _score = value;
            lvText.text = string.Format("{0}", score);
        }
    }                //Score to count Level. every check should be made against this value.
    public int _score;
    int bestScore;
    public int _gem;
    /// <summary>
    /// The change from the old value goes into thisTryGemIncome whatever its sign, so gems spent
    /// during a try lower that total. Only a positive change plays the sound and the "+N" popup.
    /// Start assigns gem to itself: the change is 0, so only the label updates.
    /// </summary>
    public int gem
    {
        set
        {
            currentGemIncome = value - _gem;
            _gem = value;
            gemText.text = string.Format("{0}", _gem);
            thisTryGemIncome += currentGemIncome;
            if (currentGemIncome > 0)
            {
                AudioManager.instance.PlayGetGem();
                ShowCurrentGem(currentGemIncome);
            }
        }
        get { return _gem; }
    }
    int currentGemIncome;
    int thisTryGemIncome;
    int _cleanHitCombo;
    /// <summary>
    /// The panel shows only from 2 upward. The text ends in "!" below 5, "!!" from 5 and "!!!" from
    /// 10. Score increments this before it updates the best values, so the badges compare against
    /// the bests from before this hit. For example, an all-time best of 4 and a new combo of 5
    /// lights the all-time badge.
    /// </summary>
    int cleanHitCombo
    {
        set
        {
            _cleanHitCombo = value;

            bool isShow = value > 1;
            cleanHitComboPanel.SetActive(isShow);
            if (isShow)
            {
                string comboText;
                if (value >= 10)
                    comboText = "X{0}!!!";
                else if (value >= 5)
                    comboText = "X{0}!!";
                else
                    comboText = "X{0}!";
                cleanHitComboText.text = string.Format(comboText, cleanHitCombo);
                cleanHitComboAnim.SetTrigger("Combo");
                if (cleanHitCombo > TotalBestCombo)
                {
                    allBestComboImg.SetActive(true);
                    crntBestComboImg.SetActive(false);
                }
                else if (cleanHitCombo > crntBestCombo)
                {
                    allBestComboImg.SetActive(false);
                    crntBestComboImg.SetActive(true);
                }
                else
                {
                    allBestComboImg.SetActive(false);
                    crntBestComboImg.SetActive(false);
                }

                // Each achievement fires only at exactly 3, 5 or 10, so a combo must pass through
                // that value to earn it.
                if (cleanHitCombo == 3)
                    GPGSManager.instance.DoAchievementCombo(0);
                else if (cleanHitCombo == 5)
                    GPGSManager.instance.DoAchievementCombo(1);
                else if (cleanHitCombo == 10)
                    GPGSManager.instance.DoAchievementCombo(2);
            }

        }
        get { return _cleanHitCombo; }
    }
    /// <summary>
    /// TotalBestCombo is saved as bestCombo. crntBestCombo is cleared in GameStart, so it holds the
    /// best combo of the current try only.
    /// </summary>
    int TotalBestCombo;
    int crntBestCombo;

    /// <summary>
    /// Used by the skin getters whenever the stored selection is 0. They are rerolled from owned
    /// skins by SetRandSkin and RefreshRandomSkin.
    /// </summary>
    int randTrunkSkin = 1;
    int randBudSkin = 1;
    int randBobbleSkin = 1;

    /// <summary>
    /// used only for random skin
    /// </summary>
    /// <returns></returns>
    public int selectTrunkSkin
    {
        // A stored 0 means random, so the rolled randTrunkSkin is returned in its place.
        get
        {
            if (_selectTrunkSkin == 0)
            {
                return randTrunkSkin;
            }
            else
                return _selectTrunkSkin;
        }
        set
        {
            // Assigning 0 first rolls a new random skin. The particle, trunk-sizer and leaves
            // calls still receive the stored value, which is 0 in that case. bgPm and branchGrow
            // are skipped when null, but trunkSizer is called unconditionally, so it must be
            // assigned before Load runs in Awake.
            if (value == 0)
                SetRandSkin(SkinType.TRUNK);

            _selectTrunkSkin = value;
            if (bgPm != null)
                bgPm.SetBgParticle(_selectTrunkSkin);
            if (branchGrow != null)
                branchGrow.SetCurrentLeaves();

            trunkSizer.SetTrunkScaleParts(_selectTrunkSkin);
            isReserveShareCapture = true;
        }
    }
    int _selectTrunkSkin;
    /// <summary>
    /// Set to true on every trunk skin assignment. Nothing in this class clears it.
    /// </summary>
    public bool isReserveShareCapture = false;
    /// <summary>
    /// While true, SnapData leaves the trunk selection at its default of 0, which reloads as
    /// random. Outro sets it back to skin 1 once the trial is no longer ongoing.
    /// </summary>
    public bool isInFreeTrySkin = false;

    public int selectBudSkin
    {
        get
        {
            return (_selectBudSkin == 0) ? randBudSkin : _selectBudSkin;
        }
        set
        {
            if (value == 0)
                SetRandSkin(SkinType.BUD);

            _selectBudSkin = value;
        }
    }
    int _selectBudSkin;

    public int selectBobbleSkin
    {
        get
        {
            return (_selectBobbleSkin == 0) ? randBobbleSkin : _selectBobbleSkin;
        }
        set
        {
            if (value == 0)
                SetRandSkin(SkinType.BOBBLE);

            _selectBobbleSkin = value;
        }
    }
    int _selectBobbleSkin;

    /// <summary>
    /// Ownership flags indexed by skin number. ValidateLoadedData sizes the lists to the
    /// SkinManager toggle counts and marks indexes 0 and 1 owned by default.
    /// </summary>
    public List<bool> trunkCollect;
    public List<bool> budCollect;
    public List<bool> collCollect;
    public List<bool> bobbleCollect;
    public List<bool> packageCollect;
    bool isNoAdPurchased;
    public bool noAdPurchased { get { return isNoAdPurchased; } }

    //GameStateObject
    public Text lvText;
    public Button startButton;
    public Animator scoreAnim;
    Text scoreAnimText;
    public GameObject bestScorePanel;
    public Text bestScoreText;
    public GameObject bestScoreIcon;
    bool isBeatBest;
    string bestScoreDesc;
    public Animator gemAnim;
    RectTransform gemRect;
    public RectTransform CanvasRect;
    public Text gemText;
    public Text currentGemText;
    Animator currentGemAnim;
    public GameObject cleanHitComboPanel;
    public Text cleanHitComboText;
    public Animator cleanHitComboAnim;
    public GameObject allBestComboImg;
    public GameObject crntBestComboImg;
    public GameObject mainPanel;
    public GameObject runtimePanel;
    public GameObject runtimeTextPanel;
    Animator runtimeTextAnim;
    public GameObject menuPanel;
    public GameObject endPanel;
    public GameObject blockPanel;
    public GameObject capturePanel;
    /// <summary>
    /// Incremented in GameStart and not stored in SaveData. InitialiseScene compares it against
    /// fixed thresholds to decide which promotional panels to show.
    /// </summary>
    public int tryCount;
    public bool isTutorial;
    //CamParts
    float camDefaultSize;
    float camDefaultHeight;
    public GameObject marker;
    public Animator growAnim;
    public Animator lineAnim;
    public GameObject camTarget;     //Camera Movement controller
    public CamFocus camTargetFocus;
    public Quaternion targetRot;    //Camera horizontal rotation
    public float hrzntlVal;
    public float camRotateSpeed = 1f;   //camera rotation speed near 300 is good
    public float camRotDamping = 1f;
    public float Rotation_Friction;
    Vector3 camtargetDefaultRot;
    public GradientBase gb;

    public float touchSensibility = 0.1f;
    public float touchMulti = 10f;
    /// <summary>
    /// A negative x marks that no swipe has started. The Ended phase puts x back to -1.
    /// </summary>
    Vector2 touchOrigin = -Vector2.one;
    bool isClicked;

    //TrunkPartsPrefabs
    public int trunkCount;
    public int trunkPoolingSize = 50;
    public Transform trunkRoot;
    public GameObject[] trunks;
    public GameObject[] spawnTrunks;
    Trunk[] trunkScripts;
    /// <summary>
    /// One pool per entry in trunks, created in Awake. The slot index matches the prefab index.
    /// </summary>
    ObjectPool[] trunkPools;  //each prefab will have each object pool. Instantiated as dictionary values by prefab as key.
    /// <summary>
    /// Ring index into spawnTrunks that marks the lowest piece, which is the next one to recycle.
    /// It starts at trunkPoolingSize - 1 and steps down, wrapping, once for each added trunk. With
    /// a pool of 50, adding 3 pieces moves it from 49 to 46.
    /// </summary>
    int trunkSpawnBottomIdx;
    public float trunkMoveTime = 1f;
    /// <summary>
    /// Used as units per second in SmoothMovement. A trunkMoveTime of 0.5 gives 2 units per second.
    /// </summary>
    float inverseMoveTime;
    Trunk tTrunk;

    public GameObject[] trnkApprEffects;
    public ObjectPool[] trunkEffectPools;//each prefab will have each object pool. Instantiated as dictionary values by prefab as key.

    /// <summary>
    /// The smallest gap, in degrees around the hue circle, that GetRandHueOverLastHue accepts
    /// between two hues.
    /// </summary>
    int hueMinDist = 60;
    public int chaserDist;
    /// <summary>
    /// Set to chaserDist + 1 in Awake. Pieces spawned at y of -firstGroundIdx or lower start
    /// unrendered, and SetLevel and GameOver use the value to choose which slots to hide.
    /// </summary>
    int firstGroundIdx;
    int lastHue;
    int bgStep;

    public Color gameMainColor;

    //MoveObject Values.
    public Transform target;          //target of the camera. causing camera to follow upward and downward. Alos acutal trunk movement executer.
    public float speed;         //Speed of camera movement.

    public GameObject pigeonPrefab;
    GameObject currentPigeon;

    public GameObject tutorialTap;
    public DateTime freeGiftTimeStamp;
    bool is1StGiftGet;

    int choiceIdx;
    int differ;
    Vector3 vtr2;
    Vector3 growInitVtr;
    Vector3 tVtr;

    GameObject tGo;
    GameObject fGiftPanel;
    static string candlePath = "Prefabs/CandlePanel";
    static string sewolPath = "Prefabs/SewolPanel";
    GameObject pooledGo;
    Transform tTr;
    float scaleFactor;
    #region Initialization
    /// <summary>
    /// Schedules a local push notification only when the app goes to the background, not when it
    /// resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            LocalPushManager.Instance.DoLocalPush();
        }
    }

    /// <summary>
    /// The order matters. Camera defaults and pools are captured before Load, because Load runs the
    /// skin setters, which reach bgPm, branchGrow and trunkSizer.
    /// </summary>
    void Awake()
    {

        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        camDefaultSize = Camera.main.orthographicSize;
        camDefaultHeight = Camera.main.transform.localPosition.y;
        camTargetFocus = camTarget.GetComponent<CamFocus>();
        scoreAnimText = scoreAnim.GetComponent<Text>();
        currentGemAnim = currentGemText.GetComponent<Animator>();
        runtimeTextAnim = runtimeTextPanel.GetComponent<Animator>();
        gemRect = gemAnim.GetComponent<RectTransform>();
        purchase = GetComponent<Purchaser>();
        //SpeedCorrection
        inverseMoveTime = 1f / trunkMoveTime;

        if (clrm == null)
        {
            clrm = FindObjectOfType<ColorManager>();
        }
        // This runs before Load, so the stored trunk selection is still 0 and the getter returns
        // randTrunkSkin, which starts at 1.
        gameMainColor = clrm.GetMainColor(selectTrunkSkin);

        trunkPools = InitPools(trunks, trunkRoot, trunkPoolingSize);
        trunkEffectPools = InitPools(trnkApprEffects, trunkRoot, 5);
        firstGroundIdx = chaserDist + 1;
        Load();
    }



    /// <summary>
    /// Returns null for an empty prefab array. Otherwise it loads one "Prefabs/ObjectPool" object
    /// per prefab from Resources, parents it under parentT and fills it to size copies of that
    /// prefab. Trunk pools get trunkPoolingSize copies and effect pools get 5.
    /// </summary>
    public ObjectPool[] InitPools(GameObject[] prefabs, Transform parentT, int size)
    {
        if (prefabs.Length < 1)
        {
            return null;
        }
        else
        {
            ObjectPool[] pools = new ObjectPool[prefabs.Length];
            for (int i = 0; i < pools.Length; i++)
            {
                GameObject poolGo = Instantiate(Resources.Load("Prefabs/ObjectPool"), transform.position, transform.rotation) as GameObject;
                poolGo.transform.SetParent(parentT);
                pools[i] = poolGo.GetComponent<ObjectPool>();
                pools[i].InitializePool(prefabs[i], size);
            }
            return pools;
        }
    }

    /// <summary>
    /// Intro calls InitialiseScene, so the first scene is ready before the gem label refresh below.
    /// </summary>
    void Start()
    {

        Intro();  //This is intro. After intro the game Initialise. Should be refactored soon.
        gem = gem; //one for Update the label on awake.

        hrzntlVal = camTarget.transform.rotation.eulerAngles.y;

    }

    /// <summary>
    /// The back key is handled on its own and ends the frame early. Touches are ignored in PAUSE
    /// and START. A horizontal swipe outside RUNTIME turns the camera by a fixed ±1 per frame.
    /// Otherwise a per-state idle spin applies, and the spin is skipped when the amount is 0.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))  //-------------------------------------------- ESC PART____-----------
        {
            EscapeControl();
            return;
        }
        //Camera Rotation at start Aka: CameraMovement()
        isClicked = false;
        float nudgeDegree = 0;
        if (Input.touchCount > 0 && gState != GameState.PAUSE && gState != GameState.START)
        {
            var touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                if (gState != GameState.RUNTIME)
                {
                    touchOrigin = touch.position;
                }
                // A tap is ignored while GameOver is pending from FailGrow, so the 1.5 second
                // delay cannot start another grow.
                if (!IsInvoking("GameOver"))
                {
                    isClicked = true;
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (gState != GameState.RUNTIME)
                {
                    Vector2 touchEnd = touch.position;
                    float x = touchEnd.x - touchOrigin.x;
                    float y = touchEnd.y - touchOrigin.y;
                    if (Mathf.Abs(x) > Mathf.Abs(y))
                        nudgeDegree = x > 0 ? 1f : -1f;
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if (touchOrigin.x >= 0)
                {
                    touchOrigin.x = -1;
                    nudgeDegree = 0;
                }
            }
        }
        // A switch matches labels regardless of their order, so CAPTURE gets 0 even though it
        // follows default. END and any other unlisted state spin at 0.3.
        if (nudgeDegree == 0)
        {
            switch (gState)
            {
                case GameState.START:
                    nudgeDegree = 0.1f;
                    break;
                case GameState.RUNTIME:
                    nudgeDegree = 0.05f;
                    break;
                case GameState.PAUSE:
                    nudgeDegree = 0;
                    break;
                default:
                    nudgeDegree = 0.3f;
                    break;
                case GameState.CAPTURE:
                    nudgeDegree = 0;
                    break;

            }
        }
        if (nudgeDegree != 0)
        {
            hrzntlVal += nudgeDegree * camRotateSpeed * Rotation_Friction;
            // The angle is wrapped into 0 to 360. In START, with a camRotateSpeed of 1 and a
            // Rotation_Friction of 2, it grows by 0.2 degrees per frame.
            hrzntlVal = Mathf.Repeat(hrzntlVal, 360);
            targetRot = Quaternion.Euler(0, hrzntlVal, 0);
        }
        // Slerp by camRotDamping times deltaTime eases the rotation toward targetRot rather than
        // snapping to it.
        if (Quaternion.Angle(targetRot, camTarget.transform.rotation) > float.Epsilon)
        {
            camTarget.transform.rotation = Quaternion.Slerp(camTarget.transform.rotation, targetRot, camRotDamping * Time.deltaTime);//damping of climibing motion
        }
        // During a tutorial, taps start a grow only while TutorialManager allows tapping.
        if (isClicked && gState == GameState.RUNTIME)
        {
            if (TutorialManager.instance != null)
            {
                if (TutorialManager.instance.tutoCanTap)
                    branchGrow.StartGrow();
            }
            else
                branchGrow.StartGrow();
        }

    }  //-------------------RUNTIME PART______

    /// <summary>
    /// Runs after Update's rotation. The camera target moves toward target by at most speed times
    /// deltaTime per frame, so a large jump in level is followed gradually.
    /// </summary>
    void LateUpdate()
    {
        //Itiration of chaser
        //Step setter
        float step = speed * Time.deltaTime;
        camTarget.transform.position = Vector3.MoveTowards(camTarget.transform.position, target.position, step);
    }

    void SetState(GameState gs)
    {
        // Time scale is reset on every change, so leaving PAUSE restores normal speed.
        // fixedDeltaTime is then scaled with it, which makes it 0 while paused.
        Time.timeScale = 1;
        int targetFPS = 30;
        switch (gs)
        {
            case GameState.START:
                mainPanel.SetActive(true);
                runtimePanel.SetActive(false);
                endPanel.SetActive(false);
                bestScorePanel.SetActive(false);
                break;
            case GameState.RUNTIME:
                mainPanel.SetActive(false);
                runtimePanel.SetActive(true);
                UIManager.instance.pausePanel.SetActive(false);
                UIManager.instance.resumePanel.SetActive(false);
                UIManager.instance.pauseButton.interactable = true;
                // RUNTIME is the only state that asks for 60 fps. Every other state uses 30.
                targetFPS = 60;
                break;
            case GameState.PAUSE:
                Time.timeScale = 0f;
                break;
            case GameState.END:
                UIManager.instance.pauseButton.interactable = false;
                blockPanel.gameObject.SetActive(false);
                endPanel.SetActive(true);
                bestScorePanel.SetActive(true);
                capturePanel.SetActive(false);

                runtimeTextPanel.SetActive(true);
                runtimeTextAnim.SetTrigger("Appear");
                break;
            case GameState.CAPTURE:
                endPanel.SetActive(false);
                capturePanel.SetActive(true);
                UIManager.instance.rtTextToggle.isOn = true;
                break;
        }
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
        Application.targetFrameRate = targetFPS;
    }

    /// <summary>
    /// The back key does nothing in RUNTIME, returns from CAPTURE to END, and quits the app for any
    /// state not listed here.
    /// </summary>
    void EscapeControl()
    {
        switch (gState)
        {
            case GameState.START:
                UIManager.instance.EscapeControl(gState);
                break;
            case GameState.RUNTIME:
                break;
            case GameState.PAUSE:
                UIManager.instance.EscapeControl(gState);
                break;
            case GameState.END:
                UIManager.instance.EscapeControl(gState);
                break;
            case GameState.CAPTURE:
                gState = GameState.END;
                break;
            default:
                Application.Quit();
                break;
        }
    }
    #endregion
    void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Moves count pieces from the bottom of the ring to the top of the stack, at the Bud's x and
    /// z. y is counted from the trunk count before the add: with trunkCount 5 and count 2 they land
    /// at y 6 and 7, and trunkCount becomes 7. Only the last piece is colored as the top. Each
    /// piece starts its grow animation 0.4 later than the one before. Returns the top piece, or
    /// this transform when count is 0.
    /// </summary>
    Transform AddTrunk(int count, bool isInit = false)
    {
        Vector3 bPos = Bud.instance.gameObject.transform.position;
        Transform inScaleTarget = transform;
        for (int i = 0; i < count; i++)
        {
            tGo = spawnTrunks[trunkSpawnBottomIdx];
            tGo.SetActive(true);
            Trunk trnk = tGo.GetComponent<Trunk>();
            trnk.ResetTrunk();
            trnk.SetRender(true);


            bPos.y = i + trunkCount + 1;

            tGo.transform.localPosition = bPos;

            trunkSpawnBottomIdx--;
            trunkSpawnBottomIdx = (int)Mathf.Repeat(trunkSpawnBottomIdx, trunkPoolingSize);
            trnk.ColorMesh(i + 1 == count);

            if (i + 1 == count)
                inScaleTarget = tGo.transform;
            trnk.GrowAnim((0.4f * i) + 0.3f);

        }

        // Score callers pass isInit as false, so the score goes up by the number of pieces added.
        if (!isInit)
            score += count;


        trunkCount += count;

        return inScaleTarget;
    }

    /// <summary>
    /// Deactivates the previous pieces, then fills fresh arrays from the first prefab's pool. Slot
    /// i sits at y = -i, so slot 0 is the top and the one colored as the top. Slots at
    /// -firstGroundIdx or lower are not rendered. Resets the trunk count, the ring index and the
    /// camera target position, and returns slot 0 for branchGrow.Initialise.
    /// </summary>
    public Transform InitialiseSpanwTrunks()
    {
        camTarget.transform.position = Vector3.zero;
        trunkCount = 0;
        trunkSpawnBottomIdx = trunkPoolingSize - 1;
        // trunkScripts is filled in the same loop as spawnTrunks, so whenever a previous run
        // exists its scripts line up index for index.
        if (spawnTrunks != null)
        {
            for (int i = 0; i < spawnTrunks.Length; i++)
            {
                trunkScripts[i].ResetTrunk();
                spawnTrunks[i].SetActive(false);
            }
        }

        spawnTrunks = new GameObject[trunkPoolingSize];
        trunkScripts = new Trunk[trunkPoolingSize];
        tVtr = Vector3.zero;
        for (int i = 0; i < trunkPoolingSize; i++)
        {
            choiceIdx = UnityEngine.Random.Range(0, trunks.Length);
            choiceIdx = 0;
            tGo = trunks[choiceIdx];//- - - -- - - - - no random selection to prevent banner hide

            pooledGo = trunkPools[choiceIdx].GetPooledObject(tGo);
            pooledGo.SetActive(true);
            tVtr.y = -1 * i;
            tTrunk = pooledGo.GetComponent<Trunk>();
            if (tVtr.y <= -1 * firstGroundIdx)
            {
                tTrunk.SetRender(false);
            }
            pooledGo.transform.localPosition = tVtr;
            spawnTrunks[i] = pooledGo;
            trunkScripts[i] = tTrunk;
            tTrunk.ColorMesh(i == 0);
        }

        return spawnTrunks[0].transform;
    }

    /// <summary>
    /// Gives each active piece a scale from its ring distance above the lowest slot. With a pool of
    /// 50 and a bottom index of 46, slot 47 gets 1, slot 10 gets 14 and slot 46 itself gets 50.
    /// ediff is the smaller of trunkCount + chaserDist and the pool size.
    /// </summary>
    void GameOverTrunkScaling()
    {
        int ediff = trunkCount + chaserDist < trunkPoolingSize ? trunkCount + chaserDist : trunkPoolingSize;
        for (int i = 0; i < trunkScripts.Length; i++)
        {
            if (!trunkScripts[i].gameObject.activeSelf)
                continue;
            differ = i - trunkSpawnBottomIdx;
            differ = differ > 0 ? differ : trunkPoolingSize + differ;
            scaleFactor = trunkSizer.GetTrunkScaleFactor(selectTrunkSkin, differ, ediff);
            trunkScripts[i].SetScaleBase(scaleFactor);
            
        }
        branchGrow.ScaleDeco();

    }

    /// <summary>
    /// Checks milestone levels 25, 50 and every multiple of 100 against both the next level and the
    /// level after the whole score. Only the first match reaches the collectible check. With a
    /// score of 1 both values are the same, so LvAchievement receives that level twice.
    /// </summary>
    public Transform Score(int score = 1, bool wasCleanHit = false)
    {
        int crntLv = level + 1;
        int lvlAfterScore = level + score;

        if (crntLv % 100 == 0 || crntLv == 25 || crntLv == 50)
        {
            cllcm.CheckCollecting(crntLv);
        }
        else if (lvlAfterScore % 100 == 0 || lvlAfterScore == 25 || lvlAfterScore == 50)
        {
            cllcm.CheckCollecting(lvlAfterScore);
        }
        LvAchievement(crntLv);
        LvAchievement(lvlAfterScore);
        if (clrm == null)
        {
            clrm = FindObjectOfType<ColorManager>();
        }
        gameMainColor = clrm.GetMainColor(selectTrunkSkin);
        // The level is updated before AddTrunk and SetLevel, because SetLevel places the camera
        // target and hides slots from the new level.
        level = level + score;
        tTr = AddTrunk(score);
        SetLevel(wasCleanHit);

        // Clean hits extend the combo and pay ceil(combo / 3) gems: 1 for combos of 1 to 3, 2 for
        // 4 to 6, 3 for 7 to 9. Any other hit resets the combo to 0.
        if (wasCleanHit)
        {
            cleanHitCombo++;
            if (cleanHitCombo > TotalBestCombo)
            {
                TotalBestCombo = cleanHitCombo;
                crntBestCombo = cleanHitCombo;
            }
            else if (cleanHitCombo > crntBestCombo)
            {
                crntBestCombo = cleanHitCombo;
            }

            int addedGem = Mathf.CeilToInt(cleanHitCombo / 3f);
            gem += addedGem;
        }
        else if (cleanHitCombo >= 1)
            cleanHitCombo = 0;
        return tTr;
    }

    /// <summary>
    /// Maps milestone levels 10, 25, 50, 100, 250, 500 and 1000 to achievement indexes 0 to 6.
    /// Every other level does nothing.
    /// </summary>
    void LvAchievement(int lv)
    {
        switch (lv)
        {
            case 10:
                GPGSManager.instance.DoAchievement(0);
                break;
            case 25:
                GPGSManager.instance.DoAchievement(1);
                break;
            case 50:
                GPGSManager.instance.DoAchievement(2);
                break;
            case 100:
                GPGSManager.instance.DoAchievement(3);
                break;
            case 250:
                GPGSManager.instance.DoAchievement(4);
                break;
            case 500:
                GPGSManager.instance.DoAchievement(5);
                break;
            case 1000:
                GPGSManager.instance.DoAchievement(6);
                break;
            default:
                break;
        }
    }
    public void ShowCleanHitEffect(Vector3 hitEnergyCenter)
    {

        tVtr = growAnim.transform.position;
        tVtr.y = hitEnergyCenter.y + 0.1f;
        growAnim.transform.position = tVtr;
        growAnim.transform.localRotation = Bud.instance.gameObject.transform.rotation;
        growAnim.SetTrigger("Show");

        // Turns the viewport point into an offset from the canvas center. A viewport point of
        // (0.75, 0.5) on an 800 by 600 canvas gives (200, 0).
        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(hitEnergyCenter);
        Vector2 WorldObject_ScreenPosition = new Vector2(
                                                         ((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
                                                         ((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));
        gemRect.anchoredPosition = WorldObject_ScreenPosition;

        gemAnim.SetTrigger("Gem");

    }

    /// <summary>
    /// Places the line animation just above yPos, rotates it to match the Bud and plays it.
    /// </summary>
    public void ShowShootEffect(float yPos)
    {
        tVtr = lineAnim.transform.position;
        tVtr.y = yPos + 0.1f;
        lineAnim.transform.position = tVtr;
        lineAnim.transform.localRotation = Bud.instance.gameObject.transform.rotation;
        lineAnim.SetTrigger("Grow");
    }

    /// <summary>
    /// Vertex colors come from the shared main color. setBG also recolors the background gradient
    /// from the trunk skin and that color.
    /// </summary>
    public void ColorMesh(Transform tr, MeshFilter mf, bool setBG = false)
    {
        int myDepth = level;//StartYpos acts as seed value.
        ColorMesh(myDepth, mf);
        if (setBG)
        {
            Color h, l;
            ColorManager.GetBackgroundGradient(selectTrunkSkin, gameMainColor, out l, out h);
            gb.ReColor(selectTrunkSkin, gameMainColor, l, h);
        }
    }

    public void ColorMesh(int depth, MeshFilter mf)
    {
        ColorMesh(null, mf, gameMainColor);
    }
    /// <summary>
    /// Fills every vertex with one color. That is gameMainColor, except for trunk skins 13, 16, 17
    /// and 24, which take fixed colors from ColorManager. The stored selection is checked, so a
    /// random trunk (0) always uses the main color.
    /// </summary>
    public void ColorMesh(Transform tr, MeshFilter mf, Color color)
    {
        Color mainColor = gameMainColor;
        switch(_selectTrunkSkin) {
            case 13:
                mainColor = clrm.ChristMasTrunkColor;
                break;
            case 16:
                mainColor = clrm.ChristMasTrunkColor2;
                break;
            case 17:
                mainColor = clrm.ChristMasTrunkColor3;
                break;
            case 24:
                mainColor = clrm.sewolColor;
                break;
            default:
                break;
        }

        Vector3[] meshArr = mf.mesh.vertices;
        Color[] colors = new Color[meshArr.Length];
        for (int i = 0; i < meshArr.Length; i++)
        {
            colors[i] = mainColor;
        }
        mf.mesh.colors = colors;
    }

    /// <summary>
    /// Splits |t| into thirds and blends a to b, b to c, then c to d. For t = 0.5 that is b toward
    /// c at about 0.52. Color.Lerp clamps its factor, so values past 1 return d.
    /// </summary>
    Color Lerp4Repeat(Color a, Color b, Color c, Color d, float t)
    {
        t = Mathf.Abs(t);

        if (t < 0.33f)
        {
            return Color.Lerp(a, b, t / 0.33f);
        }
        else if (t < 0.66f)
        {
            return Color.Lerp(b, c, (t - 0.33f) / 0.33f);
        }
        else
        {
            return Color.Lerp(c, d, (t - 0.66f) / 0.33f);
        }
    }

    /// <summary>
    /// The first call accepts any hue and records it. Later calls reroll until the circular
    /// distance from lastHue reaches hueMinDist. For example, a lastHue of 350 and a candidate of
    /// 20 are 30 apart, which is rejected.
    /// </summary>
    int GetRandHueOverLastHue(bool isFirst)
    {
        int returnVal;
        if (isFirst)
        {
            returnVal = UnityEngine.Random.Range(0, 360);
            lastHue = returnVal;
            return returnVal;
        }

        int diffDist;
        do
        {
            returnVal = UnityEngine.Random.Range(0, 360);
            int diffDist1 = Mathf.Abs(lastHue - returnVal);
            int diffDist2;
            bool isBigHue = lastHue >= returnVal;
            if (isBigHue)
            {
                diffDist2 = returnVal + 360 - lastHue;
            }
            else
            {
                diffDist2 = lastHue + 360 - returnVal;
            }

            // The smaller of the direct and wrapped-around gaps is the real distance on the hue
            // circle.
            diffDist = diffDist1 <= diffDist2 ? diffDist1 : diffDist2;

        } while (diffDist < hueMinDist);
        return returnVal;
    }

    /// <summary>
    /// The integer Random.Range excludes its maximum, so even seeds give 10 to 149 and odd seeds
    /// give 100 to 249.
    /// </summary>
    byte GetRandByte(int seed)
    {
        return (byte)((seed % 2 == 0) ? UnityEngine.Random.Range(10, 150) : UnityEngine.Random.Range(100, 250));
    }

    /// <summary>
    /// Stops the chase and energy and blocks input, then runs GameOver after 1.5 seconds. Update
    /// checks IsInvoking during that window.
    /// </summary>
    public void FailGrow(bool isChaseSuccess)
    {
        chaser.Reset(isChaseSuccess);
        WarningChaser.instance.HideWarning();
        em.ClearEnergy();
        blockPanel.SetActive(true);
        Bud.instance.GameOverAni(true);
        Invoke("GameOver", 1.5f);
        // On a miss that was not a chaser catch, with bud skin 1, one more grow is played out as
        // part of the fail.
        if (!isChaseSuccess && selectBudSkin == 1 && level >= 0)
        {
            branchGrow.StartGrow(true);
        }
        if (isTutorial)
        {
            TutorialManager.instance.ReserveMsg();
        }

        AudioManager.instance.PlayFail();
    }

    /// <summary>
    /// The state is set to END first so the end panels are active before their text is filled in.
    /// The best-score text is formatted with the old best only when it was not beaten.
    /// </summary>
    void GameOver()
    {
        gState = GameState.END;
        isBeatBest = score > bestScore;
        bestScoreIcon.SetActive(isBeatBest);
        bestScoreDesc = LanguageManager.instance.SetGameOverRateText(isBeatBest);
        if (isBeatBest)
        {
            bestScore = score;
            GPGSManager.instance.ReportLBScore(bestScore);
            UIManager.instance.confetti.SetActive(true);
        }
        else
        {
            bestScoreDesc = string.Format(bestScoreDesc, bestScore);
        }
        bestScoreText.text = bestScoreDesc;

        ShowCurrentGem(thisTryGemIncome);

        camTargetFocus.SizeChange(true, camDefaultSize);
        purchase.RefreshNoAd();
        UIManager.instance.DoEndGameEvent(isBeatBest);
        // The combo leaderboard is reported only when this try set the all-time best combo.
        if(TotalBestCombo == crntBestCombo && crntBestCombo != 0)
            GPGSManager.instance.ReportLBCombo(TotalBestCombo);
        UIManager.instance.SetComboText(TotalBestCombo, crntBestCombo);
        for (int i = 0; i < spawnTrunks.Length; i++)
        {
            // While the level is below trunkPoolingSize - firstGroundIdx, slots strictly between
            // firstGroundIdx and the bottom index are hidden. With a pool of 50, firstGroundIdx 4
            // and bottom index 39, slots 5 to 38 hide.
            if (level < trunkPoolingSize - firstGroundIdx)
            {
                spawnTrunks[i].SetActive(!(firstGroundIdx < i && trunkSpawnBottomIdx > i));
            }
            else
            {
                spawnTrunks[i].SetActive(true);
            }
        }

        GameOverTrunkScaling();

        // The spawned mover takes this try's gem total as its spawn count, and InitialiseScene
        // destroys it.
        currentPigeon = Instantiate(pigeonPrefab);
        currentPigeon.GetComponent<CllcHorizontalMover>().spawnCount = thisTryGemIncome;



        Color h = Color.black;
        Color l = Color.black;
        ColorManager.GetBackgroundGradient(selectTrunkSkin, gameMainColor, out h, out l);
        gb.GameOverColor(h, l);
        Bud.instance.ShowMarker(false);

        // Saving at the end of every game keeps the best score and gems even if the app is killed
        // later.
        Save();
    }

    /// <summary>
    /// Sets the "+N" gem text and fires the Add trigger. GameOver passes the whole try's income.
    /// </summary>
    void ShowCurrentGem(int cnt)
    {
        currentGemText.text = string.Format("+{0}", cnt);
        currentGemAnim.SetTrigger("Add");
    }

    /// <summary>
    /// Resets a round: state, level, score, camera, trunk stack, Bud and branch. The trunks are
    /// rebuilt before branchGrow.Initialise because it needs their top piece. Then it decides the
    /// promotional panels from tryCount, which counts games started so far.
    /// </summary>
    public void InitialiseScene()
    {
        gState = GameState.START;

        level = 0;
        score = 0;

        if (clrm == null)
        {
            clrm = FindObjectOfType<ColorManager>();
        }
        gameMainColor = clrm.GetMainColor(selectTrunkSkin);
        camTargetFocus.SizeChange(false, camDefaultSize);


        target.position = Vector3.zero;
        camTarget.transform.rotation = Quaternion.identity;

        targetRot = Quaternion.Euler(Vector3.zero);
        hrzntlVal = 0;

        Transform scaleBase = InitialiseSpanwTrunks();
        Bud.instance.GameOverAni();
        Bud.instance.InitBud();
        UIManager.instance.IntroAni();
        // Random skin selections are rolled again on every new round.
        RefreshRandomSkin();
        AudioManager.instance.PlayIntro();
        branchGrow.Initialise(scaleBase);
        if (branchGrow.fallingBranch != null)
        {
            branchGrow.fallingBranch.SetActive(false);
            branchGrow.fallingBranch = null;
        }
        UIManager.instance.confetti.SetActive(false);
        cllcm.ClearCollectible();
        if (currentPigeon != null)
            Destroy(currentPigeon);

        Bud.instance.ShowMarker(true);

        branchGrow.CheckDeco(selectTrunkSkin);

        // The free-trial offer needs more than 3 tries, the day check, permission from the UI, an
        // available skin and a ready rewarded video.
        bool isTodayFreeTried = TimeManager.instance.CheckTodayFreeSkin();
        if (tryCount > 3 && isTodayFreeTried && UIManager.instance.canTryFreeSkin && skinm.CheckAnySkinAvailable() && Supersonic.Agent.isRewardedVideoAvailable())
        {
            UIManager.instance.ShowFreeTrial();
        }

        // The package ad appears on tries 6, 16, 26 and so on.
        int seed = tryCount % 10;
        if (seed == 6)
        {
            UIManager.instance.ShowPackageAD();
        }

        bool isRealFirstRun = PlayerPrefs.HasKey("isFirstRun");
        if (isRealFirstRun && tryCount == 10)
        {
            PlayerPrefs.DeleteKey("isFirstRun");
        }

        // The first-gift panel appears from try 5 until it is claimed. After try 5, an unclaimed
        // gift still takes priority over the alternative panel below.
        if (tryCount > 4 && !is1StGiftGet && fGiftPanel == null)
        {

            fGiftPanel = Instantiate(Resources.Load("Prefabs/StartBoostPanel"), transform.position, transform.rotation) as GameObject;
            fGiftPanel.transform.SetParent(UIManager.instance.mainAnim.transform);
            Button btn = fGiftPanel.GetComponent<Button>();
            btn.onClick.AddListener(GetFirstGift);
            RectTransform rt = fGiftPanel.GetComponent<RectTransform>();
            rt.localScale = Vector3.one;
            rt.localRotation = Quaternion.Euler(Vector3.zero);
            rt.sizeDelta = new Vector2(60f, 60f);
            rt.anchoredPosition = new Vector2(-5f, -100f);
        }
        else if (tryCount > 5 && fGiftPanel == null)
        {
            // A panel appears only when trunk skins 24 and 25 are not both owned. Its button opens
            // a page and then removes the panel.
            bool isCandleShow;
            bool canShowFGIft = CheckFreeSkinAD(out isCandleShow);
            if (!canShowFGIft)
            {
                string path = isCandleShow ? candlePath : sewolPath;
                fGiftPanel = Instantiate(Resources.Load(path)) as GameObject;
                fGiftPanel.transform.SetParent(UIManager.instance.mainAnim.transform);
                Button btn = fGiftPanel.GetComponent<Button>();
                if (isCandleShow)
                {
                    btn.onClick.AddListener(UIManager.instance.ShowInstagramPage);
                }
                else
                    btn.onClick.AddListener(UIManager.instance.ShowFacebookPage);

                btn.onClick.AddListener(ClearfGiftPanel);
                RectTransform rt = fGiftPanel.GetComponent<RectTransform>();
                rt.localScale = Vector3.one;
                rt.localRotation = Quaternion.Euler(Vector3.zero);
                rt.anchoredPosition = new Vector2(-5f, -100f);
            }
        }
    }

    /// <summary>
    /// Records the claim in PlayerPrefs, removes the panel and saves. Load reads that key back only
    /// when a save file exists.
    /// </summary>
    void GetFirstGift()
    {
        is1StGiftGet = true;
        PlayerPrefs.SetInt("FirstGiftGet", 1);
        UIManager.instance.ShowGetGem(skinm.skinPrice);
        ClearfGiftPanel();
        Save();
    }

    public void ClearfGiftPanel()
    {
        if (fGiftPanel != null)
        {
            Destroy(fGiftPanel);
        }
    }

    /// <summary>
    /// Reads trunkCollect indexes 24 and 25, so the list needs at least 26 entries. Returns true
    /// when both are owned. Otherwise it reports which panel to show: the candle path when only
    /// index 25 is owned, the other path when only 24 is owned, and a coin flip when neither is.
    /// </summary>
    bool CheckFreeSkinAD(out bool isCandleShow)
    {
        isCandleShow = true;
        bool candleCollected = trunkCollect[24];
        bool sewolCollected = trunkCollect[25];

        if (candleCollected && sewolCollected)
            return true;

        if (!candleCollected && !sewolCollected)
        {
            isCandleShow = UnityEngine.Random.value < 0.5f ? true : false;
        }
        else if (!sewolCollected)
            isCandleShow = false;

        return false;
    }

    public void GameStart()
    {
        gState = GameState.RUNTIME;

        camTarget.transform.position = Vector3.zero;

        // Moves the target to the current level and hides a slot ahead before the round runs.
        SetLevel();//In order to set next development it should be set above spawning of tree.

        thisTryGemIncome = 0;
        cleanHitCombo = 0;
        crntBestCombo = 0;

        // Counted here, so the InitialiseScene calls that follow see one more try.
        tryCount++;
        // A TutorialManager is added on first use and reset on later tries.
        if (isTutorial)
        {
            if (GetComponent<TutorialManager>() == null)
            {
                gameObject.AddComponent<TutorialManager>();
            }
            else
            {
                TutorialManager tm = GetComponent<TutorialManager>();
                tm.resetTuto();
            }
        }
        UIManager.instance.comboGO.SetActive(false);
        chaser.StartChase();
        WarningChaser.instance.ShowWarning();
        AudioManager.instance.PlayRuntime();
        AudioManager.instance.RefreshHitSounds(selectTrunkSkin);



    }

    #region LevelProcess

    /// <summary>
    /// Puts the camera target at y = level and hides the slot at (firstGroundIdx + 10 - level)
    /// wrapped to the pool size. With a pool of 50 and firstGroundIdx 4, level 0 hides slot 14 and
    /// level 20 hides slot 44. A clean hit also hides the slot one lower.
    /// </summary>
    public void SetLevel(bool wasCleanHit = false)
    {
        vtr2 = camTarget.transform.position;
        vtr2.y = level;
        target.position = vtr2;

        int unitVal = (int)Mathf.Repeat(-level + firstGroundIdx + 10, trunkPoolingSize);
        spawnTrunks[unitVal].SetActive(false);


        if (wasCleanHit)
        {
            unitVal = (int)Mathf.Repeat(-level + firstGroundIdx + 4 + 5, trunkPoolingSize);
            spawnTrunks[unitVal].SetActive(false);
        }

        // Raises the Bud's speed one step per call and never lowers it. At level 30, starting at
        // 100, the first call sets 140 and the next sets 160.
        if (level >= 10 && Bud.instance.runtimeSpeed < 140f)
        {
            Bud.instance.runtimeSpeed = 140f;
        }
        else if (level >= 25 && Bud.instance.runtimeSpeed < 160f)
        {
            Bud.instance.runtimeSpeed = 160f;
        }
        else if (level >= 50 && Bud.instance.runtimeSpeed < 180f)
        {
            Bud.instance.runtimeSpeed = 180f;
        }
        em.SetUpEnergy(wasCleanHit);
    }

    #endregion

    #region Intro
    /// <summary>
    /// Raises the camera 15 units and points the focus there before the scene is set up, so the
    /// intro starts above the tree.
    /// </summary>
    void Intro()
    {
        vtr2 = Camera.main.transform.localPosition;
        vtr2.y += 15;  //dideround 15 up to show on the Canvas intro.
        Camera.main.transform.localPosition = vtr2;

        camTargetFocus.Move(Camera.main.transform.localPosition);
        InitialiseScene();
        bgPm.SetBgParticle(selectTrunkSkin);
        gb.GameStartColor();

    }

    /// <summary>
    /// Restores the camera height and size saved in Awake before rebuilding the scene.
    /// </summary>
    public void Outro()
    {
        vtr2 = Camera.main.transform.localPosition;
        vtr2.y = camDefaultHeight;  //medium - 4 low - 3.6 high - 4.5
        Camera.main.transform.localPosition = vtr2;
        Camera.main.orthographicSize = camDefaultSize;
        

        // A free-trial skin reverts to the default trunk skin once the trial is no longer ongoing,
        // before the scene is built with the skin.
        if(isInFreeTrySkin && !UIManager.instance.CheckFreeSkinOngoing())
        {
            isInFreeTrySkin = false;
            selectTrunkSkin = 1;
        }
        InitialiseScene();
    }

    /// <summary>
    /// Stops the chase and energy. The scene is rebuilt only when not already in START, so a second
    /// call does nothing more.
    /// </summary>
    public void ToMainMenu()
    {
        vtr2 = Camera.main.transform.localPosition;
        vtr2.y = camDefaultHeight;//medium - 4 low - 3.6 high - 4.5
        Camera.main.transform.localPosition = vtr2;
        Camera.main.orthographicSize = camDefaultSize;
        chaser.Reset(false);
        WarningChaser.instance.HideWarning();
        em.ClearEnergy();
        if (gState != GameState.START)
            InitialiseScene();
    }
    #endregion

    /// <summary>
    /// Hides the no-ad button right away. Passing false skips writing the save file.
    /// </summary>
    public void PurchaseNoAd(bool shouldSave = true)
    {
        isNoAdPurchased = true;

        UIManager.instance.noAdButton.SetActive(!noAdPurchased);
        if (shouldSave)
            Save();
    }

    /// <summary>
    /// Replaces the saved flag with whatever the purchaser reports.
    /// </summary>
    public void GetNoAd()
    {
        isNoAdPurchased = purchase.CheckNoAdBuyable();
        UIManager.instance.SetNoAdButton(noAdPurchased);

    }

    /// <summary>
    /// Rerolls only the types whose stored selection is 0, then refreshes the visuals. Bobble skins
    /// are not rerolled here.
    /// </summary>
    void RefreshRandomSkin()
    {
        if (CheckSelectedRandomSkin(SkinType.TRUNK))
        {
            // Set random skin per try
            randTrunkSkin = GetRandSkin(SkinType.TRUNK);
            bgPm.SetBgParticle(selectTrunkSkin);
            branchGrow.SetCurrentLeaves();
        }
        if (CheckSelectedRandomSkin(SkinType.BUD))
        {
            // Set random skin per try
            randBudSkin = GetRandSkin(SkinType.BUD);
            Bud.instance.SetBud();
        }

    }

    /// <summary>
    /// Rolls only the random value. The skin setters call this before storing 0.
    /// </summary>
    private void SetRandSkin(SkinType skinT)
    {
        switch (skinT)
        {
            case SkinType.TRUNK:
                // Set random skin per try
                randTrunkSkin = GetRandSkin(SkinType.TRUNK);
                break;
            case SkinType.BUD:
                // Set random skin per try
                randBudSkin = GetRandSkin(SkinType.BUD);
                break;
            case SkinType.BOBBLE:
                // Set random skin per try
                randBobbleSkin = GetRandSkin(SkinType.BOBBLE);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Used for set random skin
    /// </summary>
    /// <param name="skinT"></param>
    /// <returns></returns>
    public int GetRandSkin(SkinType skinT)
    {
        // Picks indexes 1 to Count - 1 until it lands on an owned one, so index 0 is never
        // returned. An empty list is rebuilt first, and index 1 is then owned. Unknown types
        // return -1.
        switch (skinT)
        {
            case SkinType.TRUNK:
                if (trunkCollect.Count < 1)
                {
                    ValidateLoadedData();
                }
                int randResult;
                bool isBuyed;
                do
                {
                    randResult = UnityEngine.Random.Range(1, trunkCollect.Count);
                    isBuyed = trunkCollect[randResult];
                } while (!isBuyed);
                return randResult;
            case SkinType.BUD:
                if (budCollect.Count < 1)
                {
                    ValidateLoadedData();
                }
                do
                {
                    randResult = UnityEngine.Random.Range(1, budCollect.Count);
                    isBuyed = budCollect[randResult];
                } while (!isBuyed);
                return randResult;
            case SkinType.BOBBLE:
                if (bobbleCollect == null || bobbleCollect.Count < 1)
                {
                    ValidateLoadedData();
                }
                do
                {
                    randResult = UnityEngine.Random.Range(1, bobbleCollect.Count);
                    isBuyed = bobbleCollect[randResult];
                } while (!isBuyed);
                return randResult;
            default:
                return -1;
        }
    }

    /// <summary>
    /// True when the stored value is 0, meaning random. The getters never return 0.
    /// </summary>
    public bool CheckSelectedRandomSkin(SkinType skinT)
    {
        switch (skinT)
        {
            case SkinType.TRUNK:
                return _selectTrunkSkin == 0;
            case SkinType.BUD:
                return _selectBudSkin == 0;
            case SkinType.BOBBLE:
                return _selectBobbleSkin == 0;
            default:
                return false;
        }
    }

    /// <summary>
    /// A coroutine that the caller must start. It moves at inverseMoveTime units per second until
    /// the remaining squared distance is within float.Epsilon. A distance of 3 with a trunkMoveTime
    /// of 1 takes about 3 seconds.
    /// </summary>
    public IEnumerator SmoothMovement(Transform move, Vector3 end)
    {
        float sqrRemainingDistance = (move.position - end).sqrMagnitude;
        while (sqrRemainingDistance > float.Epsilon)
        {
            Vector3 newPostion = Vector3.MoveTowards(move.position, end, inverseMoveTime * Time.deltaTime);
            move.position = newPostion;
            sqrRemainingDistance = (move.position - end).sqrMagnitude;
            yield return null;
        }
    }

    /// <summary>
    /// Ray casts from the current mouse position and reports whether any UI element is under it.
    /// </summary>
    public bool IsPointerOverUIObject()
    {
        //    EventSystem을 이용하여 현재 Touch Event가 UI를 클릭하고 있는지 감지한다!
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Shape of playerInfo.dat as written by JsonUtility. The gift time is kept as the string form
    /// of DateTime.ToBinary.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public bool noAdPurchase;
        public int bestScore;
        public int gem;
        public int bestCombo;
        public int selectTrunkSkin;
        public int selectBudSkin;
        public int selectBobbleSkin;
        public bool isTutorial;
        public List<bool> trunkCollect;
        public List<bool> budCollect;
        public List<bool> bobbleCollect;
        public List<bool> collCollect;
        public List<bool> packageCollect;
        public string freeGiftTime;
    }

    /// <summary>
    /// Overwrites the whole file each time.
    /// </summary>
    public void Save()
    {
        SaveData data = SnapData();
        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(data));
    }
    /// <summary>
    /// The lists are stored as references, not copies. The trunk selection stays at the default of
    /// 0 during a free trial, so it is saved as random.
    /// </summary>
    public SaveData SnapData()
    {
        SaveData data = new SaveData();
        data.bestScore = bestScore;
        data.gem = _gem;
        data.bestCombo = TotalBestCombo;
        data.trunkCollect = trunkCollect;
        data.budCollect = budCollect;
        data.bobbleCollect = bobbleCollect;
        data.collCollect = collCollect;
        data.packageCollect = packageCollect;
        if (!isInFreeTrySkin)
        {
            data.selectTrunkSkin = _selectTrunkSkin;
        }
        data.selectBudSkin = _selectBudSkin;
        data.selectBobbleSkin = _selectBobbleSkin;
        data.noAdPurchase = isNoAdPurchased;
        data.isTutorial = isTutorial;
        data.freeGiftTime = freeGiftTimeStamp.ToBinary().ToString();

        return data;
    }

    public void Load()
    {
        SaveData data = null;
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            // A file that cannot be parsed is treated as missing, and the defaults are built as
            // for a first run.
            try
            {
                data = JsonUtility.FromJson<SaveData>(File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat"));
            }
            catch (ArgumentException)
            {
                data = null;
            }
        }
        if (data != null)
        {
            LoadData(data);

            // Any readable save means this is not a first run, so the marker is removed.
            if (PlayerPrefs.HasKey("isFirstRun"))
                PlayerPrefs.DeleteKey("isFirstRun");

            is1StGiftGet = PlayerPrefs.HasKey("FirstGiftGet");
        }
        else
        {
            ValidateLoadedData(true);
        }
        // The tutorial is switched on whenever this PlayerPrefs key is absent, whatever the save
        // says.
        if (!PlayerPrefs.HasKey("tuto2017feb"))
            isTutorial = true;
    }

    /// <summary>
    /// Skins are assigned through their setters, which can roll random skins and update particles
    /// and the trunk sizer. Gems are written to the field directly, so no gem animation plays.
    /// </summary>
    public void LoadData(SaveData data)
    {
        bestScore = data.bestScore;
        _gem = data.gem;
        TotalBestCombo = data.bestCombo;
        trunkCollect = data.trunkCollect;
        budCollect = data.budCollect;
        bobbleCollect = data.bobbleCollect;
        collCollect = data.collCollect;
        packageCollect = data.packageCollect;
        selectTrunkSkin = data.selectTrunkSkin;
        selectBudSkin = data.selectBudSkin;
        selectBobbleSkin = data.selectBobbleSkin;
        isNoAdPurchased = data.noAdPurchase;
        isTutorial = data.isTutorial;
        Debug.Log("" + isTutorial);
        long temp = Convert.ToInt64(data.freeGiftTime);
        freeGiftTimeStamp = DateTime.FromBinary(temp);

        // Runs last so that lists saved before new skins were added are padded to the current
        // counts.
        ValidateLoadedData();
    }

    /// <summary>
    /// Clamps negative counts to 0. A skin list that is null or empty is rebuilt with the first two
    /// entries owned and its selection set to 1 through the setter. A shorter list is padded, with
    /// only indexes below 2 marked owned. isInit sets the selections through the fields, skipping
    /// the setters, and sets the PlayerPrefs sound and first-run keys.
    /// </summary>
    void ValidateLoadedData(bool isInit = false)
    {
        if (_gem <= 0)
        {
            _gem = 0;
        }
        if (bestScore <= 0)
        {
            bestScore = 0;
        }
        if (TotalBestCombo <= 0)
        {
            TotalBestCombo = 0;
        }
        if (trunkCollect == null || trunkCollect.Count < skinm.trunkSkinToggle.Length)
        {
            if (trunkCollect != null && trunkCollect.Count != 0 && trunkCollect.Count < skinm.trunkSkinToggle.Length)
            {
                for (int i = trunkCollect.Count; i < skinm.trunkSkinToggle.Length; i++)
                {
                    trunkCollect.Add(i < 2);
                }
            }
            else
            {
                trunkCollect = new List<bool>();

                for (int i = 0; i < skinm.trunkSkinToggle.Length; i++)
                {
                    trunkCollect.Add(i < 2);
                }
                selectTrunkSkin = 1;
            }
        }
        if (budCollect == null || budCollect.Count < skinm.budSkinToggle.Length)
        {
            if (budCollect != null && budCollect.Count != 0 && budCollect.Count < skinm.budSkinToggle.Length)
            {

                for (int i = budCollect.Count; i < skinm.budSkinToggle.Length; i++)
                {
                    budCollect.Add(i < 2);
                }
            }
            else
            {
                budCollect = new List<bool>();

                for (int i = 0; i < skinm.budSkinToggle.Length; i++)
                {
                    budCollect.Add(i < 2);
                }
                selectBudSkin = 1;
            }
        }
        if (bobbleCollect == null || bobbleCollect.Count < skinm.bobbleSkinToggle.Length)
        {
            if (bobbleCollect != null && bobbleCollect.Count != 0 && bobbleCollect.Count < skinm.bobbleSkinToggle.Length)
            {
                for (int i = bobbleCollect.Count; i < skinm.bobbleSkinToggle.Length; i++)
                {
                    bobbleCollect.Add(i < 2);
                }
            }
            else
            {
                bobbleCollect = new List<bool>();

                for (int i = 0; i < skinm.bobbleSkinToggle.Length; i++)
                {
                    bobbleCollect.Add(i < 2);
                }
                selectBobbleSkin = 1;
            }
        }
        // Any size mismatch is handled here. A shorter list is padded with false, while a longer
        // or empty one is rebuilt all false. Saved with 5 entries against 3 prefabs, it becomes 3
        // unowned entries.
        if (collCollect == null || collCollect.Count != cllcm.prefabs.Length)
        {
            if (collCollect != null && collCollect.Count != 0 && collCollect.Count < cllcm.prefabs.Length)
            {
                for (int i = collCollect.Count; i < cllcm.prefabs.Length; i++)
                {
                    collCollect.Add(false);
                }
            }
            else
            {
                collCollect = new List<bool>();

                for (int i = 0; i < cllcm.prefabs.Length; i++)
                {
                    collCollect.Add(false);
                }
            }
        }

        // A list shorter than two, new or empty included, is padded to two.
        if (packageCollect == null || packageCollect.Count < 2)
        {
            if (packageCollect == null)
                packageCollect = new List<bool>();

            while (packageCollect.Count < 2)
                packageCollect.Add(false);
        }

        if (isInit)
        {
            _selectTrunkSkin = 1;
            _selectBudSkin = 1;
            _selectBobbleSkin = 1;
            PlayerPrefs.SetInt("isSoundOn", 1);
            PlayerPrefs.SetInt("isFirstRun", 1);

        }
    }

    /// <summary>
    /// Marks every trunk and bud entry owned. The bobble and collectible lists are left as they
    /// are, and nothing is saved.
    /// </summary>
    public void AddMoney()
    {
        for (int i = 0; i < trunkCollect.Count; i++)
        {
            trunkCollect[i] = true;
        }
        for (int i = 0; i < budCollect.Count; i++)
        {
            budCollect[i] = true;
        }
    }
}
