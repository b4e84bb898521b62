/*
 * Scene singleton that is found on first use; its Target is the transform position moved 2 units
 * along negative z.
 */
using UnityEngine;

public class ShellPathTarget : MonoBehaviour 
{
	private static ShellPathTarget m_shell = null;
	
#region Properties

	public static ShellPathTarget Instance
	{
		get
		{
			// Returns the cached reference first. Otherwise it searches the scene, logs an error
			// when more than one exists, caches the first one found, and returns null if there is
			// none.
			if ( m_shell )
				return m_shell;
			
			ShellPathTarget[] shells = (ShellPathTarget[]) FindObjectsOfType(typeof(ShellPathTarget));
			if (shells.Length > 1)
				Debug.LogError("More than one shell path target in scene. Please ensure there is only one!");
	
			m_shell = (ShellPathTarget) FindObjectOfType(typeof(ShellPathTarget));
			
			if ( m_shell )
				return m_shell;
	
			return null;
		}
	}
	public Vector3 Target
	{
		get
		{ 
			return transform.position + new Vector3(0, 0, -2); 
		}
	}
	
#endregion
}
