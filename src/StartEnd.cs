using UnityEngine;

/// <summary>
/// Used to store a start & end float for possible animation purposes
/// </summary>
[System.Serializable]
public class StartEnd
{
	/// <summary>
	/// Values are plain floats with no range enforced; start may be greater than end.
	/// </summary>
	public float start;
	public float end;
	
	public StartEnd(float start, float end)
	{
		this.start = start;
		this.end = end;
	}
}
