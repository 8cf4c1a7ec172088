using UnityEngine;

/// <summary>
/// The spinning bud on top of the tree. GameManager.marker is its child, set off sideways, so the
/// marker shows where the next branch will shoot.
/// </summary>
public class Bud : MonoBehaviour
{
	public static Bud instance;

	public float runtimeSpeed;			// degrees a second while running
	public float startSpeed = 120f;
	public float riseSpeed = 2f;		// units a second toward the current level
	public GameObject[] budModels;		// by bud skin
	public GameObject[] bobbleModels;	// by bobble skin

	Animator anim;
	Vector3 vtr;

	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);

		anim = GetComponent<Animator>();
	}

	void Update()
	{
		GameManager gm = GameManager.instance;
		if (gm == null || gm.gState != GameState.RUNTIME)
			return;

		// Scaled time, so the bud stands still while time is stopped.
		transform.Rotate(new Vector3(0f, runtimeSpeed * Time.deltaTime, 0f));

		vtr = transform.position;
		vtr.y = Mathf.MoveTowards(vtr.y, gm.level, riseSpeed * Time.deltaTime);
		transform.position = vtr;
	}

	public void InitBud()
	{
		vtr = transform.position;
		vtr.y = 0f;
		transform.position = vtr;
		transform.rotation = Quaternion.identity;
		runtimeSpeed = startSpeed;
		SetBud();
		SetBobble();
	}

	public void SetBud()
	{
		ShowOnly(budModels, GameManager.instance.selectBudSkin);
	}

	public void SetBobble()
	{
		ShowOnly(bobbleModels, GameManager.instance.selectBobbleSkin);
	}

	void ShowOnly(GameObject[] models, int idx)
	{
		if (models == null)
			return;
		for (int i = 0; i < models.Length; i++)
		{
			if (models[i] != null)
				models[i].SetActive(i == idx);
		}
	}

	public void GameOverAni(bool isOver = false)
	{
		if (anim != null)
			anim.SetBool("GameOver", isOver);
	}

	public void ShowMarker(bool show)
	{
		GameManager.instance.marker.SetActive(show);
	}
}
