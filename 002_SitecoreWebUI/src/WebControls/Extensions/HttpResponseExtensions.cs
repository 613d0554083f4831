/*
 * Clears the buffered output, writes the text as JSON and ends the response, so code after the
 * call does not run; null text writes an empty body.
 */
using System.Web;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  internal static class HttpResponseExtensions
  {
    public static void SendJson(this HttpResponse response, string responseText)
    {
      Assert.ArgumentNotNull(response, "response");

      response.Clear();
      response.AddHeader("Content-type", "application/json");
      response.Write(responseText ?? string.Empty);
      response.End();
    }
  }
}
