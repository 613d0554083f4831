// Stand-in for the CMS host's URL with editable query parameters.
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace Sitecore.Text
{
    public class UrlString
    {
        public UrlString(string url)
        {
            int query = (url ?? string.Empty).IndexOf('?');
            Path = query < 0 ? url ?? string.Empty : url.Substring(0, query);
            Parameters = HttpUtility.ParseQueryString(query < 0 ? string.Empty : url.Substring(query + 1));
        }

        public string Path { get; set; }

        public NameValueCollection Parameters { get; private set; }

        public string this[string name]
        {
            get { return Parameters[name]; }
            set { Parameters[name] = value; }
        }

        public override string ToString()
        {
            string query = string.Join("&", Parameters.AllKeys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(Parameters[k])));
            return query.Length == 0 ? Path : Path + "?" + query;
        }
    }
}
