using UnityEngine;

public class BuildTab : MonoBehaviour {

	/// <summary>
	/// Returns the cached BuildTab, else one from the scene, else creates a new object named "Build
	/// Tab", so the value is never null.
	/// </summary>
	public static BuildTab Instance
	{
		get
		{
			// set build tab reference here
			if(m_tab)
				return m_tab;
			
			m_tab = (BuildTab)FindObjectOfType(typeof(BuildTab));
			if(m_tab)
				return m_tab;
			
			GameObject obj = new GameObject("Build Tab");
			m_tab = obj.AddComponent<BuildTab>();
			return m_tab;
		}	
	}
	
	/// <summary>
	/// Null means no tab has been chosen yet.
	/// </summary>
	public int? CurrentTab
	{
		get {
			return currentTab;
		}
		set {
			currentTab = value;
		}
	}
	
	private int? currentTab = null;
	
	/// <summary>
	/// The object survives scene loads so the chosen tab is kept between scenes.
	/// </summary>
	void Start() {
		// set to not have be descroyed so the build tab value is the same throughout the game		
		DontDestroyOnLoad(gameObject);
	}
	
	private static BuildTab m_tab;
}
