using System;
using UnityEngine;

public class PointOfInterest : MonoBehaviour
{
	/// <summary>
	/// The default Range is large enough to act as having no limit.
	/// </summary>
	public float Range = 99999f;
	public int Priority = 1;
}
