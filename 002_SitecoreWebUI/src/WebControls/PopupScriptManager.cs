/*
 * Renders no markup of its own and only registers a startup script that initializes the
 * client-side AJAX application.
 */
using System.Web.UI;

namespace Sitecore.Web.UI.WebControls
{
  public class PopupScriptManager : System.Web.UI.ScriptManager
  {
    protected override void Render(HtmlTextWriter writer)
    {
      this.Page.ClientScript.RegisterStartupScript(typeof (System.Web.UI.ScriptManager), "AppInitialize", "Sys.Application.initialize();\r\n", true);
    }
  }
}
