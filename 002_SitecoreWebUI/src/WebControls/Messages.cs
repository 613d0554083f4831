/*
 * A div-based notification area that shows messages on the client and answers the browser's
 * beforeunload check. On init it injects the per-request ClientMessageManager into itself and
 * registers scripts. On pre-render it adds itself to the manager so its widget gets set up. Send
 * defers each message to the page's PreRenderComplete, when a startup script calls send on this
 * control's notification widget. A postback with the argument "beforeunload" raises ClientUnload
 * and replies with JSON saying whether there are changes and which message to show.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.Diagnostics;
  using Sitecore.Serialization;
  using Sitecore.Sites;
  using Sitecore.StringExtensions;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ToolboxData("<{0}:Messages runat=server /></{0}:Messages>"), Designer(typeof(ComplexControlDesigner))]
  public class Messages : WebControl, IPostBackEventHandler
  {
    public Messages() : base(HtmlTextWriterTag.Div)
    {
    }

    public event EventHandler<ClientUnloadEventArgs> ClientUnload;

    /// <summary>
    /// Decides whether the client widget is given the beforeunload and name options by
    /// ClientMessageManager.
    /// </summary>
    public bool IsClientUnloadHandled
    {
      get
      {
        return !this.ClientUnload.IsEmpty();
      }
    }

    public void RaisePostBackEvent(string eventArgument)
    {
      // Other postback arguments are ignored.
      if (eventArgument == "beforeunload")
      {
        var eventArgs = new ClientUnloadEventArgs();
        this.InvokeClientUnload(eventArgs);

        // An empty StopUnloadingMessage falls back to "Leave without saving?", and the chosen text
        // is translated either way.
        var pair = new
        {
          hasChanges = eventArgs.HasChanges,
          message = (string.IsNullOrEmpty(eventArgs.StopUnloadingMessage) ? "Leave without saving?" : eventArgs.StopUnloadingMessage).Translate()
        };

        this.Page.Response.SendJson(JsonConvert.ToJson(pair));
      }
    }

    public void Send([NotNull] Message message)
    {
      Assert.ArgumentNotNull(message, "message");

      // Without a Page the message is not queued.
      if (this.Page != null)
      {
        this.Page.PreRenderComplete += (s, a) => this.HoldOverTillRenderComplete(message);
      }
    }

    protected void InvokeClientUnload(ClientUnloadEventArgs e)
    {
      // Copying the delegate before the null check keeps a handler removed in between from causing
      // a null call.
      var handler = this.ClientUnload;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // The first Messages control to initialize in a request becomes the manager's container.
      ClientMessageManager.Current.InjectToControl(this);

      if (this.Page != null)
      {
        this.Page.Initialize();
        ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
      }
    }
    
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      ClientMessageManager.Current.MessageControls.Add(this);
    }

    private void HoldOverTillRenderComplete(Message message)
    {
      var script = new ScriptBuilder()
        .Selector("#{0}", this.ClientID)
        .Method("send", "notification")
        .Argument(JsonConvert.ToJson(message), false);

      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(script.ToString(), this);
    }
  }
}
