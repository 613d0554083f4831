/*
 * Renders a fieldset whose legend holds a HeaderControl and whose div holds a PlaceHolder for the
 * child content. Child controls are created lazily: the Header, Content and container properties
 * call EnsureChildControls on first access, so markup parsed into Header or Content lands in the
 * controls built by CreateChildControls. At pre-render it adds CSS classes and registers a startup
 * script that sets up the "fieldsgroup" and "collapsible" client behaviours. At render it copies
 * any content size onto the div.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Sitecore.Globalization;
using Sitecore.Serialization;
using Sitecore.StringExtensions;
using Sitecore.Web.UI.WebControls.Extensions;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents the preference group control.
  /// </summary>
  [ToolboxData("<{0}:Accordion runat=server></{0}:Accordion>")]
  [ParseChildren(true, "Content")]
  [PersistChildren(false)]
  public class Accordion : CompositeControl, INamingContainer
  {
    /// <summary>
    /// The content.
    /// </summary>
    private PlaceHolder content;

    /// <summary>
    /// Title area, placed inside the legend.
    /// </summary>
    private HeaderControl header;

    /// <summary>
    /// The legend element wrapping the header.
    /// </summary>
    private HtmlContainerControl headerContainer;

    /// <summary>
    /// The div wrapping the content placeholder; it receives the width and height styles.
    /// </summary>
    private HtmlContainerControl contentContainer;

    /// <summary>
    /// Initializes a new instance of the <see cref="Accordion"/> class.
    /// </summary>
    public Accordion()
    {
      // "portlet" is set at construction; "collapsible" and "collapsed" are added only at
      // pre-render.
      this.AddClass("portlet");
      // Matches the DefaultValue(true) attribute on EnableCollapsing.
      EnableCollapsing = true;
    }

    public Unit ContentHeight { get; set; }

    public Unit ContentWidth { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [enable collapsing].
    /// </summary>
    /// <value>
    /// <c>true</c> if [enable collapsing]; otherwise, <c>false</c>.
    /// </value>
    [Themeable(false)]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool EnableCollapsing { get; set; }
    
    /// <summary>
    /// Only adds the "collapsed" CSS class at pre-render; the client script gets no option for it.
    /// </summary>
    public bool Collapsed { get; set; }

    [PersistenceMode(PersistenceMode.InnerProperty)]
    [DefaultValue(null)]
    [MergableProperty(false)]
    public HeaderControl Header
    {
      get
      {
        // Lazy creation: reading Header before the child controls exist builds them, so the
        // returned value is not null.
        if (this.header == null)
        {
          EnsureChildControls();
        }

        return this.header;
      }
    }

    /// <summary>
    /// Gets the Content.
    /// </summary>
    /// <value>
    /// The Content.
    /// </value>
    [DefaultValue(null)]
    [MergableProperty(false)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public PlaceHolder Content
    {
      get
      {
        if (this.content == null)
        {
          EnsureChildControls();
        }

        return this.content;
      }
    }

    private HtmlContainerControl HeaderContainer
    {
      get
      {
        if (this.headerContainer == null)
        {
          EnsureChildControls();
        }

        return this.headerContainer;
      }
    }

    private HtmlContainerControl ContentContainer
    {
      get
      {
        if (this.contentContainer == null)
        {
          EnsureChildControls();
        }

        return this.contentContainer;
      }
    }

    protected override HtmlTextWriterTag TagKey
    {
      get
      {
        // The outer element is a fieldset, which is why the header goes into a legend.
        return HtmlTextWriterTag.Fieldset;
      }
    }

    protected override string TagName
    {
      get
      {
        // Returns the enum name "Fieldset" without lowercasing it.
        return this.TagKey.ToString();
      }
    }


    /// <summary>
    /// Creates the child controls control.
    /// </summary>
    protected override void CreateChildControls()
    {
      // Clearing first stops a repeated call from adding a second legend and div.
      this.Controls.Clear();

      base.CreateChildControls();

      this.content = new PlaceHolder();
      this.header = new HeaderControl();
      this.headerContainer = new HtmlGenericControl("legend");
      this.contentContainer = new HtmlGenericControl("div");

      // The legend is added before the div, so the header renders above the content.
      this.headerContainer.Controls.Add(this.header);
      Controls.Add(this.headerContainer);

      this.contentContainer.Controls.Add(this.content);
      Controls.Add(this.contentContainer);
    }

    /// <summary>
    /// Raises the <see cref="System.Web.UI.Control.PreRender"/> event.
    /// </summary>
    /// <param name="e">The e.</param>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      // Both classes are added on every pre-render, whatever EnableCollapsing is.
      this.AddClass("collapsible");
      if (Collapsed)
      {
        this.AddClass("collapsed");
      }

      RegisterStartupScript();
    }

    protected override void Render(HtmlTextWriter writer)
    {
      // Styles are set only for non-empty units and only at render, so size changes made up to
      // that point still take effect.
      if (!ContentHeight.IsEmpty)
      {
        ContentContainer.Style["height"] = ContentHeight.ToString();
      }

      if (!ContentWidth.IsEmpty)
      {
        ContentContainer.Style["width"] = ContentWidth.ToString();
      }

      base.Render(writer);
    }

    private void RegisterStartupScript()
    {
      // registring the java script in which is initialized the control
      var options = new ScriptBuilder().
        Selector("#{0}", ClientID).
        Method("fieldsgroup").
        Option("texts", JsonConvert.ToJson(new { more = Translate.Text("More"), less = Translate.Text("Less") }), null, true);

      // Collapsing is enabled on the client only when the control is both Enabled and
      // EnableCollapsing; in every other case the same method gets collapsible false.
      if (this.Enabled && EnableCollapsing)
      {
        options.Method("collapsible").
        Option("collapsible", true);
      }
      else 
      {
        options.Method("collapsible").
        Option("collapsible", false);
      }

      // Registers the accordion script files for the page, then the startup script that targets
      // this control's ClientID.
      ScriptManager.GetCurrent(Page).RegisterAccordionScripts(this).RegisterStartupScript(options.ToString(), this);
    }
  }
}
