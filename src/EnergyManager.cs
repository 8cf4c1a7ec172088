using UnityEngine;

/// <summary>
/// Places the energies around the trunk at the marker's distance from its axis and tells whether
/// the marker faces one. Energy 0 sits on the next trunk piece (one level), energy 1 two levels up
/// (worth two) and shows only after a clean hit.
/// </summary>
public class EnergyManager : MonoBehaviour
{
	public GameObject[] energies;

	Vector3 vtr;

	void Awake()
	{
		// Nothing to hit before the first run starts.
		ClearEnergy();
	}

	public void SetUpEnergy(bool wasCleanHit)
	{
		GameManager gm = GameManager.instance;
		Vector3 mp = gm.marker.transform.position;
		float radius = new Vector2(mp.x, mp.z).magnitude;

		for (int i = 0; i < energies.Length; i++)
		{
			// Index i is worth i + 1 levels and sits that high above the top.
			PlaceEnergy(energies[i], gm.level + 1 + i, Random.Range(0f, 360f), radius);
			energies[i].SetActive(i == 0 || wasCleanHit);
		}
	}

	void PlaceEnergy(GameObject energy, float y, float angle, float radius)
	{
		float rad = angle * Mathf.Deg2Rad;
		vtr = new Vector3(Mathf.Sin(rad) * radius, y, Mathf.Cos(rad) * radius);
		energy.transform.position = vtr;
		energy.transform.rotation = Quaternion.Euler(0f, angle, 0f);
	}

	/// <summary>
	/// Angle around the trunk (the y axis), 0 toward +z, 90 toward +x.
	/// </summary>
	static float AngleAround(Vector3 p)
	{
		return Mathf.Atan2(p.x, p.z) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// The first shown energy within margin degrees of the marker's angle: its position, index and
	/// whether it is the one on the next trunk piece. Vector3.zero and -1 when none.
	/// </summary>
	public Vector3 CheckHit(float margin, out bool isTrunk, out int itmMatIdx)
	{
		float markerAngle = AngleAround(GameManager.instance.marker.transform.position);
		for (int i = 0; i < energies.Length; i++)
		{
			if (!energies[i].activeInHierarchy)
				continue;
			Vector3 pos = energies[i].transform.position;
			if (Mathf.Abs(Mathf.DeltaAngle(markerAngle, AngleAround(pos))) <= margin)
			{
				isTrunk = i == 0;
				itmMatIdx = i;
				return pos;
			}
		}
		isTrunk = false;
		itmMatIdx = -1;
		return Vector3.zero;
	}

	public void ClearEnergy()
	{
		for (int i = 0; i < energies.Length; i++)
		{
			energies[i].SetActive(false);
		}
	}
}
