/*
 * Entering or leaving colliders whose GameObject has a camera add or remove one fade-out request
 * on every listed AlphaCameraPassthrough; other colliders are ignored.
 */
using UnityEngine;

public class AlphaCameraTrigger : MonoBehaviour
{
	public AlphaCameraPassthrough[] passThroughList;
	
	private void OnTriggerEnter( Collider col )
	{
		if(col.gameObject.camera == null || passThroughList == null )
			return;
		
		foreach( AlphaCameraPassthrough t in passThroughList )
		{
			t.SetRampDown(true);
		}
	}
	
	private void OnTriggerExit( Collider col )
	{
		if(col.gameObject.camera == null || passThroughList == null )
			return;
		
		foreach( AlphaCameraPassthrough t in passThroughList )
		{
			t.SetRampDown(false);
		}
	}
}
