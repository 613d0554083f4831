using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Analytics.Data.Items;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.StringExtensions;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls
{
  [Designer(typeof(ComplexControlDesigner))]
  public class ABNTest : CompositeDataBoundControl, IDataItemContainer, INamingContainer
  {
    /// <summary>
    /// Key for the VariantDataBinding handler in the shared Events list.
    /// </summary>
    private static readonly object eventVariantDataBinding;

    static ABNTest()
    {
      eventVariantDataBinding = new object();
    }
    private int displayIndex;
    private bool showThumbnail = true;
    private string title = string.Empty;

    public ABNTest()
    {
      // Defaults keep both templates non-null: an empty header and a preview-link content.
      this.HeaderTemplate = new DefaultABNTestHeaderTemplate();
      this.ContentTemplate = new DefaultABNTestContentTemplate();
    }

    public event EventHandler<AbnVariantDataBindingEventArgs> VariantDataBinding
    {
      add
      {
        this.Events.AddHandler(eventVariantDataBinding, value);
      }
      remove
      {
        this.Events.RemoveHandler(eventVariantDataBinding, value);
      }
    }

    public object DataItem { get; private set; }

    /// <summary>
    /// Gets or sets the index of the selected experiense on the server
    /// and updates the selected experience on the client.
    /// </summary>
    public int DataItemIndex
    {
      get
      {
        return this.displayIndex;
      }
      set
      {
        // The index must refer to an existing child; with no variants built yet, any value fails.
        Assert.IsTrue(value < Controls.Count, "There is no variant with index " + value);
        this.displayIndex = value;
      }
    }

    /// <summary>
    /// Shares its backing field with DataItemIndex but skips the range check.
    /// </summary>
    public int DisplayIndex 
    {
      get 
      {
        return this.displayIndex;
      }
      set 
      {
        this.displayIndex = value;
      }
    }

    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TemplateContainer(typeof(ABNVariant))]
    [DefaultValue(null)]
    public ITemplate HeaderTemplate { get; set; }

    [DefaultValue(null)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TemplateContainer(typeof(ABNVariant))]
    public ITemplate ContentTemplate { get; set; }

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
        return this.TagKey.ToString().ToLower();
      }
    }

    public virtual bool ShowThumbnail 
    {
      get 
      {
        return this.showThumbnail;
      }
      set 
      {
        this.showThumbnail = value;
      }
    }

    public string Title 
    {
      get 
      {
        return this.title;
      }
      set 
      {
        this.title = value;
      }
    }

    internal void RebuildVariants(object sender, EventArgs args)
    {
      // Forces a fresh bind so the variant panels are rebuilt from the current data.
      RequiresDataBinding = true;
      DataBind();
    }

    /// <summary>
    /// Outputs control attributes to the specified <see cref="HtmlTextWriter"/> 
    /// that will be rendered by control in its opening tag.
    /// </summary>
    /// <param name="writer">The <see cref="HtmlTextWriter"/> that represents the output stream to render HTML content on the client.</param>
    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");
      // Without a server ID, the generated ClientID is written out so the startup script selector
      // still finds the element.
      if (ID == null) 
      {
        writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
      }
      base.AddAttributesToRender(writer);
    }

    protected override void EnsureDataBound()
    {
      base.EnsureDataBound();

      // Binds only when a DataSource object is set directly; DataSourceID binding is left to the
      // base class.
      if (IsBoundUsingDataSourceID == false && DataSource != null && RequiresDataBinding)
      {
        DataBind();
        RequiresDataBinding = false;
      }
    }

    /// <summary>
    /// Creates a control hierarchy from the specified data source.
    /// </summary>
    /// <returns>
    /// The number of rows in the data source.
    /// </returns>
    /// <param name="dataSource">An <see cref="T:System.Collections.IEnumerable"/> representing the data to bind to the control. </param><param name="dataBinding">true to indicate that the control hierarchy is built for data binding; false to indicate that the control hierarchy is built for postback instead. </param>
    protected override int CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
    {
      // Variants are not rebuilt from view state on postback, so the control has no children until
      // it is bound again.
      if (!dataBinding)
      {
        return 0;
      }

      var data = GetData();

      Assert.ArgumentNotNull(data, "The control does not have an attached data view");

      if (dataSource != null)
      {
        var enumerator = dataSource.GetEnumerator();

        // Only the first item of the data source is used; it is the page whose test values become
        // variants.
        if (enumerator.MoveNext())
        {
          DataItem = enumerator.Current;
        }
      }

      if (DataItem != null)
      {
        Assert.IsTrue(DataItem is Item, "this.DataItem must be an instance of the {0} type".FormatWith(typeof(Item).FullName));

        var variants = TestingUtil.PageLevelTesting.GetTestValues((Item)DataItem);

        // A page with no test values is shown as a single variant of the page itself at index 0.
        if (variants.Count() > 0)
        {
          var variantsList = variants.ToList();
          variantsList.ForEach((v, i) => AddVariant(v, i));
        }
        else
        {
          AddVariant((Item)DataItem, 0);
        }
      }

      // Binds the new variants without raising this control's own DataBinding again, so each
      // variant raises VariantDataBinding.
      DataBind(false);

      return Controls.Count;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> ojbect that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      EnsureDataBound();
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      EnsureDataBound();

      // Scripts are registered after binding, so the variants exist when the client initialises.
      ScriptManager.GetCurrent(this.Page).RegisterAbTestingScripts(this);
    }

    protected override void Render(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");
      base.Render(writer);
      // Rendering to a null writer (for example when measuring output) does not register the
      // startup script.
      if (writer.InnerWriter != TextWriter.Null)
      {
        RegisterScript();
      }
    }

    private void RegisterScript() 
    {
      var options = new ScriptBuilder().
        Selector("#{0}", ClientID).
        Method("ABTesting").
        Option("index", this.displayIndex, v => v > 0);

      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(options.ToString(), this);
    }

    protected void AddVariant(Item variant, int index)
    {
      Assert.ArgumentNotNull(variant, "variant");
      // IDs Variable0, Variable1, ... keep each variant's naming scope unique.
      var variable = new ABNVariant(variant, index, this) { ID = "Variable" + index };
      Controls.Add(variable);

      var template = new AbnVariableDecoratorTemplate(this, HeaderTemplate, ContentTemplate)
                                          {
                                              ShowThumbnail = ShowThumbnail,
                                              Title = Title
                                          };

      // The template expects the container to be an ABNVariant, so the variant is added before it
      // is instantiated.
      template.InstantiateIn(variable);

      variable.DataBinding += OnAbnVariantDataBinding;
    }

    protected void OnAbnVariantDataBinding(object sender, EventArgs e)
    {
      Assert.ArgumentNotNull(sender, "sender");
      var handler = (EventHandler<AbnVariantDataBindingEventArgs>)this.Events[eventVariantDataBinding];
      if (handler != null)
      {
        handler(this, new AbnVariantDataBindingEventArgs((ABNVariant)sender));
      }
    }
  }
}
