using System.Globalization;
using System.Text;

/// <summary>
/// A database as JSON: an object per database, strings as strings, ints as numbers without a
/// point, floats with a point or exponent, bools as true/false. A key held in two types appears
/// twice in the object, and loading reads both back.
/// </summary>
public static class DatabaseLoaderJSON
{
    /// <summary>
    /// Adds the members of a JSON object to db: objects become sub-databases, arrays become
    /// sub-databases keyed "0", "1", ..., and null members are skipped. Returns false (logged) on
    /// a syntax error.
    /// </summary>
    public static bool LoadDatabase(Database db, string text)
    {
        if (db == null || text == null)
            return false;
        DatabaseLoader.Reader reader = new DatabaseLoader.Reader(text, false);
        reader.SkipSpace();
        if (reader.Peek != '{')
            return reader.Error("expected '{'");
        if (!ReadObject(reader, db))
            return false;
        reader.SkipSpace();
        return reader.AtEnd || reader.Error("text after the closing '}'");
    }

    static bool ReadObject(DatabaseLoader.Reader reader, Database db)
    {
        reader.Next();
        reader.SkipSpace();
        if (reader.Peek == '}')
        {
            reader.Next();
            return true;
        }
        while (true)
        {
            reader.SkipSpace();
            if (reader.Peek != '"')
                return reader.Error("expected a quoted key");
            string key = reader.ReadQuoted();
            if (key == null)
                return false;
            reader.SkipSpace();
            if (reader.Peek != ':')
                return reader.Error("expected ':' after \"" + key + "\"");
            reader.Next();
            if (!ReadValue(reader, db, key))
                return false;
            reader.SkipSpace();
            char c = reader.AtEnd ? '\0' : reader.Next();
            if (c == '}')
                return true;
            if (c != ',')
                return reader.Error("expected ',' or '}'");
        }
    }

    static bool ReadValue(DatabaseLoader.Reader reader, Database db, string key)
    {
        reader.SkipSpace();
        char c = reader.Peek;
        if (c == '{')
            return ReadObject(reader, DatabaseLoader.ChildDatabase(db, key));
        if (c == '[')
        {
            Database array = DatabaseLoader.ChildDatabase(db, key);
            reader.Next();
            reader.SkipSpace();
            if (reader.Peek == ']')
            {
                reader.Next();
                return true;
            }
            for (int i = 0; ; i++)
            {
                if (!ReadValue(reader, array, i.ToString(CultureInfo.InvariantCulture)))
                    return false;
                reader.SkipSpace();
                char s = reader.AtEnd ? '\0' : reader.Next();
                if (s == ']')
                    return true;
                if (s != ',')
                    return reader.Error("expected ',' or ']'");
            }
        }
        if (c == '"')
        {
            string value = reader.ReadQuoted();
            if (value == null)
                return false;
            DatabaseLoader.PutString(db, key, value);
            return true;
        }
        string word = reader.ReadWord(",:{}[]\"");
        if (word == "null")
            return true;
        return DatabaseLoader.PutScalar(reader, db, key, word);
    }

    /// <summary>
    /// Writes the members of db and its closing '}' (the caller has written the opening '{' of the
    /// top object), then ',' unless last. With a name, the object is written as a member: "name":{.
    /// mini leaves out all white space.
    /// </summary>
    public static void ExportIndividualJSONDatabase(StringBuilder sb, Database db, string name, bool mini, bool last)
    {
        Export(sb, db, name, mini, last, 1);
    }

    static void Export(StringBuilder sb, Database db, string name, bool mini, bool last, int depth)
    {
        string pad = mini ? string.Empty : "\n" + new string('\t', depth);
        string colon = mini ? ":" : ": ";
        if (name != null)
        {
            sb.Append(DatabaseLoader.Quote(name)).Append(colon).Append('{');
            depth++;
            pad = mini ? string.Empty : "\n" + new string('\t', depth);
        }

        int total = db.NumStringEntries + db.NumIntEntries + db.NumFloatEntries + db.NumBoolEntries + db.NumSubDB;
        int count = 0;
        db.EnumStringEntries((k, v) => { Member(sb, pad, k, colon, DatabaseLoader.Quote(v), ++count == total); return true; });
        db.EnumIntEntries((k, v) => { Member(sb, pad, k, colon, v.ToString(CultureInfo.InvariantCulture), ++count == total); return true; });
        db.EnumFloatEntries((k, v) => { Member(sb, pad, k, colon, DatabaseLoader.FloatText(v), ++count == total); return true; });
        db.EnumBoolEntries((k, v) => { Member(sb, pad, k, colon, v ? "true" : "false", ++count == total); return true; });
        db.EnumSubDatabases((sub) =>
        {
            sb.Append(pad);
            Export(sb, sub, sub.Name ?? string.Empty, mini, ++count == total, depth);
            return true;
        });

        if (!mini && total > 0)
            sb.Append('\n').Append('\t', depth - 1);
        sb.Append('}');
        if (!last)
            sb.Append(',');
    }

    static void Member(StringBuilder sb, string pad, string key, string colon, string value, bool last)
    {
        sb.Append(pad).Append(DatabaseLoader.Quote(key)).Append(colon).Append(value);
        if (!last)
            sb.Append(',');
    }
}
