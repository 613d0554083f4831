/*
 * Drives partial-page responses through the page lifecycle. At InitComplete a script block is
 * registered with the ScriptManager, and at Load the request handler is fetched. At LoadComplete a
 * qualifying post-back has its page rendering replaced by PartialPage. At PreRenderComplete the
 * controls to update are resolved from the request handler's attribute, and at Unload a pending
 * 301 or 302 redirect on a JSON request is turned into a JSON script.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Linq;
using Sitecore.Diagnostics;
using Sitecore.Utils;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI
{
  internal class RequestController
  {
    public RequestController([NotNull] Page page)
    {
      Sitecore.Diagnostics.Assert.ArgumentNotNull(page, "page");
      Sitecore.Diagnostics.Assert.ArgumentNotNull(page.Response, "page.Response");
      Sitecore.Diagnostics.Assert.ArgumentNotNull(page.Request, "page.Request");

      this.Page = page;
      this.Response = page.Response;
      this.Request = page.Request;

      // Lifecycle order matters: ApplyAttributes fills the controls field at PreRenderComplete,
      // before the render delegate set at LoadComplete runs during rendering.
      page.InitComplete += (s, a) => this.InitializationProcessor();
      page.Load += (s, a) => this.Page.GetRequestHandler();
      page.LoadComplete += (s, a) => this.RenderProcessor();
      page.PreRenderComplete += (s, a) => this.ApplyAttributes();
      page.Unload += (s, a) => this.RedirectProcessor();
    }

    public Page Page { get; private set; }

    public HttpRequest Request { get; private set; }

    public HttpResponse Response { get; private set; }

    public void Redirect([NotNull] string location)
    {
      Sitecore.Diagnostics.Assert.ArgumentNotNullOrEmpty(location, "location");
      if (!this.Request.IsJsonRequest())
      {
        this.Response.Redirect(location);
      }
      else
      {
        this.Response.ClearContent();
        this.Response.StatusCode = 200;
        this.Response.Cache.SetCacheability(HttpCacheability.NoCache);
        this.Response.ContentType = "application/json";
        // The full body has the shape {"scripts":["window.location.href='…'"]}.
        this.Response.Output.Write("{\"scripts\":[\"window.location.href='");
        // The location is escaped for the script's single-quoted string, then for the JSON string.
        this.Response.Output.Write(HttpUtility.JavaScriptStringEncode(HttpUtility.JavaScriptStringEncode(location)));
        this.Response.Output.Write("'\"]}");
      }
    }

    private IEnumerable<System.Web.UI.Control> controls;

    private void RedirectProcessor()
    {
      // Only pending redirects are handled; other status codes and non-JSON requests leave the
      // redirect unchanged.
      if (this.Response == null || !this.Response.IsRequestBeingRedirected)
      {
        return;
      }

      switch (this.Response.StatusCode)
      {
        case 301:
        case 302:
          if (!this.Request.IsJsonRequest())
          {
            return;
          }

          this.Redirect(this.Response.RedirectLocation);
          break;
      }
    }

    private void InitializationProcessor()
    {
      ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this.Page);
    }

    private void RenderProcessor()
    {
      var scriptManager = ScriptManager.GetCurrent(this.Page);

      // Partial rendering needs three things: a post-back, one that is not an ASP.NET AJAX async
      // post-back, and an X-Ajax header equal to "sc".
      if (!this.Page.IsPostBack)
      {
        return;
      }

      if (scriptManager != null && scriptManager.IsInAsyncPostBack)
      {
        return;
      }

      if (this.Page.Request.Headers["X-Ajax"] != "sc")
      {
        return;
      }

      this.Render();
    }

    private void ApplyAttributes()
    {
      var scriptManager = ScriptManager.GetCurrent(this.Page);

      // These are the same three conditions that RenderProcessor checks, so controls is only
      // resolved for requests that get partial rendering.
      if (this.Page.IsPostBack && (scriptManager == null || !scriptManager.IsInAsyncPostBack) && this.Page.Request.Headers["X-Ajax"] == "sc")
      {
        var requestHandler = this.Page.GetRequestHandler();
        if (requestHandler != null)
        {
          if (this.Request.IsJsonRequest() || requestHandler.HasAttribute(Constants.UpdateControlsAttributeKey))
          {
            var value = requestHandler.GetAttribute(Constants.UpdateControlsAttributeKey) ?? string.Empty;

            // Each comma-separated ID is looked up with FindControlByAnyId, and Compact drops IDs
            // that match no control. A missing attribute becomes an empty string, which splits
            // into one empty entry.
            var items = value.Split(',');
            var collection = items.Select(c => this.Page.FindControlByAnyId(c)).Compact();
            // A control is kept only if it is not among the flattened child controls of any listed
            // control, since an ancestor's output already contains it. For example, "panel,button"
            // with the button inside panel leaves only panel.
            this.controls = collection.Where(x => collection.All((y => y.Controls.Flatten<Control>().All(c => c != x)))).Distinct();
          }
        }
      }

      // This runs on every request: the marker attribute becomes data-event-ajax="true" and is
      // removed, after the update list above has been read.
      this.Page.Controls.Flatten<Control>().Where(c => c.HasAttribute(Constants.UpdateControlsAttributeKey)).ForEach(c =>
      {
        c.SetAttribute("data-event-ajax", "true");
        c.RemoveAttribute(Constants.UpdateControlsAttributeKey);
      });
    }

    private void Render()
    {
      // When no update list was resolved, an empty set is rendered instead of a null one.
      this.Page.SetRenderMethodDelegate((output, container) => new PartialPage(this.Page).Render(output, this.controls ?? Enumerable.Empty<Control>()));
    }
  }
}
