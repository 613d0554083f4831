/*
 * Works out which control a request is aimed at. GetRequestHandler keeps its answer in Page.Items
 * under "sc-event-handler", so repeated calls in one request share it. On a postback the answer is
 * worked out again. Outside a postback the stored value, possibly null, is returned unchanged.
 */
using System;
using System.Linq;
using System.Web.UI;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  public static class PageExtensions
  {
    public static string GetRequestArguments(this Page page)
    {
      Assert.ArgumentNotNull(page, "page");

      return page.Request.Params["__EVENTARGUMENT"];
    }

    public static Control GetRequestHandler(this Page page)
    {

      Assert.ArgumentNotNull(page, "page");

      object handler = page.Items["sc-event-handler"];
      if (page.IsPostBack)
      {
        // Order of preference: the __EVENTTARGET control, the auto-postback control, the handler
        // already stored, then a scan of the posted keys.
        page.Items["sc-event-handler"] = page.FindControlByAnyId(page.Request.Params["__EVENTTARGET"]) ?? page.AutoPostBackControl ?? handler ?? page.GetPostBackEventHandler();
      }

      return (Control)page.Items["sc-event-handler"];
    }

    internal static Control FindControlByAnyId(this Page page, string id)
    {
      Assert.ArgumentNotNull(page, "page");

      // A null or blank id gives null without searching.
      string controlId = (id ?? string.Empty).Trim();

      if (string.IsNullOrEmpty(controlId))
      {
        return null;
      }
      // FindControl is tried first; failing that, the whole tree is searched for a ClientID, ID or
      // UniqueID equal to the id.
      return page.FindControl(controlId) ?? page.Controls.Flatten<Control>().FirstOrDefault(c => PageExtensions.HasId(c, controlId));
    }

    private static bool HasId(Control c, string controlId)
    {
      return c.ClientID == controlId || c.ID == controlId || c.UniqueID == controlId;
    }

    private static Control GetPostBackEventHandler(this Page page)
    {

      if (page.IsPostBackEventControlRegistered)
      {
        // Every non-empty posted key goes through FindControl; keys that match no control give
        // null entries, which the type tests below skip.
        var collection = page.Request.Params.AllKeys.Where((string param) => !string.IsNullOrEmpty(param)).Select((string param) => page.FindControl(param)).ToList<Control>();

        // try to find a control with IPostBackEventHandler, but no data
        var control = collection.FirstOrDefault((Control c) => c is IPostBackEventHandler && !(c is IPostBackDataHandler));
        if (control != null)
        {
          return control;
        }

        // If not found, look for IPostBackEventHandler that also have data
        return collection.FirstOrDefault(c => c is IPostBackEventHandler && c is IPostBackDataHandler);
      }

      return null;
    }
  }
}
