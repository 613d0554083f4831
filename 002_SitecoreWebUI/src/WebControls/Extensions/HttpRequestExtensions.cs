/*
 * A request counts as JSON only if its Accept types contain exactly "application/json"; a null
 * list gives false.
 */
using System.Linq;
using System.Web;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  internal static class HttpRequestExtensions
  {
    public static bool IsJsonRequest(this HttpRequest request)
    {
      return request.AcceptTypes != null && request.AcceptTypes.Contains("application/json");
    }
  }
}
