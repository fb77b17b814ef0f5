/*
 * String helpers: ProperCase capitalizes the first character of each whitespace-separated word and
 * lowercases the rest, and RemoveTags strips everything between angle brackets.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Dranefen.General
{
  public static class Text
  {
    public static string ProperCase(string inputString)
    {
      StringBuilder sb = new StringBuilder();
      bool nexttoupper = true;

      // Example: "hELLO wORLD 3RD" becomes "Hello World 3rd", because a non-letter at the start of
      // a word uses up the capital.
      foreach (char c in inputString)
      {
        char d = c;

        if (Char.IsWhiteSpace(d))
        {
          nexttoupper = true;
        }
        else
        {
          if (Char.IsLetter(d) && nexttoupper == true)
          {
            d = Char.ToUpper(d);
          }
          else
          {
            d = Char.ToLower(d);
          }

          nexttoupper = false;
        }

        sb.Append(d);
      }

      return sb.ToString();
    }

    public static string RemoveTags(string inputString)
    {
      if (String.IsNullOrEmpty(inputString)) return null;
      // The lazy match ends at the first '>', so "a<b>c</b>" becomes "ac"; the (.|\n) alternative
      // lets a tag span lines.
      return Regex.Replace(inputString, @"<(.|\n)*?>", string.Empty);
    }
  }
}
