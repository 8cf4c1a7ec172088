/// <summary>
/// A float range, both ends included; BranchGrow draws sub-branch lengths and positions from it as
/// fractions of the parent's length.
/// </summary>
[System.Serializable]
public class Degree
{
	public float minimum;
	public float maximum;

	public Degree(float min, float max)
	{
		minimum = min;
		maximum = max;
	}
}
