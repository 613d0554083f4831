/*
 * Collects notification controls and queued messages for one HTTP request and turns them into a
 * single startup script. One instance is kept per request in HttpContext.Items under
 * "__MessageManager". Messages controls add themselves to MessageControls during their pre-render,
 * and MessagePoolItem entries can be added to Messages. Once injected into a container control,
 * the manager's own pre-render emits one notification widget setup per registered control,
 * followed by one messagesend trigger per queued message.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Web;
  using System.Web.UI;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Resources;
  using Sitecore.Serialization;
  using Sitecore.Speak.Extensions;
  using Sitecore.Text;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls.Extensions;
  using JsonConvert = Sitecore.Serialization.JsonConvert;

  public class ClientMessageManager : Control
  {
    /// <summary>
    /// Private, so instances come only from Current.
    /// </summary>
    private ClientMessageManager()
    {
      this.MessageControls = new List<Messages>();
      this.Messages = new List<MessagePoolItem>();
    }

    public static ClientMessageManager Current
    {
      get
      {
        var manager = HttpContext.Current.Items["__MessageManager"] as ClientMessageManager;
        if (manager == null)
        {
          // Created on the first access in a request, then shared by every later caller in that
          // request.
          HttpContext.Current.Items["__MessageManager"] = manager = new ClientMessageManager();
        }

        return manager;
      }
    }

    public List<Messages> MessageControls { get; private set; }
    public List<MessagePoolItem> Messages { get; private set; }
    private Control ContainerControl { get; set; }

    public void InjectToControl([NotNull] Control control)
    {
      // Only the first control passed in becomes the container; later calls do nothing, so the
      // manager joins the control tree once.
      if (this.ContainerControl == null)
      {
        this.ContainerControl = control;
        control.Controls.Add(this);
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      ScriptBuilder script;

      var builder = new StringBuilder();

      // Only controls already added to MessageControls when this runs get a widget setup.
      foreach (var control in Current.MessageControls)
      {
        var item = control;
        // The beforeunload and name options are added only when the control has ClientUnload
        // handlers; item is the copy used by the name predicate.
        script = new ScriptBuilder()
          .Selector("#{0}", control.ClientID)
          .Method("notification")
            .Option("beforeunload", control.IsClientUnloadHandled, v => v)
            .Option("name", control.UniqueID, v => item.IsClientUnloadHandled)
            .Option("texts", JsonConvert.ToJson(new
        {
          error = Translate.Text("Error"),
          warning = Translate.Text("Warning"),
          message = Translate.Text("Notification"),
          moreDetails = Translate.Text("More details"),
          lessDetails = Translate.Text("Less details"),
          issues = Translate.Text("There are a few issues:"),
          suggestions = Translate.Text("There are a few suggestions:"),
          gotoField = Translate.Text("Go to field")
        }), null, true);

        builder.Append(script.ToString().EnsureEndWithSemiColon());
      }

      foreach (var pair in Current.Messages)
      {
        // Picks the target: "body" for a PopupSmartPage, "#id" of the page form when that client
        // id is non-empty, and "form" otherwise, including when the control or its page or form is
        // null.
        var selector = "form";
        if (pair.Control != null && pair.Control.Page != null && pair.Control.Page.Form != null)
        {
          if (pair.Control is PopupSmartPage)
          {
            selector = "body";
          }
          else
          {
            var value = pair.Control.Page.Form.ClientID.Trim();
            if (!string.IsNullOrEmpty(value))
            {
              selector = string.Format("#{0}", value);
            }
          }
        }

        script = new ScriptBuilder()
          .Selector(selector)
          .Method("triggerHandler")
            .Argument("messagesend")
            .Argument(JsonConvert.ToJson(pair.Message), false);
        
        builder.Append(script.ToString().EnsureEndWithSemiColon());
      }

      var page = HttpContext.Current.Handler as Page;
      // With no controls and no messages, nothing is registered.
      if (builder.Length > 0)
      {
        ScriptManager.GetCurrent(page).RegisterNotificationScripts(page).RegisterStartupScript(builder.ToString(), page);
      }
    }
  }
}
