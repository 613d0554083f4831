// Stand-in for the CMS host's web helpers.
using System;
using System.Collections.Specialized;
using System.Web;

namespace Sitecore.Web
{
    public static class WebUtil
    {
        /// <summary>
        /// The page that serves the current request, or null.
        /// </summary>
        public static System.Web.UI.Page CurrentPage
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Handler as System.Web.UI.Page; }
        }

        public static string GetFormValue(string name)
        {
            return HttpContext.Current == null ? null : HttpContext.Current.Request.Form[name];
        }

        public static string GetQueryString(string name)
        {
            return HttpContext.Current == null ? string.Empty : HttpContext.Current.Request.QueryString[name] ?? string.Empty;
        }

        public static void RemoveSessionValue(string key)
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
                HttpContext.Current.Session.Remove(key);
        }

        public static string GetRawUrl()
        {
            return HttpContext.Current == null ? string.Empty : HttpContext.Current.Request.RawUrl;
        }

        /// <summary>
        /// "a=1&amp;b=%7B2%7D&amp;c" gives a=1, b={2} and an empty c.
        /// </summary>
        public static NameValueCollection ParseUrlParameters(string parameters)
        {
            var result = new NameValueCollection();
            foreach (string pair in (parameters ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = HttpUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
                result[key] = equals < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(equals + 1));
            }

            return result;
        }
    }
}
