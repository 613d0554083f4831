/*
 * Copies every parameter into a UrlHandle, then adds the handle to a UrlString built from the
 * given URL and returns its text.
 */
using System.Collections.Specialized;
using Sitecore.Diagnostics;
using Sitecore.Text;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  internal static class UrlHandleExtensions
  {
    public static string ApplyTo(this UrlHandle handle, string url, NameValueCollection parameters)
    {
      Assert.ArgumentNotNull(handle, "handle");
      Assert.ArgumentNotNull(url, "url");
      Assert.ArgumentNotNull(parameters, "parameters");
      foreach (string key in parameters)
      {
        // Existing keys are overwritten, and a null value is stored as an empty string.
        handle[key] = parameters[key] ?? string.Empty;
      }

      UrlString result = new UrlString(url);
      handle.Add(result);

      return result.ToString();
    }
  }
}
