/*
 * Presents one float entry of a Database as a TrackableFloat and goes to the database on every get
 * and set. When the database is managed, or was given only by name, it is looked up by name
 * through DatabaseManager on each access. A lookup that finds nothing makes reads return the
 * default and leaves writes in the base value only. Writes are ignored when IsReadOnly is set.
 */
using UnityEngine;
using System;

public class DatabaseFloat : TrackableFloat
{
    Database db;
    string dbName;
    string name;
    float defValue;

    public DatabaseFloat(Database db, string name, float defaultValue)
    {
        if (!db.IsManaged)
            this.db = db;
        this.name = name.ToLower();
        dbName = db.Name;
        defValue = defaultValue;
    }

    public DatabaseFloat(string dbName, string name, float defaultValue)
    {
        this.name = name.ToLower();
        this.dbName = dbName;
        defValue = defaultValue;
    }

	public override float Value 
	{
		get
		{
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db == null)
                return defValue;
            return db.GetFloatValue(name, defValue);
		}
		set
		{
			if (IsReadOnly) return;
			base.Value = value;
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db != null)
                db.SetFloatValue(name, value);
		}
	}
}
