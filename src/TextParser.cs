/*
 * Word-wraps a string into lines of at most the given length, breaking at the last space that
 * fits. A word with no space in reach is kept whole on its own over-long line. StraightParseText
 * runs the same scan twice: first to count lines for the array, then to fill it.
 */
using UnityEngine;

public class TextParser {
  string original;
  string[] lines;
  int numCharsPerLine = 20; // when really long words are encountered, bump to the end
  // of the current line instead of breaking up the word.
  public TextParser(string s, int lineLength) {
    numCharsPerLine = lineLength;
    original = s;
    StraightParseText(s);
  }
  void StraightParseText(string original) {
    string s = original;
    int numLines = 1;
    while (s.Length > numCharsPerLine) {
      // Starting at index numCharsPerLine, which exists because the string is longer, lets a line
      // be exactly that long. With length 8, "hello world foo" breaks at the space at 5 into
      // "hello", then "world" and "foo", three lines.
      int i = numCharsPerLine;
      for (; i >= 0; --i) {
        if (s[i] == ' ')
          break;
      }
      if (i >= 0) {
        numLines++;
        if (i + 1 < s.Length)
          s = s.Substring(i + 1);
        else s = string.Empty;
      } else {
        // No space in reach, so the line runs to the next space or to the end of the string.
        i = numCharsPerLine;
        for (; i < s.Length; ++i) {
          if (s[i] == ' ')
            break;
        }
        
        if (i+1 < s.Length) {
          s = s.Substring(i + 1);
        }
        else s = string.Empty;
        // A long word that ends the text is the last line, so no further line is counted.
        if (s.Length > 0)
         numLines++;
      }
    }
    lines = new string[numLines];
    int linect = 0;
    s = original;
    while (s.Length > numCharsPerLine) {
      int i = numCharsPerLine;
      for (; i >= 0; --i) {
        if (s[i] == ' ')
          break;
      }
      if (i >= 0) {
        lines[linect] = s.Substring(0, i);
        linect++;
        if (i + 1 < s.Length)
          s = s.Substring(i + 1);
        else s = string.Empty;
      } else {
        i = numCharsPerLine;
        for (; i < s.Length; ++i) {
          if (s[i] == ' ')
            break;
        }

        lines[linect] = s.Substring(0, i);
        if (i+1 < s.Length) {
          s = s.Substring(i + 1);
        }
        else s = string.Empty;
        if (s.Length > 0)
          linect++;
      }
    }
    if (s.Length > 0)   //get the remaining bits as well
      lines[linect] = s;
  }

  public int NumLines {
    get {
      if (lines != null)
        return lines.Length;
      return 1;
    }
  }

  public string GetLine(int index) {
    if (lines == null)
      return original;
    if (index >= lines.Length) return string.Empty;
    return lines[index];
  }
}
