/*
 * Marker component with one inspector flag, IsEntryPoint, defaulting to false.
 */
using UnityEngine;

public class CrabHangout : MonoBehaviour 
{
	public bool IsEntryPoint = false;
}
