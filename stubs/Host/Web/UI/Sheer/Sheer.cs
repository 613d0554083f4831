// Stand-in for the CMS host's Sheer UI: messages such as "item:save(id=1)" that name a command with
// its arguments. The stand-in serves no Sheer requests, so there is no current AJAX script manager.
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Sitecore.Web.UI.Sheer
{
    public class AjaxScriptManager
    {
        public static AjaxScriptManager Current
        {
            get { return null; }
        }
    }

    public class Message
    {
        private static readonly Regex Format = new Regex(@"^\s*([\w:]+:[\w:]+)\s*(?:\((.*)\))?\s*$");

        public string Name { get; private set; }

        public NameValueCollection Arguments { get; private set; }

        /// <summary>
        /// "group:name" or "group:name(key=value,...)".
        /// </summary>
        public static bool IsMessage(string text)
        {
            return text != null && Format.IsMatch(text);
        }

        public static Message Parse(object sender, string text)
        {
            var match = Format.Match(text);
            var message = new Message { Name = match.Groups[1].Value, Arguments = new NameValueCollection() };
            foreach (string pair in match.Groups[2].Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    message.Arguments[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
            }

            return message;
        }
    }
}
