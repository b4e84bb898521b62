/*
 * Marker component whose only data is an IsEntryPoint flag, false by default.
 */
using UnityEngine;

public class CrabHideout : MonoBehaviour 
{
	public bool IsEntryPoint = false;	
}
