/*
 * Finds one RangeFinder in the scene on first access and caches it, returning null when none
 * exists.
 */
using UnityEngine;

public class RangeFinder : MonoBehaviour {
	private static RangeFinder m_rangeFinder;
    
	public static RangeFinder Instance {
		get {
			if( m_rangeFinder ) {
				return m_rangeFinder;
			}

			m_rangeFinder = (RangeFinder)FindObjectOfType( typeof(RangeFinder) );
			if( m_rangeFinder ) {
				return m_rangeFinder;
			}
			
			return null;
		}
		
	}
}
