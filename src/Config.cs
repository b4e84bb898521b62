using UnityEngine;

/// <summary>
/// Read-only app and feature settings, loaded once from Resources "config" (DatabaseLoader text
/// format). A key that is not in the file gives the default the caller passes; without the file
/// every key does.
/// </summary>
public class Config
{
	static Config s_inst = null;

	Database db = new Database();

	Config()
	{
		db.Name = "config";
		TextAsset rawData = Resources.Load("config", typeof(TextAsset)) as TextAsset;
		if (rawData != null)
		{
			db.LoadDatabase(rawData.text);
		}
	}

	public static Config Instance
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new Config();
			}
			return s_inst;
		}
	}

	public Database DB
	{
		get { return db; }
	}

	public static DatabaseBool GetBool(string key, bool defaultValue = false)
	{
		DatabaseBool value = new DatabaseBool(Instance.db, key, defaultValue);
		value.IsReadOnly = true;
		return value;
	}

	public static DatabaseInt GetInt(string key, int defaultValue)
	{
		DatabaseInt value = new DatabaseInt(Instance.db, key, defaultValue);
		value.IsReadOnly = true;
		return value;
	}

	public static DatabaseFloat GetFloat(string key, float defaultValue)
	{
		DatabaseFloat value = new DatabaseFloat(Instance.db, key, defaultValue);
		value.IsReadOnly = true;
		return value;
	}

	public static DatabaseString GetString(string key, string defaultValue)
	{
		DatabaseString value = new DatabaseString(Instance.db, key, defaultValue);
		value.IsReadOnly = true;
		return value;
	}

	/// <summary>
	/// The strings of the sub-database named key as a lookup table, or null when it is absent.
	/// </summary>
	public static StringMapper GetStringTable(string key)
	{
		Database table = Instance.db.GetSubDB(key);
		if (table == null)
		{
			return null;
		}
		return new StringMapper(table);
	}
}
