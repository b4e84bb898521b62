/*
 * Items are kept as an ordered list of strings. Set calls append to it, and the string constructor
 * fills it by undoing the escaping that ToString applies. Get calls take items in order through
 * one read cursor, so values must be read in the order and with the types they were written.
 * Floats are written in round-trip form with the invariant culture, so they read back with the
 * same value whatever the device's number format is.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Packs a sequence of values into one string and reads them back in the order written, e.g. a
/// Vector3 then an int gives "1.5,0,-2|7". Items are separated by '|' (escaped with '\' inside
/// strings); a Vector3 or Quaternion is one item of comma-separated components. Reading past the
/// end, or an item that does not parse, gives the type's default (zero, empty, identity).
/// </summary>
public class SerializeData
{
    List<string> items = new List<string>();
    /// <summary>
    /// Each Get moves this forward and nothing resets it, so reading the items a second time needs
    /// a new instance.
    /// </summary>
    int readIndex = 0;

    public SerializeData()
    {
    }

    public SerializeData(string data)
    {
        // An instance holding a single empty string writes "", and that reads back with no items;
        // GetString still returns empty.
        if (string.IsNullOrEmpty(data))
            return;
        StringBuilder item = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            char c = data[i];
            // A backslash makes the next character literal, so "a\|b" is one item, "a|b". A
            // backslash at the very end has nothing after it and is kept as an ordinary character.
            if (c == '\\' && i + 1 < data.Length)
            {
                item.Append(data[++i]);
            }
            else if (c == '|')
            {
                items.Add(item.ToString());
                item.Length = 0;
            }
            else
            {
                item.Append(c);
            }
        }
        // The last item is added here, so "a|" gives two items, "a" and "".
        items.Add(item.ToString());
    }

    /// <summary>
    /// All items held, read or not.
    /// </summary>
    public int GetNumItems()
    {
        return items.Count;
    }

    public void SetString(string value) { items.Add(value ?? string.Empty); }
    public void SetInt(int value) { items.Add(value.ToString(CultureInfo.InvariantCulture)); }
    public void SetFloat(float value) { items.Add(Text(value)); }
    public void SetBool(bool value) { items.Add(value ? "1" : "0"); }
    public void SetVector3(Vector3 v) { items.Add(Text(v.x) + "," + Text(v.y) + "," + Text(v.z)); }
    public void SetQuaternion(Quaternion q) { items.Add(Text(q.x) + "," + Text(q.y) + "," + Text(q.z) + "," + Text(q.w)); }

    public string GetString()
    {
        return NextItem() ?? string.Empty;
    }

    public int GetInt()
    {
        int value;
        int.TryParse(NextItem(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public float GetFloat()
    {
        return Number(NextItem());
    }

    public bool GetBool()
    {
        // Any item other than "1", including a missing one, reads as false.
        return NextItem() == "1";
    }

    public Vector3 GetVector3()
    {
        float[] f = Numbers(NextItem(), 3);
        return f == null ? Vector3.zero : new Vector3(f[0], f[1], f[2]);
    }

    public Quaternion GetQuaternion()
    {
        float[] f = Numbers(NextItem(), 4);
        return f == null ? Quaternion.identity : new Quaternion(f[0], f[1], f[2], f[3]);
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < items.Count; i++)
        {
            if (i > 0)
                sb.Append('|');
            foreach (char c in items[i])
            {
                // Commas are not escaped because they only split components inside a single item.
                if (c == '|' || c == '\\')
                    sb.Append('\\');
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    string NextItem()
    {
        return readIndex < items.Count ? items[readIndex++] : null;
    }

    static string Text(float f)
    {
        return f.ToString("R", CultureInfo.InvariantCulture);
    }

    static float Number(string s)
    {
        float value;
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    static float[] Numbers(string s, int count)
    {
        if (s == null)
            return null;
        string[] parts = s.Split(',');
        if (parts.Length != count)
            return null;
        float[] f = new float[count];
        // A component that does not parse becomes 0 while the others keep their values, e.g.
        // "1,x,3" reads as (1,0,3).
        for (int i = 0; i < count; i++)
            f[i] = Number(parts[i]);
        return f;
    }
}
