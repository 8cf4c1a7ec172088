/// <summary>
/// An int range, both ends included; BranchGrow draws sub-branch counts and depth limits from it.
/// </summary>
[System.Serializable]
public class Count
{
	public int minimum;
	public int maximum;

	public Count(int min, int max)
	{
		minimum = min;
		maximum = max;
	}
}
