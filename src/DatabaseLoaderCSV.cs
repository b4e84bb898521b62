using System.Globalization;
using System.Text;

/// <summary>
/// A database as comma-separated rows for a spreadsheet: path,key,value with a header row. The
/// path is the sub-database path below the exported database ("" for its own entries, "a/b" for
/// b inside a); fields holding a comma, quote or line break are quoted.
/// </summary>
public static class DatabaseLoaderCSV
{
    /// <summary>
    /// A null path writes the header and starts at the exported database itself.
    /// </summary>
    public static void ExportIndividualCSVDatabase(StringBuilder sb, Database db, string path)
    {
        if (path == null)
        {
            sb.Append("path,key,value\n");
            path = string.Empty;
        }
        db.EnumStringEntries((k, v) => { Row(sb, path, k, v); return true; });
        db.EnumIntEntries((k, v) => { Row(sb, path, k, v.ToString(CultureInfo.InvariantCulture)); return true; });
        db.EnumFloatEntries((k, v) => { Row(sb, path, k, DatabaseLoader.FloatText(v)); return true; });
        db.EnumBoolEntries((k, v) => { Row(sb, path, k, v ? "true" : "false"); return true; });
        db.EnumSubDatabases((sub) =>
        {
            ExportIndividualCSVDatabase(sb, sub, path.Length == 0 ? sub.Name : path + "/" + sub.Name);
            return true;
        });
    }

    static void Row(StringBuilder sb, string path, string key, string value)
    {
        sb.Append(Field(path)).Append(',').Append(Field(key)).Append(',').Append(Field(value)).Append('\n');
    }

    static string Field(string s)
    {
        if (s.IndexOfAny(new char[] { ',', '"', '\n', '\r' }) < 0)
            return s;
        return "\"" + s.Replace("\"", "\"\"") + "\"";
    }
}
