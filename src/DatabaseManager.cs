using System;
using System.Collections.Generic;

/// <summary>
/// Registry of databases by name (ignoring case). Database-backed values built on a managed
/// database keep only its name and look it up here on every access, so registering a replacement
/// under the same name redirects them all.
/// </summary>
public class DatabaseManager
{
    static DatabaseManager s_inst = null;

    Dictionary<string, Database> databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

    public static DatabaseManager Instance
    {
        get
        {
            if (s_inst == null)
                s_inst = new DatabaseManager();
            return s_inst;
        }
    }

    /// <summary>
    /// The database registered under name, or null.
    /// </summary>
    public Database FindDatabase(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        Database db;
        databases.TryGetValue(name, out db);
        return db;
    }

    /// <summary>
    /// Registers db under name, in place of any earlier one, and sets whether it is managed.
    /// </summary>
    public void ManageDatabase(string name, Database db, bool managed)
    {
        db.IsManaged = managed;
        databases[name] = db;
    }

    /// <summary>
    /// Puts db in place of the database registered under name, taking over its managed state
    /// (managed when nothing was registered yet).
    /// </summary>
    public void ReplaceDatabase(string name, Database db)
    {
        Database old = FindDatabase(name);
        ManageDatabase(name, db, old == null || old.IsManaged);
    }
}
