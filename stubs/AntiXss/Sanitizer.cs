// Stand-in for the AntiXSS library's sanitizer and encoder: the sanitizer hands on to HtmlSanitizer,
// the encoder to the framework's WebUtility, which Mono has too.
using System.Net;

namespace Microsoft.Security.Application
{
    public static class Sanitizer
    {
        public static string GetSafeHtmlFragment(string input)
        {
            return string.IsNullOrEmpty(input) ? input : new Ganss.Xss.HtmlSanitizer().Sanitize(input);
        }
    }

    public static class Encoder
    {
        public static string HtmlEncode(string input)
        {
            return WebUtility.HtmlEncode(input);
        }
    }
}
