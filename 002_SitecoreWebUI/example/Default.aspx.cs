using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Web.UI;
using Sitecore.Web.UI.WebControls;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Example
{
  /// <summary>
  /// Puts the library's core to work: notifications, a confirm message box, and a control that a
  /// partial-page request sends back.
  /// </summary>
  public class Default : Page
  {
    protected Button Delete;
    protected Label Status;

    protected void Notify_Click(object sender, EventArgs e)
    {
      ScriptManager.GetCurrent(this).Info("The list was saved.");
      ScriptManager.GetCurrent(this).Warning("Two items have no title.");
    }

    protected void Delete_Click(object sender, EventArgs e)
    {
      DialogResult answer = ScriptManager.GetCurrent(this).Confirm("Delete the item?", this.Delete);
      if (answer != DialogResult.None)
      {
        this.Status.Text = answer == DialogResult.Yes ? "Deleted" : "Kept";
      }
    }

    protected void Save_Click(object sender, EventArgs e)
    {
      this.Status.Text = "Saved";
      ScriptManager.GetCurrent(this).UpdateControl(this.Status);
    }

    protected void Leave_Click(object sender, EventArgs e)
    {
      this.Response.Redirect("Default.aspx?left=1");
    }
  }
}
