/*
 * Wraps one int entry of a Database as a TrackableInt, but unlike the bool, float and string
 * wrappers it caches the value. The stored value is read once at construction into current. Value
 * reads and writes only that cache, and Flush writes the cache back through DBValue before calling
 * the base Flush. Changes others make to the database after construction are therefore not seen.
 */
using UnityEngine;
using System;

public class DatabaseInt : TrackableInt
{
    Database db;
    string dbName;
    string name;
    int defValue;
    int current;

    public DatabaseInt(Database db, string name, int defaultValue)
    {
        if (!db.IsManaged)
            this.db = db;
        this.name = name.ToLower();
        dbName = db.Name;
        defValue = defaultValue;
        // DBValue needs name, dbName and defValue to be set already, so this read comes last.
        current = DBValue;
    }

    public DatabaseInt(string dbName, string name, int defaultValue)
    {
        this.dbName = dbName;
        defValue = defaultValue;
        this.name = name.ToLower();
        current = DBValue;
    }

	public override int Value 
	{ 
		get 
		{ 
			return current;
		}
		set 
		{
			current = value;
		}
	}

	private int DBValue
	{
		get
		{
            Database db = this.db;
            if (db == null)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db == null)
                return defValue;
            return db.GetIntValue(name, defValue);
		}
		set
		{
			if (IsReadOnly) return;
			base.Value = value;
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db != null)
                db.SetIntValue(name, value);
		}
	}

    public override void Flush()
    {
        DBValue = Value;
        base.Flush();
    }
}
