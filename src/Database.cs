/*
 * Stores named float, int, bool and string values in a tree of databases, lowercasing every key so
 * lookups ignore case. Each Database keeps four sorted value lists and a dictionary of child
 * databases, and each child keeps a reference to its parent so Path can be built upward. Set and
 * Add calls, and writes through DatabaseValue.Value, raise the dirty flag; Get calls in lean mode
 * prune entries equal to the caller's default. Text import and export go to the DatabaseLoader
 * classes, and the Enum methods visit entries until a callback returns false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wraps one loosely typed value; the Is properties test the boxed runtime type, so a boxed 3
/// reports IsInt but not IsFloat.
/// </summary>
public class DatabaseValue
{
    public object dataHolder;
    public Database db;

    public bool IsString { get {return (dataHolder as string) != null;} }
    public bool IsBool { get { return (dataHolder as bool?) != null; } }
    public bool IsInt { get { return (dataHolder as int?) != null; } }
    public bool IsFloat { get { return (dataHolder as float?) != null; } }

    /// <summary>
    /// Only writes through Value mark the owning database dirty, and only when db is set; assigning
    /// dataHolder directly skips that.
    /// </summary>
    public object Value 
    { 
        get { return dataHolder; } 
        set { dataHolder = value; if (db != null) db.IsDirty = true; }
    }
    
}

public class Database
{
    // info name 
    string name;

    // sub data
    Dictionary<string, Database> subDBList;

    // list of variables
    SortedList<string, float> floatList;
    /// <summary>
    /// All four lists hold lowercased keys, and SortedList keeps them in ascending key order, which
    /// is the order the Enum methods report.
    /// </summary>
    SortedList<string, bool> boolList;
    SortedList<string, string> stringList;
    SortedList<string, int> intList;

    /// <summary>
    /// Null only for a root; Path stops below the root, so a root's name never appears in a child's
    /// path.
    /// </summary>
    Database parent;
    /// <summary>
    /// Read by the DatabaseBool, DatabaseFloat, DatabaseInt and DatabaseString wrappers: when true
    /// they look the database up by name on access instead of holding this reference.
    /// </summary>
    bool managed = false;
    /// <summary>
    /// Raised by every Set and Add call; nothing in this class clears it, so callers reset it
    /// through IsDirty.
    /// </summary>
    bool dirty = false;
    /// <summary>
    /// When true, Get calls remove an entry whose stored value equals the default passed in; see
    /// GetFloatValue.
    /// </summary>
    bool lean = false;

    // random text for comment
    static int randomComment = 0;
    
    /// <summary>
    /// The public constructor makes a root; children come from CreateSubDB through the private
    /// constructor below so their parent is set.
    /// </summary>
    public Database()
    {
        Reset();
        parent = null;
    }

    Database(Database parent)
    {
        Reset();
        this.parent = parent;
    }

    public bool IsDirty { get { return dirty; } set { dirty = value; } }
    public bool IsManaged { get { return managed;} set { managed = value; } }
    /// <summary>
    /// Setting this reaches every descendant, because each child's setter enumerates its own
    /// children in turn; CreateSubDB also copies it to new children.
    /// </summary>
    public bool IsRunningLean { 
        get { return lean; } 
        set 
        {
            lean = value; 
            EnumSubDatabases(delegate(Database db)
            {
                db.IsRunningLean = value;
                return true;
            });
        } 
    }
    public string Name { get { return name; } set { name = value; } }
    public Database Parent { get { return parent; } }
    /// <summary>
    /// Joins names from just below the root down to this database: root R with child a and
    /// grandchild b gives b.Path = "a/b", a.Path = "a", and R.Path = R's own Name.
    /// </summary>
    public string Path 
    { 
        get 
        { 
            string path = Name;
            Database db = Parent;
            while (db != null)
            {
                if (db.Parent != null)
                    path = db.Name + "/" + path;
                db = db.Parent;
            }
            return path; 
        } 
    }
    public int NumSubDB { get { return subDBList.Count;} }
    public int NumStringEntries { get { return stringList.Count;} }
    public int NumIntEntries { get { return intList.Count;} }
    public int NumFloatEntries { get { return floatList.Count;} }
    public int NumBoolEntries { get { return boolList.Count;} }

    /// <summary>
    /// Drops children as well as values, whereas Clear keeps children.
    /// </summary>
    public void Reset()
    {
        subDBList = new Dictionary<string, Database>();
        Clear();
    }

    /// <summary>
    /// Replaces the value lists with empty ones and leaves children, dirty and lean untouched.
    /// </summary>
    public void Clear()
    {
        floatList = new SortedList<string, float>();
        intList = new SortedList<string, int>();
        boolList = new SortedList<string, bool>();
        stringList = new SortedList<string, string>();
    }

    /// <summary>
    /// Resolves a slash-separated path one level at a time: for "audio/sfx" it finds child "audio"
    /// and recurses with "sfx". With createOnFail each missing level is created; without it a
    /// missing level gives null. Any exception, such as ToLower on a null name, is logged and null
    /// returned.
    /// </summary>
    public Database GetSubDB(string name, bool createOnFail = false)
    {
        try
        {
            name = name.ToLower();
            Database db;
            // A key that itself contains a slash, possible through CreateSubDB, is matched whole
            // here before the path is split.
            if (subDBList.TryGetValue(name, out db))
                return db;
            if (name.Contains("/"))
            {
                // Only the first segment is split off; the rest, which may hold more slashes, goes
                // to the recursive call.
                string actualName = name.Substring(0, name.IndexOf('/'));
                if (subDBList.TryGetValue(actualName, out db))
                    return db.GetSubDB(name.Substring(name.IndexOf('/') + 1), createOnFail);
                // The first segment was just found absent, so CreateSubDB cannot hit its duplicate
                // check here.
                if (createOnFail)
                {
                    db = CreateSubDB(actualName);
                    return db.GetSubDB(name.Substring(name.IndexOf('/') + 1), createOnFail);
                }
            }
            else
            {
                if (createOnFail)
                    return CreateSubDB(name);
            }
        }
        catch (System.Exception e)
        {
            Utils.LogError("Exception: " + e);
        }
        return null;
    }

    /// <summary>
    /// Searches depth-first: this level's GetSubDB first, which also follows paths, then each
    /// child's FindSubDB in dictionary order, returning the first hit or null.
    /// </summary>
    public Database FindSubDB(string name)
    {
        name = name.ToLower();
        Database db = GetSubDB(name, false);
        if (db == null)
        {
            // Check all of our sub databases for the subDB
            foreach (var d in subDBList)
            {
                db = d.Value.FindSubDB(name);
                if (db != null)
                    return db;
            }
        }
        return db;
    }

    /// <summary>
    /// Walks the dictionary in its enumeration order at O(index) cost; a negative or too-large
    /// index returns null.
    /// </summary>
    public Database GetSubDB(int index)
    {
        foreach (KeyValuePair<string, Database> pair in subDBList)
        {
            if (index == 0)
                return pair.Value;
            index--;
        }
        return null;
    }

    public string GetSubDBName(int index)
    {
        Database db = GetSubDB(index);
        if (db != null)
            return db.Name;
        return null;
    }

    /// <summary>
    /// In lean mode a stored value approximately equal to defValue is removed yet still returned;
    /// later reads then return the same number through the default path. E.g. a stored 0 read with
    /// default 0 is pruned. The removal does not set dirty.
    /// </summary>
    public float GetFloatValue(string name, float defValue = 0)
    {
        float val = defValue;
        if (floatList.TryGetValue(name.ToLower(), out val))
        {
            if (lean && Mathf.Approximately(val, defValue))
                floatList.Remove(name.ToLower());
            return val;
        }
        return defValue;
    }

    /// <summary>
    /// Remove then Add acts as an overwrite, because SortedList.Add throws on an existing key;
    /// dirty is set even when the value is unchanged.
    /// </summary>
    public void SetFloatValue(string name, float val)
    {
        dirty = true;
        name = name.ToLower();
        floatList.Remove(name);
        floatList.Add(name, val);
    }

    /// <summary>
    /// A missing key counts as 0: adding 2.5 to an absent "speed" stores 2.5.
    /// </summary>
    public void IncrFloatValue(string name, float val)
    {
        SetFloatValue(name, GetFloatValue(name) + val);
    }

    /// <summary>
    /// Same lean pruning as GetFloatValue, but with exact equality.
    /// </summary>
    public bool GetBoolValue(string name, bool defValue = false)
    {
        bool val = defValue;
        if (boolList.TryGetValue(name.ToLower(), out val))
        {
            if (lean && val == defValue)
                boolList.Remove(name.ToLower());
            return val;
        }   
        return defValue;
    }

    public void SetBoolValue(string name, bool val)
    {
        dirty = true;
        name = name.ToLower();
        boolList.Remove(name);
        boolList.Add(name, val);
    }

    public int GetIntValue(string name, int defValue = 0)
    {
        int val = defValue;
        if (intList.TryGetValue(name.ToLower(), out val))
        {
            if (lean && val == defValue)
                intList.Remove(name.ToLower());
            return val;
        }
        return defValue;
    }

    public void SetIntValue(string name, int val)
    {
        dirty = true;
        name = name.ToLower();
        intList.Remove(name);
        intList.Add(name, val);
    }

    public void IncrIntValue(string name, int val)
    {
        SetIntValue(name, GetIntValue(name, 0) + val);
    }
    
    /// <summary>
    /// Lean pruning compares against def; for an absent key def is returned, not the empty string
    /// val starts as.
    /// </summary>
    public string GetStringValue(string name, string def = "")
    {
        string val = string.Empty;
        if (stringList.TryGetValue(name.ToLower(), out val))
        {
            if (lean && val == def)
                stringList.Remove(name.ToLower());
            return val;
        }
        return def;
    }

    /// <summary>
    /// A null or empty value deletes the key, so Set never stores an empty string and HasString
    /// then reports false; AddStringEntry makes no such check.
    /// </summary>
    public void SetStringValue(string name, string val)
    {
        dirty = true;
        name = name.ToLower();
        stringList.Remove(name);
        if (!string.IsNullOrEmpty(val))
            stringList.Add(name, val);
    }

    /// <summary>
    /// A missing key yields SerializeData built from an empty string.
    /// </summary>
    public SerializeData GetSerializableString(string name)
    {
        return new SerializeData(GetStringValue(name, string.Empty));
    }

    /// <summary>
    /// A null or empty name returns false rather than throwing from ToLower; the other Has methods
    /// do the same.
    /// </summary>
    public bool HasString(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        name = name.ToLower();
        return stringList.ContainsKey(name);
    }

    public bool HasInt(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        return intList.ContainsKey(name.ToLower());
    }

    public bool HasFloat(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        name = name.ToLower();
        return floatList.ContainsKey(name);
    }

    public bool HasBool(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        name = name.ToLower();
        return boolList.ContainsKey(name);
    }

    /// <summary>
    /// Unlike SetFloatValue this refuses to overwrite: a duplicate key logs an error naming Path
    /// and returns false, leaving the value and the dirty flag unchanged. The string, int and bool
    /// versions behave the same way.
    /// </summary>
    public bool AddFloatEntry(string name, float value)
    {
        name = name.ToLower();
        if (floatList.ContainsKey(name))
        {
            Utils.LogError("Database " + Path + " already has a float value for " + name);
            return false;
        }
        dirty = true;
        floatList.Add(name, value);
        return true;
    }

    public bool AddStringEntry(string name, string value)
    {
        name = name.ToLower();
        if (stringList.ContainsKey(name))
        {
            Utils.LogError("Database " + Path + " already has a string value for " + name);
            return false;
        }
        dirty = true;
        stringList.Add(name, value);
        return true;
    }

    public bool AddIntEntry(string name, int value)
    {
        name = name.ToLower();
        if (intList.ContainsKey(name))
        {
            Utils.LogError("Database " + Path + " already has a int value for " + name);
            return false;
        }
        dirty = true;
        intList.Add(name, value);
        return true;
    }

    public bool AddBoolEntry(string name, bool value)
    {
        name = name.ToLower();
        if (boolList.ContainsKey(name))
        {
            Utils.LogError("Database " + Path + " already has a bool value for " + name);
            return false;
        }
        dirty = true;
        boolList.Add(name, value);
        return true;
    }

    /// <summary>
    /// Logs and returns null when the lowercased name exists. A new child gets this database as
    /// parent and inherits the current lean mode; dirty is not set.
    /// </summary>
    public Database CreateSubDB(string name)
    {
        name = name.ToLower();
        if (subDBList.ContainsKey(name))
        {
            Utils.LogError("Database " + Path + " already has a sub-DB value for " + name);
            return null;
        }
        Database subDB = new Database(this);
        subDB.Name = name;
        subDB.IsRunningLean = IsRunningLean;
        subDBList.Add(name, subDB);
        return subDB;
    }

    // Remove a sub DB
    public bool RemoveSubDB(string name)
    {
        // Returns false when no child has that name; the removed child keeps its parent reference.
        return subDBList.Remove(name.ToLower());
    }

    /// <summary>
    /// Removes by name only, so whichever child of this database has db's name is removed, whether
    /// or not it is db itself.
    /// </summary>
    public bool RemoveSubDB(Database db)
    {
        return RemoveSubDB(db.Name);
    }

    public delegate bool EnumSubDatabaseCallback(Database db);

    /// <summary>
    /// Stops as soon as the callback returns false. The callback must not add or remove children of
    /// this database, because changing a Dictionary while enumerating it makes the enumerator
    /// throw.
    /// </summary>
    public void EnumSubDatabases(EnumSubDatabaseCallback callback)
    {
        foreach (KeyValuePair<string, Database> pair in subDBList)
        {
            if (!callback(pair.Value)) break;
        }
    }

    /// <summary>
    /// Walks the sorted keys to position index; an out-of-range index leaves key and val empty. The
    /// int, float and bool versions below behave the same way, with 0 or false as the value.
    /// </summary>
    [System.Obsolete("EnumString with index is slow. Use enum with callback instead.")]
    public void EnumStringEntries(int index, out string key, out string val)
    { 
        key = string.Empty;
        val = string.Empty;
        foreach (KeyValuePair<string, string> pair in stringList)
        {
            if (index == 0)
            {
                key = pair.Key;
                val = pair.Value;
                break;
            }
            index--;
        }
    }

    public delegate bool EnumStringsCallback(string key, string val);
    
    /// <summary>
    /// Entries arrive in ascending key order; returning false stops the walk early.
    /// </summary>
    public void EnumStringEntries(EnumStringsCallback callback)
    {
        foreach (KeyValuePair<string, string> pair in stringList)
        {
            if (!callback(pair.Key, pair.Value)) break;
        }
    }

    public delegate bool EnumIntCallback(string key, int val);
    
    public void EnumIntEntries(EnumIntCallback callback)
    {
        foreach (KeyValuePair<string, int> pair in intList)
        {
            if (!callback(pair.Key, pair.Value)) break;
        }
    }

    [System.Obsolete("EnumIntEntries with index is slow. Use EnumIntEntries with delgate instead.")]
    public void EnumIntEntries(int index, out string key, out int val)
    {
        key = string.Empty;
        val = 0;
        foreach (KeyValuePair<string, int> pair in intList)
        {
            if (index == 0)
            {
                key = pair.Key;
                val = pair.Value;
                break;
            }
            index--;
        }
    }

    public delegate bool EnumFloatCallback(string key, float val);

    public void EnumFloatEntries(EnumFloatCallback callback)
    {
        foreach (KeyValuePair<string, float> pair in floatList)
        {
            if (!callback(pair.Key, pair.Value)) break;
        }
    }

    [System.Obsolete("EnumFloatEntries with index is slow. Use EnumFloatEntries with delgate instead.")]
    public void EnumFloatEntries(int index, out string key, out float val)
    {
        key = string.Empty;
        val = 0;
        foreach (KeyValuePair<string, float> pair in floatList)
        {
            if (index == 0)
            {
                key = pair.Key;
                val = pair.Value;
                break;
            }
            index--;
        }
    }

    public delegate bool EnumBoolCallback(string key, bool val);

    public void EnumBoolEntries(EnumBoolCallback callback)
    {
        foreach (KeyValuePair<string, bool> pair in boolList)
        {
            if (!callback(pair.Key, pair.Value)) break;
        }
    }

    [System.Obsolete("EnumBoolEntries with index is slow. Use EnumBoolEntries with delgate instead.")]
    public void EnumBoolEntries(int index, out string key, out bool val)
    {
        key = string.Empty;
        val = false;
        foreach (KeyValuePair<string, bool> pair in boolList)
        {
            if (index == 0)
            {
                key = pair.Key;
                val = pair.Value;
                break;
            }
            index--;
        }
    }

    /// <summary>
    /// Delegates to DatabaseLoader.ValidateName and uses none of this instance's state.
    /// </summary>
    public string ValidateKeyName(string name)
    {
        return DatabaseLoader.ValidateName(name);
    }

    /// <summary>
    /// The opening brace is written here before the exporter appends the rest; output past the
    /// builder's 102400-character maximum makes StringBuilder throw ArgumentOutOfRangeException.
    /// </summary>
    public string ToJSONString(bool mini)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(4096, 102400);
        sb.Append("{");
        DatabaseLoaderJSON.ExportIndividualJSONDatabase(sb, this, null, mini, true);
        return sb.ToString();
    }
    
    public string ToCSVString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(4096, 102400);
        DatabaseLoaderCSV.ExportIndividualCSVDatabase(sb, this, null);
        return sb.ToString();
    }

    /// <summary>
    /// Uses the DatabaseLoader text format, with builder capacity capped at 524288 characters.
    /// </summary>
    public override string ToString()
    {
        
        System.Text.StringBuilder sb = new System.Text.StringBuilder(65536, 524288);
        DatabaseLoader.ExportIndividualDatabase(sb, this, null);
        return sb.ToString();
    }

    public string ToFormattedString()
    {

        System.Text.StringBuilder sb = new System.Text.StringBuilder(65536, 524288);
        DatabaseLoader.ExportIndividualDatabase(sb, this, null, 0, true);
        return sb.ToString();
    }

    /// <summary>
    /// Pads the text to at least minLength characters by prepending one "#" line per pass, picked
    /// from seven fixed texts using the tick count and the shared randomComment counter. The first
    /// pass in a process computes 0 * ticks + 0, which selects case 0. The int cast can be negative
    /// and C# % keeps the sign, so some passes match no case and only advance the counter.
    /// </summary>
    public string ToString(int minLength, bool format = false)
    {
        string str = format ? ToFormattedString() : ToString();
        while (str.Length < minLength)
        {
            int comment = ((int)System.DateTime.Now.Ticks * randomComment + randomComment) % 7;
            ++randomComment;
            switch(comment)
            {
                // no magic for the poor - http://memory-alpha.wikia.com/wiki/B%27tardat_Nolak
                case 0:
                    str = "# This is not the data you're looking for. You can go about your business. Move along." + System.Environment.NewLine + str;
                    break;
                // http://www.quotegeek.com/toptagquotes/bones/2
                case 1:
                    str = "# He's dead Jim" + System.Environment.NewLine + str;
                    break;
                //http://en.wikipedia.org/wiki/S_Mart
                case 2:
                    str = "# Shop smart, shop S Mart" + System.Environment.NewLine + str;
                    break;
                // http://en.wikipedia.org/wiki/List_of_Seaman_characters
                case 3:
                    str = "# Reindeer Flotilla" + System.Environment.NewLine + str;
                    break;
                // http://memory-alpha.wikia.com/wiki/Category:Quotes_spoken_by_Q
                case 4:
                    str = "# I think we've just encoutered the middle of this conversation." + System.Environment.NewLine + str;
                    break;
                case 5:
                    str = "# Yeah, well, you know, thatâ€™s just, like, your opinion, man." + System.Environment.NewLine + str;
                    break;
                case 6:
                    str = "# Welcome to Milliways." + System.Environment.NewLine + str;
                    break;
            }    
        }
        return str;
    }

    /// <summary>
    /// Passes this database and the text to DatabaseLoader.LoadDatabase; JSON text goes through
    /// LoadJSONDatabase instead.
    /// </summary>
    public void LoadDatabase(string text)
    {
        DatabaseLoader.LoadDatabase(this, text);    
    }

    public void LoadJSONDatabase(string text)
    {
        DatabaseLoaderJSON.LoadDatabase(this, text);
    }
}
