/*
 * Places its object's local position between startPos and endPos at the linked scroll area's T,
 * once at Start and then every frame while the two ends differ.
 */
using UnityEngine;

[AddComponentMenu("User Interfaces/Scroll Actor")]
public class ScrollActor : MonoBehaviour 
{
	public ScrollArea scrollArea = null;
	
	public Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;
	
	void Start () 
	{
		Utils.Assert ( scrollArea != null, "There is no scroll area attached to " + gameObject.name );
		transform.localPosition = Vector3.Lerp(startPos, endPos, scrollArea.T);
	}
	
	void Update ()
	{
		if ( startPos != endPos )
		{
			transform.localPosition = Vector3.Lerp(startPos, endPos, scrollArea.T);
		}
	}
}
