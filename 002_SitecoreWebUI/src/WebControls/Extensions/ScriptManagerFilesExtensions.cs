/*
 * Registers the client script files that Sitecore web controls need on a page, with one extension
 * method per component. Each method builds a path of the form
 * /sitecore/apps/js/sc.<name>.<Environment.ConfigurationMode>.js. It first calls the methods for
 * the scripts the component builds on, then registers its own file. It returns the same
 * ScriptManager so calls can be chained. Registration goes through RegisterFileScript, which keys
 * each include by its path and the page type. A shared dependency such as the core script is
 * therefore included only once per page, even when several chains reach it.
 */
using System.Web.UI;
using Sitecore.Diagnostics;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  /// <summary>
  /// Extensions for easy registration of Script Manager scripts.
  /// </summary>
  public static class ScriptManagerFilesExtensions
  {
    /// <summary>
    /// Unlike the other methods, this one does not register the core script first; only the storage
    /// file is added.
    /// </summary>
    public static ScriptManager RegisterStorageScript(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterFileScript(control, "/sitecore/apps/js/sc.storage." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterNetajaxScriptBlock(this ScriptManager scriptManager, Control control)
    {
      // The control is dereferenced for its Page below, so a null control is rejected here with an
      // argument error instead.
      Assert.ArgumentNotNull(control, "control");
      // The AJAX file is registered against control.Page rather than control; the include key is
      // the same path and page type either way.
      scriptManager.RegisterCoreScript(control).RegisterFileScript(control.Page, "/sitecore/apps/js/sc.aspnet.ajax." + Environment.ConfigurationMode + ".js");
      string jscript = "__netajax()";
      // The inline call is attached to the master page when the page has one, otherwise to the
      // page itself.
      Control ctrl = control.Page.Master ?? (Control)control.Page;
      // The script text doubles as the registration key, and the final true makes ASP.NET wrap it
      // in script tags; repeated calls on the same page therefore emit __netajax() once.
      ScriptManager.RegisterClientScriptBlock(ctrl, control.Page.GetType(), jscript, jscript, true);

      return scriptManager;
    }

    public static ScriptManager RegisterJqueryTmplScript(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.template." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterGridScripts(this ScriptManager scriptManager, Control control)
    {
      // No direct core call is needed here because the tooltip chain already registers the core
      // and template scripts.
      return scriptManager.RegisterSimpletooltipScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.grid." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterDatePickerScripts(this ScriptManager scriptManager, Control control)
    {
      // The date picker registers only the core script; there is no picker-specific file.
      return scriptManager.RegisterCoreScript(control);
    }

    public static ScriptManager RegisterMultilistScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.multilist." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterMenuScripts(this ScriptManager scriptManager, Control control)
    {
      // Pulls in the widest set before the menu file: tooltip, combobox (which brings the tree
      // script), spinner and popup. Each of these carries its own core and template dependencies.
      return scriptManager.RegisterCoreScript(control).RegisterSimpletooltipScripts(control).RegisterComboboxScripts(control).RegisterSpinnerScripts(control).RegisterPopupScripts(control)
        .RegisterFileScript(control, "/sitecore/apps/js/sc.speakmenu." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterNotificationScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterJqueryTmplScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.notification." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterPopupScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterSimpletooltipScripts(control).RegisterJqueryTmplScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.popupdialog." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterFilterScripts(this ScriptManager scriptManager, Control control)
    {
      // Reuses the whole menu chain, then adds the filter file on top.
      return scriptManager.RegisterMenuScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.filter." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterValidationScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterSimpletooltipScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.validate." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterIconListScripts(this ScriptManager scriptManager, Control control)
    {
      // Icon lists build on both the spinner and the repeater, and each of those also registers
      // the template script.
      return scriptManager.RegisterCoreScript(control).RegisterSpinnerScripts(control).RegisterRepeaterScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.thumbnails.browser." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterBreadCrumbScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterRepeaterScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.breadcrumb." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterAbTestingScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.ab.testing." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterFieldsgroupScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterSimpletooltipScripts(control).RegisterFileScript(control,
        "/sitecore/apps/js/sc.fieldsgroup." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterAccordionScripts(this ScriptManager scriptManager, Control control)
    {
      // The fieldsgroup chain repeats the core and tooltip registrations made just before it;
      // those repeats add no second include.
      return scriptManager.RegisterCoreScript(control).RegisterSimpletooltipScripts(control).RegisterFieldsgroupScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.collapsible." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterProgressBarScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.progressbar." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterTabstripScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.tabstrip." + Environment.ConfigurationMode + ".js");
    }

    /// <summary>
    /// The tooltip depends on the template script, which in turn registers core; many components
    /// reach these two through this method.
    /// </summary>
    public static ScriptManager RegisterSimpletooltipScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterJqueryTmplScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.tooltip." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterRepeaterScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterJqueryTmplScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.repeater." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterComboboxScripts(this ScriptManager scriptManager, Control control)
    {
      // The combobox registers the tree script before its own file.
      return scriptManager.RegisterCoreScript(control).RegisterTreeScripts(control).RegisterFileScript(control, "/sitecore/apps/js/sc.combobox." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterTreeScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.tree." + Environment.ConfigurationMode + ".js");
    }

    public static ScriptManager RegisterSpinnerScripts(this ScriptManager scriptManager, Control control)
    {
      return scriptManager.RegisterCoreScript(control).RegisterJqueryTmplScript(control).RegisterFileScript(control, "/sitecore/apps/js/sc.spinner." + Environment.ConfigurationMode + ".js");
    }
  }
}
