/*
 * On postbacks that have a request handler, asks the current script manager to update this panel
 * whenever it requires updating.
 */
using System;
using System.Web.UI;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  public class PopupUpdatePanel : UpdatePanel
  {
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // First page loads never trigger the forced update.
      if (!this.Page.IsPostBack)
        return;
      Control requestHandler = this.Page.GetRequestHandler();
      if (requestHandler == null || !this.RequiresUpdate)
        return;
      System.Web.UI.ScriptManager.GetCurrent(this.Page).UpdateControl(this);
    }
  }
}
