/*
 * Holds one scene-wide playable Bounds, reached through a lazily found static instance, and draws
 * it as a wire cube in the editor.
 */
using UnityEngine;

public class MapBounds : MonoBehaviour {
	public static MapBounds Instance { get {
		if(m_bounds != null) return m_bounds;
		
		// Duplicates are only logged; the lookup below still takes whichever one FindObjectOfType
		// returns, and a null result is not cached, so the search repeats on each access.
		if(FindObjectsOfType(typeof(MapBounds)).Length > 1) {
			Debug.LogError("There are more than one MapBounds in the scene, please remove one.");
		}
		
		m_bounds = FindObjectOfType(typeof(MapBounds)) as MapBounds;
		
		return m_bounds;
	}}
	private static MapBounds m_bounds;
	
	public Bounds playableBounds;
	public Bounds GetBounds { get { return playableBounds; }}
	
	#region Gizmo Methods
	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(GetBounds.center, GetBounds.size);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(playableBounds.center, playableBounds.size);
	}
	#endregion
}
