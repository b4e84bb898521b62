/*
 * Reads and writes typed player settings through a singleton component that survives scene loads.
 * Calls with systemProfile go to the system database when one is assigned and fall back to
 * PlayerPrefs otherwise. All other calls go to the profile database, which must be assigned before
 * use.
 */
using UnityEngine;
using Parse;


public class PlayerProfile : MonoBehaviour {
	
	Database db;
	Database dbSystem;
	static PlayerProfile s_inst;

	public static PlayerProfile Instance {
		get { return s_inst; }
	}

	void OnEnable ()
	{
		// Instance is set both on enable and in Start, so the most recently enabled or started
		// component is the one returned.
		s_inst = this;
	}

	void Start()
	{
		s_inst = this;
		DontDestroyOnLoad ( gameObject );
	}

	public Database ProfileDatabase {
		get { return db; }
		set { db = value; }
	}

	public Database SystemProfileDatabase {
		get { return dbSystem; }
		set { dbSystem = value; }
	}

	public int GetProfileInt(string name, int def = 0, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				return dbSystem.GetIntValue(name, def);
			}
			return PlayerPrefs.GetInt(name, def);
		}
		return db.GetIntValue(name, def);
	}

	public void SetProfileInt(string name, int v, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				dbSystem.SetIntValue(name, v);
			} else
				PlayerPrefs.SetInt(name, v);
		} else
			db.SetIntValue(name, v);
	}

	public bool GetProfileBool(string name, bool def = false, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				return dbSystem.GetBoolValue(name, def);
			}
			// PlayerPrefs has no bool type, so the flag is stored as 1 or 0 and only a stored 1
			// reads as true; a default of true becomes 1 when the key is missing.
			return PlayerPrefs.GetInt(name, (def ? 1 : 0)) == 1 ? true : false;
		}
		return db.GetBoolValue(name, def);
	}

	public void SetProfileBool(string name, bool v, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				dbSystem.SetBoolValue(name, v);
			} else
				PlayerPrefs.SetInt(name, (v ? 1 : 0));
		} else
			db.SetBoolValue(name, v);
	}
	/// <summary>
	/// Uses the same routing as the int accessors, with PlayerPrefs floats as the fallback.
	/// </summary>
	public float GetProfilefloat(string name, float def = 0, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				return dbSystem.GetFloatValue(name, def);
			}
			return PlayerPrefs.GetFloat(name, def);
		}
		return db.GetFloatValue(name, def);
	}

	public void SetProfilefloat(string name, float v, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				dbSystem.SetFloatValue(name, v);
			} else
				PlayerPrefs.SetFloat(name, v);
		} else
			db.SetFloatValue(name, v);
	}
	public string GetProfileString(string name, string def = "", bool systemProfile = false)
	{
		if (systemProfile)
		{
			if (dbSystem != null) {
				return dbSystem.GetStringValue(name, def);
			}
			return PlayerPrefs.GetString(name, def);
		}
		return db.GetStringValue(name, def);
	}

	public void SetProfileString(string name, string v, bool systemProfile = false)
	{
		if (systemProfile) {
			if (dbSystem != null) {
				dbSystem.SetStringValue(name, v);
			} else
				PlayerPrefs.SetString(name, v);
		} else
			db.SetStringValue(name, v);
	}
}
