namespace Sitecore.Utils
{
  public static class StringUtil
  {
    /// <summary>
    /// The text with each line break, whether \r\n, \n or \r, written as \r\n.
    /// </summary>
    public static string FixNewline(string text)
    {
      return text == null ? null : System.Text.RegularExpressions.Regex.Replace(text, "\r\n|\n|\r", "\r\n");
    }

    public static string EnsureEndWithSemiColon(this string script)
    {
      return string.IsNullOrEmpty(script) || script.TrimEnd().EndsWith(";") ? script : script + ";";
    }

    /// <summary>
    /// The part at <paramref name="index"/> of a space-separated value such as "Name DESC", or
    /// null where there is none.
    /// </summary>
    public static string GetParameterValue(string value, int index)
    {
      string[] parts = (value ?? string.Empty).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
      return index < parts.Length ? parts[index] : null;
    }
  }
}
