using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using Sitecore.Diagnostics;
using Sitecore.StringExtensions;
using Sitecore.Utils;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;
using Environment = Sitecore.Web.Configuration.Environment;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Extensions for the <see cref="ScriptManager"/> class.
  /// </summary>
  public static class ScriptManagerExtensions
  {
    /// <summary>
    /// One shared instance, so the Contains check when registering finds it if it was already
    /// added.
    /// </summary>
    private static readonly ScriptReference MsAjaxScriptReference = new ScriptReference
    {
      Path = "/sitecore/apps/js/sc.microsoftajax." + Environment.ConfigurationMode + ".js"
    };

    /// <summary>Shows the browser alert.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="message">The message.</param>
    /// <param name="control">The control.</param>
    public static void Alert(this ScriptManager scriptManager, string message, Control control = null)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");
      Assert.ArgumentNotNullOrEmpty(message, "message");

      // The message is JSON encoded so quotes and line breaks stay inside the string literal of
      // the alert.
      string alert = "alert(" + Serialization.JsonConvert.ToJson(message) + ")";
      RegisterStartupScript(scriptManager, alert, control);
    }

    /// <summary>
    /// Shows a confirmation box that contains <paramref name="message"/> and returns the result.
    /// </summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="message">The message.</param>
    /// <param name="control">The control.</param>
    public static DialogResult Confirm(this ScriptManager scriptManager, string message, Control control)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");
      Assert.ArgumentNotNull(control, "control");
      // Ensures the page emits its postback script so the dialog answer can be posted back for
      // this control.
      control.Page.ClientScript.GetPostBackEventReference(new PostBackOptions(control));
      // The Cancel button is cleared, leaving only the other buttons of the message box.
      return MessageBox.Show(message, null, null, new MessageBoxButtons { Cancel = null }, control.Page);
    }

    /// <summary>Confirms the specified script manager.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="message">The message.</param>
    /// <param name="description">The description.</param>
    /// <param name="control">The control.</param>
    /// <returns></returns>
    /// <remarks>
    /// The method is the same as <see cref="Confirm(System.Web.UI.ScriptManager,System.String,System.Web.UI.Control)"/>, but
    /// adds additional <paramref name="description"/> for the message explanation.
    /// </remarks>
    public static DialogResult Confirm(this ScriptManager scriptManager, string message, string description, Control control)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");
      Assert.ArgumentNotNull(control, "control");
      control.Page.ClientScript.GetPostBackEventReference(new PostBackOptions(control));
      return MessageBox.Show(message, description, null, new MessageBoxButtons { Cancel = null }, control.Page);
    }

    /// <summary>Registers the message.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="message">The message.</param>
    /// <param name="control">The control.</param>
    public static void Message(this ScriptManager scriptManager, Message message, Control control = null)
    {
      Assert.ArgumentNotNull(message, "message");
      Assert.ArgumentNotNull(scriptManager, "scriptManager");

      // Falls back to the current page when no control is given.
      Control ctrl = control ?? WebUtil.CurrentPage;
      ClientMessageManager.Current.Messages.Add(new MessagePoolItem(message, ctrl));
    }

    /// <summary>Registers the startup script.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="jscript">The jscript.</param>
    /// <param name="context">The context.</param>
    /// <returns>The specified script manager.</returns>
    public static ScriptManager RegisterStartupScript(this ScriptManager scriptManager, string jscript, Control context = null)
    {
      Assert.ArgumentNotNullOrEmpty(jscript, "jscript");

      // Without a control or a current page nothing is registered, and the manager is still
      // returned.
      Control control = context ?? WebUtil.CurrentPage;
      if (control != null)
      {
        // Hooks the page once per request so the AJAX extension script gets registered during
        // PreLoad.
        Initialize(control.Page);
        // The script text doubles as its key, so the same script is registered once per request.
        string jscript2 = Sitecore.Utils.StringUtil.EnsureEndWithSemiColon(jscript);
        ScriptManager.RegisterStartupScript(control, (control.Page ?? control).GetType(), jscript2, jscript2, true);
      }

      return scriptManager;
    }

    /// <summary>Updates the control.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="control">The control.</param>
    public static void UpdateControl(this ScriptManager scriptManager, Control control)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");
      Assert.ArgumentNotNull(control, "control");
      // Deferred to PreRender, when the request can tell whether this is an asynchronous postback.
      control.PreRender += (s, e) => RegisterUpdateControl(scriptManager, control);
    }

    public static bool ShowPopup(this ScriptManager scriptManager, string url, NameValueCollection parameters = null, PopupType type = PopupType.ModalDialog)
    {
      string result;
      return scriptManager.ShowPopup(url, parameters, type, out result);
    }

    public static bool ShowPopup(this ScriptManager scriptManager, string url, out string result)
    {
      return scriptManager.ShowPopup(url, null, PopupType.ModalDialog, out result);
    }

    public static bool ShowPopup(this ScriptManager scriptManager, string url, NameValueCollection parameters, out string result)
    {
      return scriptManager.ShowPopup(url, parameters, PopupType.ModalDialog, out result);
    }

    /// <summary>
    /// Works over two round trips: the first registers the dialog and returns false; once the
    /// dialog posts its answer back, result holds it and true is returned.
    /// </summary>
    public static bool ShowPopup(this ScriptManager scriptManager, string url, NameValueCollection parameters, PopupType type, out string result)
    {
      //Page => P, HttpHadler => H.
      var P = HttpContext.Current.Handler as Page;
      Assert.ArgumentNotNull(P, "The page owner is null");
      // Only valid on a postback, because the answer is delivered by posting the page again.
      Assert.IsTrue(P != null && P.IsPostBack, "The popup dialog can be shown only when the page is being loaded in response to a client post back");

      result = null;//Params[id] property could cause results that are mistaken with an actual popup result, so it's nulled.
      // The absence of __POPUPRESULT marks the first round trip, when the dialog still has to be
      // opened.
      if (P != null && P.Request.Params["__POPUPRESULT"] == null)
      {
        Control H = P.GetRequestHandler();

        string popupUrl = url;

        ScriptBuilder script = new ScriptBuilder()
          .Require("sc.popupdialog")
          .Selector("<a class=\"popup\" href=\"{0}\"></a>", parameters == null ? popupUrl : new UrlHandle().ApplyTo(popupUrl, parameters))
          .Method("prependTo").FunctionArgument("$('form')")
          .Method("popupdialog")
          .Option("type", type.ToString().ToLower(), v => type != PopupType.ModalDialog)
          .Method("popupdialogclose", "bind");

        // On close, a hidden __POPUPRESULT field with the answer is added to the form, the page
        // posts back to the same handler and arguments, and the field is then removed.
        string jscript = "$(\"<input id='__POPUPRESULT' name='__POPUPRESULT' type='hidden' value='\" + a.result + \"'/>\").prependTo( $('#{0}'));__doPostBack('{1}', '{2}');$('#__POPUPRESULT:first', $('#{0}')).remove();"
          .FormatWith(P.Form.ClientID, H.UniqueID, HttpUtility.JavaScriptStringEncode(P.GetRequestArguments()));

        script = script.FunctionArgument(jscript, "e", "a").Method("open", "popupdialog");

        RegisterStartupScript(ScriptManager.GetCurrent(P), script.ToString(), P);

        return false; //The result of the popup is not available yet, it will be in the next round trip.
      }
      else if (P != null)
      {
        result = P.Request.Params["__POPUPRESULT"];
      }

      return true; //The result of the popup is available and it must be used to process the answer
    }

    public static ScriptManager RegisterCoreScript(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterFileScript(control, "/sitecore/apps/js/sc.core." + Environment.ConfigurationMode + ".js");
    }

    /// <summary>Registers the file script.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="control">The control.</param>
    /// <param name="path">The script path.</param>
    /// <returns></returns>
    public static ScriptManager RegisterFileScript(this ScriptManager scriptManager, Control control, string path)
    {
      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNullOrEmpty(path, "path");

      ScriptManager.RegisterClientScriptInclude(control, control.Page.GetType(), path, path);
      return scriptManager;
    }

    /// <summary>Registers the ajax extension script.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="control">The control.</param>
    /// <returns></returns>
    /// <remarks>
    ///<para> The method registers a .js with Microsoft Ajax code converted to JavaScript functions that used to define classes: Sys.Component, etc.</para>
    /// </remarks>
    public static ScriptManager RegisterAjaxExtensionScript(this ScriptManager scriptManager, Control control)
    {
      // Adds the shared reference only once, so repeated calls do not list the script twice.
      if (!scriptManager.Scripts.Contains(MsAjaxScriptReference))
      {
        scriptManager.Scripts.Add(MsAjaxScriptReference);
      }
      return scriptManager.RegisterCoreScript(control.Page);
    }

    /// <summary>Initializes the specified page.</summary>
    /// <param name="page">The page.</param>
    public static void Initialize(this Page page)
    {
      // Page.Items acts as a per-request flag, so the PreLoad handler is attached only once.
      if (page != null && (page.Items[typeof(ScriptManagerExtensions)] == null))
      {
        page.PreLoad += OnPagePreLoad;
        page.Items[typeof(ScriptManagerExtensions)] = new RequestController(page);
      }
    }

    /// <summary>Registers the update control.</summary>
    /// <param name="scriptManager">The script manager.</param>
    /// <param name="control">The control.</param>
    private static void RegisterUpdateControl(this ScriptManager scriptManager, Control control)
    {
      // In an asynchronous postback the control's markup is sent as a data item; on a full
      // postback its id is recorded on the request handler instead.
      if (scriptManager.IsInAsyncPostBack)
      {
        Control parent = control.Parent;
        while ((parent != null) && !(parent is UpdatePanel))
        {
          parent = parent.Parent;
        }

        UpdatePanel panel = (parent != null) ? (parent as UpdatePanel) : null;
        // Manual rendering is needed only when no enclosing panel would refresh the control
        // itself: no panel at all, or one neither always updating nor triggered by its children.
        if ((panel == null) || ((panel.UpdateMode != UpdatePanelUpdateMode.Always) && !panel.ChildrenAsTriggers))
        {
          // Waits for PreRenderComplete so the markup reflects all changes made during PreRender.
          control.Page.PreRenderComplete += delegate
          {
            control.SetRenderMethodDelegate((w, c) => RenderMe(c, scriptManager));
          };
        }
      }
      else
      {
        Control requestHandler = control.Page.GetRequestHandler();
        if (requestHandler != null)
        {
          requestHandler.AddToAttribute(Constants.UpdateControlsAttributeKey, control.UniqueID);
        }
      }
    }

    private static void OnPagePreLoad(object sender, EventArgs e)
    {
      Page p = (Page)sender;

      // When the page has no ScriptManager, one is created and stored in Page.Items.
      ScriptManager sm = ScriptManager.GetCurrent(p);
      if (sm == null)
      {
        sm = new ScriptManager();
        p.Items[typeof(ScriptManager)] = sm;
      }

      // The created manager has no Page, so the AJAX script is registered only when a manager
      // already sits on the page.
      if (sm.Page != null)
      {
        ScriptManager.GetCurrent(p).RegisterAjaxExtensionScript(p);
      }
    }

    /// <summary>Renders the me.</summary>
    /// <param name="container">The container.</param>
    /// <param name="scriptManager">The script manager.</param>
    private static void RenderMe(Control container, ScriptManager scriptManager)
    {
      // Clears the delegate first so RenderControl below renders normally instead of calling back
      // into this method.
      container.SetRenderMethodDelegate(null);

      //Prevent client-side UpdatePanel autopostbacks from being executed
      container.Controls.Flatten<UpdatePanel>().ForEach(ResetUpdatePanelAsyncPostbackFlag);

      // The rendered markup goes to the client as a data item keyed by the container.
      scriptManager.RegisterDataItem(container, container.RenderControl());

      // Startup scripts registered by the container or its descendants are registered again
      // against the page so they also run after the update.
      var scripts = scriptManager.GetRegisteredStartupScripts();
      foreach (Control control in container.Controls.Flatten<Control>().Union(new[] { container }))
      {
        foreach (RegisteredScript script in scripts.Where(s => s.Control == control).ToArray())
        {
          scriptManager.RegisterStartupScript(script.Script, container.Page);
        }
      }
    }

    private static void ResetUpdatePanelAsyncPostbackFlag(UpdatePanel updatePanel)
    {
      // Clears a private UpdatePanel field by reflection; if the field cannot be found, the panel
      // is left as it is.
      System.Reflection.FieldInfo field = typeof(UpdatePanel).GetField("_asyncPostBackMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
      if ((updatePanel == null) || (field == null))
      {
        return;
      }
      field.SetValue(updatePanel, false);
    }
  }
}
