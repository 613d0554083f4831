/*
 * Shows a confirm dialog in the browser and returns the user's answer on a later postback. On the
 * first call in a postback there is no __CONFIRM request value, so it registers a startup script
 * that opens the dialog and returns DialogResult.None. The dialog's done callback writes the
 * chosen value into a hidden __CONFIRM input and posts back to the same request handler with the
 * same arguments. That way the next call to Show reads the value and converts it to a
 * DialogResult.
 */
namespace Sitecore.Web.UI
{
  using System.Web;
  using System.Web.UI;
  using Sitecore.Diagnostics;
  using Sitecore.Speak.Extensions;
  using Sitecore.StringExtensions;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls;
  using Sitecore.Web.UI.WebControls.Extensions;

  public static class MessageBox
  {
    public static DialogResult Show(
      [NotNull] string message,
      string description = null,
      string icon = null,
      [CanBeNull] MessageBoxButtons buttons = null,
      Page owner = null)
    {
      var page = owner ?? HttpContext.Current.Handler as Page;
      Assert.ArgumentNotNullOrEmpty(message, "message");
      Assert.ArgumentNotNull(page, "The page owner is null");
      // The answer arrives through a postback and the dialog is opened from one, so a plain GET is
      // rejected.
      Assert.IsTrue(page.IsPostBack, "The message box can be shown only when the page is being loaded in response to a client postback");

      var result = page.Request.Params["__CONFIRM"];
      if (result == null)
      {
        var requestHandl = page.GetRequestHandler();
        var script = new ScriptBuilder()
          .Require("sc.popupdialog")
          .Selector()
          .Method("confirm")
          .Argument(message.Translate());

        if (!string.IsNullOrEmpty(description))
        {
          script.Argument(description.Translate());
        }
        
        if (!string.IsNullOrEmpty(icon))
        {
          // Only non-empty icon values become an option.
          script.Option("icon", icon, v => !string.IsNullOrEmpty(v));
        }

        if (buttons != null)
        {
          // Only labels that are not null become options, so the default MessageBoxButtons, whose
          // Cancel is null, sends only yes and no.
          script
            .Option("yes", buttons.Yes, v => v != null)
            .Option("no", buttons.No, v => v != null)
            .Option("cancel", buttons.Cancel, v => v != null);
        }

        // The callback prepends the hidden input to the form, raises the postback with the
        // handler's UniqueID and JavaScript-encoded request arguments, then removes the input from
        // the page.
        script
          .Method("done")
          .FunctionArgument("$(\"<input id='__CONFIRM' name='__CONFIRM' type='hidden' value='\" + v + \"'/>\").prependTo($('#{0}'));__doPostBack('{1}', '{2}');$('#__CONFIRM:first',  $('#{0}')).remove()".FormatWith(page.Form.ClientID, requestHandl.UniqueID, HttpUtility.JavaScriptStringEncode(page.GetRequestArguments())), new[] { "v" });

        ScriptManager.GetCurrent(page).RegisterStartupScript(script.ToString(), page);
        return DialogResult.None;
      }

      return result.FromString(DialogResult.Cancel);
    }
  }
}
