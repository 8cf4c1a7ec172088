using UnityEngine;

/// <summary>
/// The pigeon of the end screen: flies once across the top of the view, in front of the main
/// camera, and drops one dropPrefab copy per spawnCount evenly along the way. Idle afterwards.
/// </summary>
public class CllcHorizontalMover : MonoBehaviour
{
	public int spawnCount;			// set by GameManager right after Instantiate
	public GameObject dropPrefab;
	public float speed = 2f;		// units a second
	public float width = 6f;		// the flight runs from -width/2 to +width/2

	const float topOfView = 0.8f;	// share of the half height above the view's centre
	const float frontDist = 5f;		// in front of the camera

	float x;
	int dropped;
	bool isFlying;
	Vector3 origin;

	void Start()
	{
		x = -width / 2f;
		dropped = 0;
		isFlying = true;
		origin = transform.position;
		Place();
	}

	void Update()
	{
		if (!isFlying)
			return;

		x = Mathf.MoveTowards(x, width / 2f, speed * Time.deltaTime);
		Place();

		// Drop i waits at the middle of the i-th of spawnCount equal stretches.
		while (dropped < spawnCount && x >= DropPoint(dropped))
		{
			Drop();
			dropped++;
		}

		if (x >= width / 2f)
			isFlying = false;
	}

	float DropPoint(int i)
	{
		return -width / 2f + width * (i + 0.5f) / spawnCount;
	}

	void Place()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			transform.position = origin + Vector3.right * x;
			return;
		}
		Transform ct = cam.transform;
		transform.position = ct.position + ct.forward * frontDist + ct.up * (cam.orthographicSize * topOfView) + ct.right * x;
		transform.rotation = ct.rotation;
	}

	void Drop()
	{
		GameObject go = Instantiate(dropPrefab, transform.position, Quaternion.identity) as GameObject;
		GameManager.instance.cllcm.AddSceneCollectible(go);
	}
}
