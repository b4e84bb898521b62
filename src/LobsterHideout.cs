/*
 * Marker component holding one IsEntryPoint flag, false unless set in the inspector.
 */
using UnityEngine;

public class LobsterHideout : MonoBehaviour 
{
	public bool IsEntryPoint = false;
}
