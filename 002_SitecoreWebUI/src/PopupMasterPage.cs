/*
 * Master page for popup dialogs that exposes its layout regions and works with partial-update
 * request handling. On post-backs it names the popup container as the control to update, unless
 * the request handler already holds a list. It also hooks the first Messages control on the page,
 * so leaving the popup reports no unsaved changes.
 */
using System.ComponentModel;
using System.Linq;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.WebControls;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI
{
  using System;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using HtmlControl = System.Web.UI.HtmlControls.HtmlControl;

  public class PopupMasterPage : MasterPage, IActionsContainer
  {
    protected ContentPlaceHolder head;

    protected HtmlGenericControl Popup;

    public LinkButton CloseButton;

    protected ContentPlaceHolder title;

    protected HtmlGenericControl PopupContent;
    
    protected Label BackLabel;
    
    public Messages Messages;

    protected ContentPlaceHolder top;

    protected ContentPlaceHolder content;

    protected ContentPlaceHolder buttons;

    protected ContentPlaceHolder bottom;

    public Actions GetActionsControl()
    {
      // Only the title placeholder's control tree is searched; the result is null when no Actions
      // control is found there.
      return this.title.Controls.Flatten<Actions>().FirstOrDefault();
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // The mark is set at PreRender, before the request handler applies its attributes at PreRenderComplete.
      this.Page.PreRender += this.OnPreRenderComplete;
      this.BackLabel.Text = Translate.Text("Back");
      this.InitializeLeaveWithoutSavingWarning();
    }

    protected virtual void OnPreRenderComplete(object sender, EventArgs e)
    {
      if (this.Page.IsPostBack)
      {
        var request = this.Page.GetRequestHandler();
        // A value that is already set is kept, so an update list chosen by the page wins over the
        // popup default.
        if (request != null && string.IsNullOrEmpty(request.GetAttribute(Constants.UpdateControlsAttributeKey)))
        {
          request.SetAttribute(Constants.UpdateControlsAttributeKey, this.Popup.UniqueID);
        }
      }
    }

    protected virtual void InitializeLeaveWithoutSavingWarning()
    {
      // The whole page tree is searched, but only the first Messages control found gets the unload
      // handler.
      var messages = Page.Controls.Flatten<Messages>().FirstOrDefault();
      if (messages != null)
      {
        messages.ClientUnload += this.OnClientUnloads;
      }
    }

    protected virtual void OnClientUnloads(object sender, ClientUnloadEventArgs e)
    {
      this.Page.Controls.Flatten<IChangeTracking>();

      // Clearing both fields means the browser shows no leave-page warning.
      e.HasChanges = false;

      e.StopUnloadingMessage = string.Empty;
    }
  }
}
