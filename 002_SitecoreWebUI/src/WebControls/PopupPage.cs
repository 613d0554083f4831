/*
 * Base page for popup dialogs. Parameters reads values stored under the "hdl" handle in the raw
 * URL and caches them. Close registers a startup script that triggers popupdialogclose on the form
 * with the result and an updated flag. OnInit renames the form after the context item and
 * registers scripts. The builder attribute swaps in popup variants of UpdatePanel and
 * ScriptManager while the page is parsed.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Specialized;
  using System.ComponentModel.Design;
  using System.Linq;
  using System.Security;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using Sitecore.Configuration;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Security;
  using Sitecore.Security.Accounts;
  using Sitecore.Sites;
  using Sitecore.StringExtensions;
  using Sitecore.Text;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls.Extensions;

  [FileLevelControlBuilder(typeof(PopupPageControlBuilder))]
  public class PopupPage : Page
  {
    private NameValueCollection parameters;

    public virtual NameValueCollection Parameters
    {
      get
      {
        // The collection is created before the lookup, so if the lookup throws, whatever was added
        // by then is cached and returned.
        if (this.parameters == null)
        {
          try
          {
            this.parameters = new NameValueCollection();
            var str = Web.UrlHandle.Get(new UrlString(Web.WebUtil.GetRawUrl()), "hdl", false);
            foreach (string key in str.Keys)
            {
              this.parameters.Add(key, str[key]);
            }
          }
          catch
          {
          }

          return this.parameters;
        }

        return this.parameters;
      }
    }

    public virtual void Close(string result = null, bool isItemUpdated = false)
    {
      // The result is sent only when non-empty; updated is always sent.
      var notification = new ScriptBuilder()
        .Selector("#{0}", this.Page.Form.ClientID)
        .Method("trigger")
          .Argument("popupdialogclose")
          .Option("result", result, str => !string.IsNullOrEmpty(str))
          .Option("updated", isItemUpdated);
      
      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(notification.ToString(), null);
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // Keeps only letters and digits of the context item name, so "My Item-2" becomes "MyItem2";
      // without a context item the ID is "popupForm".
      Form.ID = Sitecore.Context.Item != null ? new string(Sitecore.Context.Item.Name.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray()) : "popupForm";

      if (this.Page != null)
      {
        this.Page.Initialize();
        ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
      }
    }
  }
}
