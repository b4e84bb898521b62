using System.Globalization;
using System.Text;

/// <summary>
/// The game's own database text format, read and written.
///
///     # a comment runs from '#' to the end of the line (outside quotes)
///     name = "text"        string   (escapes: \" \\ \n \r \t \uXXXX)
///     count = 12           int      (digits with an optional sign)
///     speed = 2.5          float    (has a '.' or an exponent: 2.0, -0.5, 1E-05)
///     enabled = true       bool     (true or false)
///     island1              sub-database: a name followed by a block
///     {
///         level1 { physicalscenename = "Island1Level1" }
///     }
///
/// Entries are separated by white space only (one per line is usual). A name is a bare word
/// (anything but white space and  { } = " # ) or a quoted string. Names and keys ignore case, as
/// Database lower-cases them. The same key may appear once per type (cooldown1 = 2 and
/// cooldown1 = 2.0 are an int and a float); a repeated key of the same type takes the later value
/// and a repeated block adds to the earlier one. The top level of a text is the database's own
/// content: its own name is not written.
/// </summary>
public static class DatabaseLoader
{
    /// <summary>
    /// Adds the entries of text to db. Null text loads nothing and returns false; a syntax error is
    /// logged with its line and returns false, keeping what was read before it.
    /// </summary>
    public static bool LoadDatabase(Database db, string text)
    {
        if (db == null || text == null)
            return false;
        Reader reader = new Reader(text, true);
        return ReadBlock(reader, db, false);
    }

    static bool ReadBlock(Reader reader, Database db, bool nested)
    {
        while (true)
        {
            reader.SkipSpace();
            if (reader.AtEnd)
                return nested ? reader.Error("missing '}'") : true;
            if (reader.Peek == '}')
            {
                if (!nested)
                    return reader.Error("unexpected '}'");
                reader.Next();
                return true;
            }

            string name = reader.Peek == '"' ? reader.ReadQuoted() : reader.ReadWord("{}=\"#");
            if (name == null)
                return false;
            if (name.Length == 0)
                return reader.Error("expected a name");

            reader.SkipSpace();
            if (reader.Peek == '{')
            {
                reader.Next();
                if (!ReadBlock(reader, ChildDatabase(db, name), true))
                    return false;
            }
            else if (reader.Peek == '=')
            {
                reader.Next();
                reader.SkipSpace();
                if (reader.Peek == '"')
                {
                    string value = reader.ReadQuoted();
                    if (value == null)
                        return false;
                    PutString(db, name, value);
                }
                else if (!PutScalar(reader, db, name, reader.ReadWord("{}=\"#")))
                {
                    return false;
                }
            }
            else
            {
                return reader.Error("expected '=' or '{' after " + name);
            }
        }
    }

