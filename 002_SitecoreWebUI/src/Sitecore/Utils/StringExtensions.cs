using Sitecore.Globalization;

namespace Sitecore.Utils
{
  public static class StringExtensions
  {
    /// <summary>
    /// The text's translation with {0}, {1}, ... filled by the tokens in their order.
    /// </summary>
    public static string TranslateWithTokens(this string text, System.Collections.Generic.IEnumerable<object> tokens)
    {
      return text.Translate(System.Linq.Enumerable.ToArray(tokens));
    }

    /// <summary>
    /// The text's translation, formatted with the parameters when there are any.
    /// </summary>
    public static string Translate(this string text, params object[] parameters)
    {
      string translated = Sitecore.Globalization.Translate.Text(text);
      return parameters == null || parameters.Length == 0 ? translated : string.Format(translated, parameters);
    }
  }
}
