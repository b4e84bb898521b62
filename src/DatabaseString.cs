/*
 * Binds one string entry of a Database to a TrackableString, with no caching, so every read and
 * write goes to the database. A managed database, or one named only by string, is fetched by name
 * from DatabaseManager on each access. If the fetch fails, get returns the default and set changes
 * only the base value. A read-only instance ignores set.
 */
using UnityEngine;
using System;

public class DatabaseString : TrackableString
{
    Database db;
    string dbName;
    string name;
    string defValue;

    public DatabaseString(Database db, string name, string defaultValue)
    {
        if (!db.IsManaged)
            this.db = db;
        this.name = name.ToLower();
        dbName = db.Name;
        defValue = defaultValue;
    }

    public DatabaseString(string dbName, string name, string defaultValue)
    {
        this.name = name.ToLower();
        this.dbName = dbName;
        defValue = defaultValue;
    }

	override public string Value 
	{
		get
		{
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db == null)
                return defValue;
            return db.GetStringValue(name, defValue);
		}
		set
		{
			if (IsReadOnly) return;
			base.Value = value;
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db != null)
                db.SetStringValue(name, value);
		}
	}
}