    /// <summary>
    /// Makes a name usable as a bare word of the format and as a single database level: white
    /// space, control characters and  { } = " # \ /  become '_'.
    /// </summary>
    public static string ValidateName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return name;
        StringBuilder sb = new StringBuilder(name.Length);
        foreach (char c in name)
            sb.Append(char.IsWhiteSpace(c) || char.IsControl(c) || "{}=\"#\\/".IndexOf(c) >= 0 ? '_' : c);
        return sb.ToString();
    }

    /// <summary>
    /// Writes db as text: its entries (strings, ints, floats, bools, each sorted by key) and then
    /// its sub-databases in their own order. A null name writes the content only; otherwise it is
    /// wrapped in a block of that name. Formatted text indents with tabs and spaces out the '='.
    /// </summary>
    public static void ExportIndividualDatabase(StringBuilder sb, Database db, string name, int indent = 0, bool format = false)
    {
        string pad = format ? new string('\t', indent) : string.Empty;
        string eq = format ? " = " : "=";
        if (name != null)
        {
            sb.Append(pad).Append(NameText(name)).Append(format ? " {" : "{").Append('\n');
            indent++;
            pad = format ? new string('\t', indent) : string.Empty;
        }

        db.EnumStringEntries((k, v) => { sb.Append(pad).Append(NameText(k)).Append(eq).Append(Quote(v)).Append('\n'); return true; });
        db.EnumIntEntries((k, v) => { sb.Append(pad).Append(NameText(k)).Append(eq).Append(v.ToString(CultureInfo.InvariantCulture)).Append('\n'); return true; });
        db.EnumFloatEntries((k, v) => { sb.Append(pad).Append(NameText(k)).Append(eq).Append(FloatText(v)).Append('\n'); return true; });
        db.EnumBoolEntries((k, v) => { sb.Append(pad).Append(NameText(k)).Append(eq).Append(v ? "true" : "false").Append('\n'); return true; });
        db.EnumSubDatabases((sub) => { ExportIndividualDatabase(sb, sub, sub.Name ?? string.Empty, indent, format); return true; });

        if (name != null)
            sb.Append(format ? new string('\t', indent - 1) : string.Empty).Append("}\n");
    }

    /// <summary>
    /// Copies into dst every entry and sub-database of src that dst lacks; what dst already holds
    /// is kept (Localize merges the built-in defaults under a loaded language file this way).
    /// </summary>
    public static void MergeDatabase(Database src, Database dst)
    {
        if (src == null || dst == null)
            return;
        src.EnumStringEntries((k, v) => { if (!dst.HasString(k)) dst.AddStringEntry(k, v); return true; });
        src.EnumIntEntries((k, v) => { if (!dst.HasInt(k)) dst.AddIntEntry(k, v); return true; });
        src.EnumFloatEntries((k, v) => { if (!dst.HasFloat(k)) dst.AddFloatEntry(k, v); return true; });
        src.EnumBoolEntries((k, v) => { if (!dst.HasBool(k)) dst.AddBoolEntry(k, v); return true; });
        src.EnumSubDatabases((sub) => { MergeDatabase(sub, ChildDatabase(dst, sub.Name)); return true; });
    }

    // ---- shared with DatabaseLoaderJSON and DatabaseLoaderCSV ----

    /// <summary>
    /// The direct child of that exact name, created when missing (GetSubDB alone would walk a name
    /// holding '/' as a path).
    /// </summary>
    internal static Database ChildDatabase(Database db, string name)
    {
        Database sub = db.GetSubDB(name, false);
        if (sub == null || sub.Parent != db)
            sub = db.CreateSubDB(name);
        return sub;
    }

    internal static void PutString(Database db, string key, string value)
    {
        // Add keeps an empty string, which SetStringValue would drop.
        if (db.HasString(key)) db.SetStringValue(key, value);
        else db.AddStringEntry(key, value);
    }

    /// <summary>
    /// Stores a bare word by its form: true/false as bool, digits as int, any other number as
    /// float. Anything else is an error.
    /// </summary>
    internal static bool PutScalar(Reader reader, Database db, string key, string word)
    {
        if (word == null)
            return false;
        if (string.Equals(word, "true", System.StringComparison.OrdinalIgnoreCase) ||
            string.Equals(word, "false", System.StringComparison.OrdinalIgnoreCase))
        {
            bool b = word.Length == 4;
            if (db.HasBool(key)) db.SetBoolValue(key, b);
            else db.AddBoolEntry(key, b);
            return true;
        }
        if (IsIntegerText(word))
        {
            int i;
            if (!int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
                return reader.Error("integer out of range: " + word);
            if (db.HasInt(key)) db.SetIntValue(key, i);
            else db.AddIntEntry(key, i);
            return true;
        }
        float f;
        if (word.Length > 0 && float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            if (db.HasFloat(key)) db.SetFloatValue(key, f);
            else db.AddFloatEntry(key, f);
            return true;
        }
        return reader.Error("not a value: '" + word + "' (strings need quotes)");
    }

    static bool IsIntegerText(string word)
    {
        int start = (word.StartsWith("-") || word.StartsWith("+")) ? 1 : 0;
        if (word.Length <= start)
            return false;
        for (int i = start; i < word.Length; i++)
            if (word[i] < '0' || word[i] > '9')
                return false;
        return true;
    }

    /// <summary>
    /// Shortest text that reads back to the same float, always with a '.' or exponent so that it
    /// reads back as a float and not an int.
    /// </summary>
    internal static string FloatText(float f)
    {
        string s = f.ToString("R", CultureInfo.InvariantCulture);
        if (s.IndexOfAny(new char[] { '.', 'E', 'e', 'N', 'I' }) < 0)
            s += ".0";
        return s;
    }

    /// <summary>
    /// A double-quoted string with \" \\ \n \r \t and \uXXXX for other control characters (valid
    /// JSON as well).
    /// </summary>
    internal static string Quote(string s)
    {
        StringBuilder sb = new StringBuilder(s.Length + 2);
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
            case '"': sb.Append("\\\""); break;
            case '\\': sb.Append("\\\\"); break;
            case '\n': sb.Append("\\n"); break;
            case '\r': sb.Append("\\r"); break;
            case '\t': sb.Append("\\t"); break;
            default:
                if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
                break;
            }
        }
        sb.Append('"');
        return sb.ToString();
    }

    static string NameText(string name)
    {
        if (name.Length == 0)
            return Quote(name);
        foreach (char c in name)
            if (char.IsWhiteSpace(c) || char.IsControl(c) || "{}=\"#\\".IndexOf(c) >= 0)
                return Quote(name);
        return name;
    }

    /// <summary>
    /// Character reader with line counting for the text and JSON loaders.
    /// </summary>
    internal class Reader
    {
        string text;
        int pos = 0;
        int line = 1;
        bool hashComments;

        public Reader(string text, bool hashComments)
        {
            this.text = text;
            this.hashComments = hashComments;
        }

        public bool AtEnd { get { return pos >= text.Length; } }
        public char Peek { get { return pos < text.Length ? text[pos] : '\0'; } }

        public char Next()
        {
            char c = text[pos++];
            if (c == '\n')
                line++;
            return c;
        }

        public bool Error(string message)
        {
            Utils.LogError("Database text, line " + line + ": " + message);
            return false;
        }

        public void SkipSpace()
        {
            while (!AtEnd)
            {
                if (char.IsWhiteSpace(Peek))
                    Next();
                else if (hashComments && Peek == '#')
                    while (!AtEnd && Peek != '\n') Next();
                else
                    break;
            }
        }

        /// <summary>
        /// Characters up to white space, a stop character or the end.
        /// </summary>
        public string ReadWord(string stops)
        {
            int start = pos;
            while (!AtEnd && !char.IsWhiteSpace(Peek) && stops.IndexOf(Peek) < 0)
                Next();
            return text.Substring(start, pos - start);
        }

        /// <summary>
        /// A quoted string starting at the current '"', unescaped; null (logged) when unterminated
        /// or badly escaped.
        /// </summary>
        public string ReadQuoted()
        {
            Next();
            StringBuilder sb = new StringBuilder();
            while (!AtEnd)
            {
                char c = Next();
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (AtEnd)
                    break;
                c = Next();
                switch (c)
                {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    int code;
                    if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                    {
                        Error("bad \\u escape");
                        return null;
                    }
                    pos += 4;
                    sb.Append((char)code);
                    break;
                default: sb.Append(c); break;
                }
            }
            Error("unterminated string");
            return null;
        }
    }
}
