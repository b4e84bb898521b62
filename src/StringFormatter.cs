using UnityEngine;
using System.Collections.Generic;
using System.Text;

//a string formatter tries to find text within the string to make a difference of. the idea is that
// item drops, item on/off status, and activity reports
// and whatnot might be able to still be done in addition to other things like the tool tip that we need.

public class StringFormatter {
  StringBuilder sb = new StringBuilder(1024);

  //this is a singleton
  static StringFormatter s_formatter = null;
  public static StringFormatter Instance {
    get {
      if (s_formatter == null) { 
        s_formatter = new StringFormatter();
        // The shared instance registers its own "%%" parser first, so parsers added later are
        // tried before it.
        s_formatter.AddStringParser(s_formatter.selfParse);
      }
      return s_formatter;
    }
  }

  //we may need a special parser in the future for getting at located strings first instead of
  // numeric replacements, but for now we just have a for-loop to look for a match
  private string selfParse(ref string key) {
    //locate the string in the list
    if (key == "%%") {
      Utils.Log("Looking for key in selfParse: " + key + " and converting to " + Localize.GetString("percentsymbol"));
      return Localize.GetString("percentsymbol");
    } 
    return null;
  }


  public delegate string ParseString(ref string key);
  private class StringOwner : List.Element {
    public ParseString parser;
  }
  List parseList = new List();

  public void AddStringParser(ParseString parser) {
    StringOwner newSO = new StringOwner();
    newSO.parser = parser;
    // Inserted at the head, so the newest parser gets the first chance at a key.
    parseList.InsertHead(newSO);
  }



  /// <summary>
  /// Counts keys that some parser resolves; stops at the first index that returns null.
  /// </summary>
  public int GetNumKeyValues(ref string s) {
    int count = 0;
    while (GetKey(count, ref s) != null)
      count++;
    return count;
  }

  public string GetKey(int n, ref string s) {
    sb.Length = 0;
    sb.Append(s);
    for (int i = 0; i < sb.Length; ++i) {
      if (sb[i] == '%') {  //look for matches
        int j = i + 1;
        for (; j < sb.Length; ++j) {
          if (sb[j] == '%')
            break;
        }

        if (j < sb.Length && sb[j] == '%') {
          // Keys are passed without the leading percent sign but with the trailing one, unlike
          // FormatString, which includes both.
          if (i + 1 != j - i) {
            string key = sb.ToString(i + 1, j - i);
            if (parseList.ResetEnumeration()) {
              while (parseList.NextEnumeration()) {
                StringOwner SO = parseList.GetCurrentEnumeration() as StringOwner;
                if (SO == null)
                  continue;
                string replacement = SO.parser(ref key);
                if (replacement != null) {
                  // Only index 0 ever returns a replacement; any other n breaks out and continues
                  // scanning, so the result is null.
                  if (n == 0) {
                    return replacement;
                  } else {
                    break;
                  }
                }
              }
            }
          }
          i = j;
        } else {
          i = sb.Length;
        }
      }
    }
    return null;
  }

  public string FormatString(string s) {
    return FormatString(s, null);
  }

  //Go through our string and build a replacement string
  public string FormatString(string s, ParseString customParser) {
    sb.Length = 0;
    sb.Append(s);
    for (int i = 0; i < sb.Length; ++i) {
      if (sb[i] == '%') {  //look for matches
        int j = i + 1;
        for (; j < sb.Length; ++j) {
          if (sb[j] == '%')
            break;
        }

        if (j < sb.Length && sb[j] == '%') {
          // The key includes both percent signs, e.g. "%%" or "%error%".
          string key = sb.ToString(i, (j - i) + 1);
          bool foundMatch = false;
          if (customParser != null) {
            string replacement = customParser(ref key);
            if (replacement != null) {
              // Replace swaps every occurrence of the key in the whole buffer.
              sb.Replace(key, replacement);

              // Skips past the inserted text so a percent sign in the replacement is not parsed
              // again; the loop's ++i then lands on the character right after it.
              i += replacement.Length - 1;
              foundMatch = true;
            }
          }
          if (!foundMatch) {
            if (parseList.ResetEnumeration()) {
              while (parseList.NextEnumeration()) {
                StringOwner SO = parseList.GetCurrentEnumeration() as StringOwner;
                if (SO == null)
                  continue;
                string replacement = SO.parser(ref key);
                if (replacement != null) {
                  sb.Replace(key, replacement);

                  i += replacement.Length - 1;
                  foundMatch = true;
                  break;
                }
              }
            }
          }
          if (!foundMatch && Application.isPlaying)
            Utils.LogError("Encoded key was not found. Couldn't find " + key);
        } else {
          // An unmatched percent sign ends the scan; the remaining text is kept as is.
          i = sb.Length;
        }
      }
    }
    return sb.ToString();
  }
}
