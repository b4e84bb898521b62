/*
 * Exposes one bool entry of a Database as a TrackableBool, reading and writing the database on
 * every access without caching the value. A managed database, or one given only by name, is looked
 * up through DatabaseManager each time. If no database is found, reads return the default and
 * writes reach only the base tracked value. When IsReadOnly is set, writes are ignored.
 */
using UnityEngine;
using System;

public class DatabaseBool : TrackableBool
{
    Database db;
    string dbName;
    string name;
    bool defValue;

    public DatabaseBool(Database db, string name, bool defaultValue)
    {
        if (!db.IsManaged)
            this.db = db;
        this.name = name.ToLower();
        dbName = db.Name;
        defValue = defaultValue;
    }

    public DatabaseBool(string dbName, string name, bool defaultValue)
    {
        this.name = name.ToLower();
        this.dbName = dbName;
        defValue = defaultValue;
    }

	public override bool Value 
	{
		get
		{
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db == null)
                return defValue;
            return db.GetBoolValue(name, defValue);
		}
		set
		{
			if (IsReadOnly) return;
			base.Value = value;
            Database db = this.db;
            if (db == null || db.IsManaged)
                db = DatabaseManager.Instance.FindDatabase(dbName);
            if (db != null)
                db.SetBoolValue(name, value);
		}
	}
}
