/*
 * Runs the first-play tutorial as a step machine driven by tutoSeq. Awake caches the children of
 * UIManager's "TutoPanel", Start resets the counters, and resetTuto schedules DelaySeq, which
 * opens Seq1. In step 1, Update polls gm.em.CheckHit; on a hit it pauses time and waits for a
 * short tap, and taps count toward seq1CountMax. Message steps pause time until Proceed runs.
 * EndTutorial saves a PlayerPrefs flag, restores time and removes the component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialManager : MonoBehaviour {

	private GameManager gm;
	private UIManager um;
	public int tutoSeq;
	private bool delayStart;
	private Vector3 hitPos;
	private Vector3 vtr;
	public float checkInterval = 0.1f;
	public float tTime;
	/// <summary>
	/// Only the denominator of the overall label. The numerator is gm.level.
	/// </summary>
	public int overallCountMax = 4;		// 진행 스테이지 1-2 (3)클리어 
	public int overallCount;
	private Text overallCountText;
	public int seq1CountMax = 5;
	public int seq1Count;
	public float seq1Interval = 0.5f;
	public float seq1tTime;
	private bool seq1Click;
	private GameObject cover;
	private GameObject tutoBlockPanel;		// 블락 가동
	private float touchSensibility;
	private float touchMulti;

	/// <summary>
	/// GameManager prevent block menu tap for tutorial
	/// </summary>
	/// <value><c>true</c> if tuto can tap; otherwise, <c>false</c>.</value>
	public bool tutoCanTap		// GameManager prevent block menu tap
	{
		// Also false when TutoPanel itself is inactive, because activeInHierarchy depends on the
		// parents.
		get { return !tutoBlockPanel.activeInHierarchy; }
	}

	public static TutorialManager instance = null;

	void Awake () {
		if(instance == null) {
			instance = this;
		}
		else if(instance != this) {
			Destroy(this);
		}

		// Reads the GameManager and UIManager singletons, so their Awake must run before this one
		// or these references stay null.
		gm = GameManager.instance;
		um = UIManager.instance;

		tutoPanel = um.transform.Find ("TutoPanel").gameObject;
		overallCountText = tutoPanel.transform.Find ("TutoOverall/count").GetComponent<Text>();
		cover = tutoPanel.transform.Find ("cover").gameObject;
		tutoBlockPanel = tutoPanel.transform.Find ("tutoBlockPanel").gameObject;
		currentPanel = null;
		tutoAnim = tutoPanel.GetComponent<Animator> ();
		touchNow = tutoPanel.transform.Find ("TouchNow").gameObject;
		tutoSkipButton = tutoPanel.transform.Find ("CloseButton").GetComponent<Button> ();
		touchSensibility = gm.touchSensibility;
		touchMulti = gm.touchMulti;
	}
	void Start () {
		FirstInitialise ();
		resetTuto ();
	}

	/// <summary>
	/// A negative x marks "no touch in progress", so an Ended phase without a Began phase is
	/// ignored.
	/// </summary>
	private Vector2 touchOrigin = -Vector2.one;	
	void Update () {
		
		if (gm.gState == GameState.RUNTIME)
		{

			// global tuto
			bool tapAllow = false;
			float xDif = 0;
			if (Input.touchCount > 0 && gm.gState != GameState.PAUSE && gm.gState != GameState.GAMEOVER) {
				Touch touch = Input.touches [0];
				if (touch.phase == TouchPhase.Began) {
					touchOrigin = touch.position;
				} else if (touch.phase == TouchPhase.Moved) {
					Vector2 tp = touch.position;
					float xMo = tp.x - touchOrigin.x;
					float yMo = tp.y - touchOrigin.y;
					if (Mathf.Abs (xMo) > Mathf.Abs (yMo)) {
						xDif = xMo > 0 ? 1 : -1;
					}
				} else if (touch.phase == TouchPhase.Ended && touchOrigin.x >= 0) {
					Vector2 touchEnd = touch.position;
					float xDiff = touchEnd.x - touchOrigin.x;
					float yDiff = touchEnd.y - touchOrigin.y;
					// A tap is a touch that moved less than touchSensibility on both axes. With a
					// value of 20, a move of (10, 5) is a tap and (25, 0) is not.
					tapAllow = Mathf.Abs (xDiff) < touchSensibility && Mathf.Abs (yDiff) < touchSensibility;
					touchOrigin.x = -1;
					xDif = 0;
				}
			}


			// seq1Click becomes true only after CheckHit finds a hit, so taps made between hits do
			// nothing.
			if (tapAllow && seq1Click && gm.gState == GameState.RUNTIME && !gm.IsInvoking ("GameOver")) {		// 기본적으로 플레이 중에만 tap할 수 있음 (중첩 버튼 방지)
																// + tap영역이 실행을 결정, default Level의 클릭만 유효
				switch (tutoSeq) {
				case 1:		// 나무 클릭
					touchNow.SetActive (false);
					seq1Count ++;
					SetSeq1Count ();
					seq1tTime = seq1Interval;
					// Restores time, which lets the 0.5 second seq1tTime grace and the delayed
					// Invoke calls run.
					Time.timeScale = 1;
					seq1Click = false;
					// With seq1CountMax 5, the fifth counted tap sets step 7, and DelaySeq then
					// calls EndTutorial 3 seconds later.
					if (seq1Count >= seq1CountMax) {
						currentPanel.SetActive (false);
						tutoSeq = 7;
						Invoke ("DelaySeq", 3F);
						tutoAnim.SetTrigger ("Complete");
					} else {
						cover.SetActive (true);
						tutoBlockPanel.SetActive (true);
						tutoAnim.SetTrigger ("Check");
					}
					break;
				default:
					break;
				}
			}

			if (tapAllow) {	// overall count
				SetOverallCount ();
			}

			// post-process
			bool isTrunk = false;
			int itmMatIdx;
			if (tutoSeq == 1) {
				tTime -= Time.deltaTime;
				seq1tTime -= Time.deltaTime;
				// Both timers must have run out: seq1tTime pauses checks after each tap, and tTime
				// limits checks to one every checkInterval.
				if (tTime < 0 && seq1tTime < 0) {
					tTime = checkInterval;

					// apply stack chk mod
					hitPos = gm.em.CheckHit (gm.branchGrow.cleanMatchMargin, out isTrunk, out itmMatIdx);

					// CheckHit reports "no hit" as Vector3.zero.
					if (hitPos != Vector3.zero) {
						if (!touchNow.activeSelf) {
							touchNow.SetActive (true);
						}
						cover.SetActive (false);
						tutoBlockPanel.SetActive (false);
						// With time paused, deltaTime is zero, so both timers hold still until a
						// tap sets timeScale back to 1.
						Time.timeScale = 0;
						seq1Click = true;
					} else {
						if (touchNow.activeSelf) {
							touchNow.SetActive (false);
						}
					}
				}
			}
		}	// state out
	}	// update out
	public void resetTuto()
	{
		// Invoke uses scaled time, so this stays pending while timeScale is 0.
		Invoke ("DelaySeq", 1F);
		tutoPanel.SetActive (true);
		tutoBlockPanel.SetActive (true);
		cover.SetActive (true);
		overallCount = 0;
		SetOverallCount ();
	}
	private void FirstInitialise()
	{
		tTime = checkInterval;
		tutoSeq = 0;
		seq1tTime = seq1Interval;
		seq1Count = 0;
		delayStart = false;

		// Each call adds another listener, and FirstInitialise runs from Start and from Proceed.
		tutoSkipButton.onClick.AddListener (() => {
			EndTutorial ();	
		});
	}
	private void DelaySeq()
	{
		// Returns without advancing while GameManager has a pending GameOver Invoke. The step is
		// dropped, not retried.
		if (gm.IsInvoking ("GameOver")) {		// 튜토리얼 메시지 딜레이가 끝나서 들어오므로 실제 GameOver는 실행되지 않음에도 불구하고
			return;
		}

		// Only steps 0, 4 and 7 act. Step 2 does nothing.
		switch (tutoSeq) {
		case 0:		// 첫째 시퀀스
			SetTutoPanel (1);
			break;
		case 2:		// 둘쨰 시퀀스
			break;
		case 4:		// 둘쨰 시퀀스
			SetTutoPanel (5);
			break;
		case 7:
			EndTutorial ();
			break;
		default:
			break;
		}
	}

	private GameObject tutoPanel, currentPanel;
	private Animator tutoAnim;
	private GameObject touchNow;
	private Button tutoSkipButton;
	public void SetTutoPanel(int idx)
	{		
		tutoSeq = idx;
		if (currentPanel != null) {
			currentPanel.SetActive (false);
		}
		// The panel is found by name, so idx 5 opens the child "Seq5".
		currentPanel = tutoPanel.transform.Find ("Seq" + idx).gameObject;
		currentPanel.SetActive (true);

		if (tutoSeq == 1) {
			seq1CountText = currentPanel.transform.Find ("count").GetComponent<Text>();
			SetSeq1Count ();
		} else if (tutoSeq > 1) {		// 메시지 확인창
			tutoBlockPanel.SetActive (false);
			cover.SetActive (false);
			Button confirmButton = currentPanel.transform.Find ("Panel/BT_confirm").GetComponent<Button>();
			confirmButton.onClick.AddListener(() => {
				Proceed();	
			});
			Time.timeScale = 0;
		} 
	}

	private Text seq1CountText;
	private void SetSeq1Count()
	{		// 조건 확인도 되고, 메시지도 출력
		if (seq1CountText != null) {
			seq1CountText.text = string.Format ("{0}/{1}", seq1Count, seq1CountMax);
		}
	}

	private void SetOverallCount()
	{		// 조건 확인도 되고, 메시지도 출력
		if (overallCountText != null) {
			// Shows gm.level against overallCountMax, so level 2 shows "2/4".
			overallCountText.text = string.Format ("{0}/{1}", gm.level, overallCountMax);
		}
	}

	public void Proceed()
	{
		// Time is restored before the switch, so every step resumes play, including the steps the
		// switch ignores.
		Time.timeScale = 1;
		switch (tutoSeq) {
		case 1:
			currentPanel.SetActive (false);
			tutoSeq = 2;

			Invoke ("DelaySeq", 0.1F);
			break;
		case 5:
			currentPanel.SetActive (false);
			tutoSeq = 6;
			break;
		case 7:		// 튜토리얼 완료 클리어
			break;
		case 10:	// 튜토리얼 초기화 메시지창
		case 11:	// 보상지급
			tutoPanel.SetActive (false);
			currentPanel.SetActive (false);
			cover.SetActive (false);
			// Sets tutoSeq back to 0 and restarts the timers, while the panel stays hidden.
			FirstInitialise ();
			tutoBlockPanel.SetActive (true);
			break;
		default:
			break;
		}
	}

	public void ReserveMsg()
	{		// 후처리 실행 되자마자 GameOver를 실행하면 메시지가 나타나지 않음 (보류_ リザブ)
		// Because this uses scaled time, the unblock waits while timeScale is 0.
		Invoke ("DelayGameOverTuto", 1F);		// 우선 1초만 딜레이 줌
	}

	private void DelayGameOverTuto()
	{
		tutoBlockPanel.SetActive (false);
		cover.SetActive (false);
	}
	private void EndTutorial()
	{
		gm.isTutorial = false;
		// This key marks the tutorial as done.
		PlayerPrefs.SetInt ("tuto2017feb", 1);
		// A skip while time is held at a hit or a message lets the game run again.
		Time.timeScale = 1;

		tutoPanel.SetActive (false);
		Destroy (this);
	}
}
