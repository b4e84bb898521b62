/*
 * Marks this object's position with the "Navigation List Point" gizmo icon.
 */
using System.Collections.Generic;
using UnityEngine;
public class ListGizmo 
	: MonoBehaviour
{
	void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Navigation List Point");
    }
	
}
