/*
 * Renders a div holding a ul of tab header links, followed by each Tab's own div, and registers a
 * client tabstrip call for it. Tabs parsed from the markup fill Tabs, and CreateChildControls adds
 * them as child controls, so base rendering emits their content after the header list that
 * RenderBeginTag writes. Render registers the startup script only when the output is kept, passing
 * Orientation and Active as options.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.ComponentModel;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.StringExtensions;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ToolboxData("<{0}:TabStrip runat=\"server\"></{0}:TabStrip>"), Designer(typeof(ComplexControlDesigner)), ParseChildren(typeof(Tab), ChildrenAsProperties = true, DefaultProperty = "Tabs")]
  public class TabStrip : CompositeControl
  {
    private TabCollection tabCollection;
    /// <summary>
    /// Index of the tab to open first; -1, set by the constructor, is the value the active option's
    /// predicate is tested against.
    /// </summary>
    private int active;

    public TabStrip()
    {
      Active = -1;
    }

    public int Active
    {
      get
      {
        return active;
      }
      set
      {
        // Markup sets Active before its tabs are parsed, so an empty strip takes any index.
        Sitecore.Diagnostics.Assert.IsTrue(Tabs.Count == 0 || value < Tabs.Count, "There is no tab with index " + value);
        active = value;
      }
    }

    [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
    public TabCollection Tabs
    {
      get
      {
        return this.tabCollection ?? (this.tabCollection = new TabCollection());
      }
    }

    [Category("Layout"), DefaultValue(RepeatDirection.Vertical)]
    public RepeatDirection Orientation { get; set; }

    protected override HtmlTextWriterTag TagKey
    {
      get
      {
        return HtmlTextWriterTag.Div;
      }
    }

    protected override string TagName
    {
      get
      {
        return TagKey.ToString().ToLower();
      }
    }

    public override void DataBind()
    {
      // Clearing the flag lets binding rebuild the child controls, so the tabs are added again.
      ChildControlsCreated = false;
      base.DataBind();
    }

    public override void RenderBeginTag(HtmlTextWriter writer)
    {
      Sitecore.Diagnostics.Assert.ArgumentNotNull(writer, "writer");
      base.RenderBeginTag(writer);
      writer.Write("<ul class='tabs'>");

      foreach (var tab in Tabs)
      {
        writer.Write("<li><a href='#'>");
        // An untitled tab shows its zero-based index, so a third tab without a Title reads "2". An
        // icon, when set, is written before the title.
        var title = string.Format("<span>{0}</span>", (string.IsNullOrEmpty(tab.Title) ? Tabs.IndexOf(tab).ToString() : tab.Title));
        writer.Write(!string.IsNullOrEmpty(tab.Icon) ? "<img src='{0}' alt='{1}' />".FormatWith(tab.Icon, tab.Title) : string.Empty);
        writer.Write(title);
        writer.Write("</a></li>");
      }

      writer.Write("</ul>");
    }

    protected override void CreateChildControls()
    {
      base.CreateChildControls();
      Tabs.ForEach(Controls.Add);
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      Sitecore.Diagnostics.Assert.ArgumentNotNull(writer, "writer");

      // WebControl writes an id only for an explicit ID. Without one, the generated ClientID is
      // written so the startup script's "#ClientID" selector can find this div.
      if (ID == null)
      {
        writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
      }

      base.AddAttributesToRender(writer);
    }

    protected override void OnPreRender(System.EventArgs e)
    {
      base.OnPreRender(e);

      if (Page != null)
      {
        ScriptManager.GetCurrent(Page).RegisterTabstripScripts(this);
      }
    }

    protected override void Render(HtmlTextWriter writer)
    {
      Sitecore.Diagnostics.Assert.ArgumentNotNull(writer, "writer");
      base.Render(writer);

      // Output rendered to a null writer is being thrown away, so no script is registered for it.
      if (writer.InnerWriter != System.IO.TextWriter.Null && Page != null)
      {
        RegisterStartupScript();
      }
    }

    private void RegisterStartupScript()
    {
      var builder = new ScriptBuilder(null)
        .Selector("#{0}", ClientID)
        .Method("tabstrip")
        .Option("orientation", Orientation, v => v != RepeatDirection.Horizontal, false)
        .Option("active", Active, v => v != -1, false)
        ;

      ScriptManager.GetCurrent(Page).RegisterStartupScript(builder.ToString(), this);
    }
  }
}
