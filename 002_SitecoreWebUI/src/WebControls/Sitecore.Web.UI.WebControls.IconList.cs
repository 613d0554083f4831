/*
 * Renders a data-bound list of icons and wires it to the client-side templateBrowser plugin.
 * During external binding, BindDataModel turns each source object into an IconItem using the
 * configurable field names. It keeps the full set in allItemsCollection, copies either all of it
 * or one page into Items, and returns Items as an array. OnPreRender registers the list's scripts,
 * and Render, after the base markup, registers a startup script whose options carry the serialized
 * DataModel and display settings. A postback whose argument names an icon is resolved against
 * Items, then allItemsCollection, and raised as the Click event.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Web.UI;
  using Sitecore.Diagnostics;
  using Sitecore.Serialization;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ParseChildren(true, "Items")]  
  [Designer(typeof(ComplexControlDesigner))]
  [ToolboxData("<{0}:IconList runat=server></{0}:IconList>")]
  [PersistChildren(false)]
  public class IconList : StateDataBoundControl
  {
    [Themeable(false)]
    [DefaultValue("__Thumbnail")]
    public string ImageField
    {
      get;
      set;
    }

    [Themeable(false)]
    [DefaultValue("ID")]
    public string NameField
    {
      get;
      set;
    }

    [Themeable(false)]
    [DefaultValue("GroupName")]
    public string GroupNameField
    {
      get;
      set;
    }

    [Themeable(false)]
    [DefaultValue("GroupIndex")]
    public string GroupIndexField
    {
      get;
      set;
    }

    [Themeable(false)]
    [DefaultValue("DisplayName")]
    public string TitleField
    {
      get;
      set;
    }

    [Themeable(false)]
    [DefaultValue(false)]
    public bool ShowSpinnerOnIconClick { get; set; }
    [DefaultValue(Sitecore.Web.UI.WebControls.SpinnerType.inline)]
    public SpinnerType SpinnerType { get; set; }
    public bool SpinnerIsEndless { get; set; }
    [Themeable(false)]
    [DefaultValue("")]
    public string SpinnerText { get; set; }

    [Themeable(false)]
    [DefaultValue("")]
    public string OnClientClick { get; set; }
    
    [Themeable(false)]
    [DefaultValue("Type")]
    public ListType Type { get; set; }
    
    [Themeable(false)]
    [DefaultValue(false)]
    public bool ShowPreview { get; set; }

    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TemplateContainer(typeof(ModelContainer), BindingDirection.OneWay)]
    [Browsable(false)]
    [DefaultValue(null)]      
    public ITemplate DetailsTemplate { get; set; }

    /// <summary>
    /// Every item produced by the last external bind, before paging; RaisePostBackEvent searches it
    /// when the name is not found in Items.
    /// </summary>
    private IconItemCollection allItemsCollection = new IconItemCollection();
    
    private IconItemCollection iconItemCollection;
    [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
    public IconItemCollection Items
    {
      get
      {
        // Created on first access, so Items never returns null.
        return iconItemCollection ?? (iconItemCollection = new IconItemCollection());
      }
    }
    
    /// <summary>
    /// Tile adds the option type "tile" to the client script; List leaves that option out.
    /// </summary>
    public enum ListType
    {
     List,
     Tile
    }

    public event EventHandler<IconClickEventArgs> Click;

    /// <summary>
    /// DefaultValue attributes do not assign values, so the defaults are set here. PageSize 20 also
    /// turns on enablePaging in the client options, because it is not int.MaxValue.
    /// </summary>
    public IconList()
    {
      WebControls.Extensions.ControlExtension.AddClass(this, "thumbnails");
      TitleField = "DisplayName";
      GroupNameField = "GroupName";
      ImageField = "__Thumbnail";
      NameField = "ID";
      GroupIndexField = "GroupIndex";
      PageSize = 20;
    }

    /// <summary>
    /// The argument is matched against IconItem.Name, which the client receives as "id"; an empty
    /// or unmatched argument raises no Click.
    /// </summary>
    public override void RaisePostBackEvent(string eventArgument)
    {
      base.RaisePostBackEvent(eventArgument);

      if (!string.IsNullOrEmpty(eventArgument))
      {
        var itemIcon = this.Items[eventArgument] ?? this.allItemsCollection[eventArgument];
        if (itemIcon != null)
        {
          InvokeClick(new IconClickEventArgs(itemIcon));
        }
        
      }      
    }
    
    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");
        
      // The startup script selects the element by "#" plus ClientID, so an id attribute is written
      // here when no ID is set.
      if (this.ID == null)
      {
        writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
      }

      base.AddAttributesToRender(writer);
    }

    protected override void Render(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");

      base.Render(writer);

      // Output written to TextWriter.Null is discarded, so no startup script is registered for
      // such a render.
      if (!object.ReferenceEquals(writer.InnerWriter, System.IO.TextWriter.Null))
      {
        RegisterIconListStartupScript();
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      ScriptManager.GetCurrent(this.Page).RegisterIconListScripts(this);
    }

    protected override object BindDataModel(IEnumerable data)
    {
      // Without external binding, Items keeps its declared content and is returned unchanged.
      if (IsExternalDataBinding)
      {
        // Both Items and allItemsCollection are cleared before refilling, so a rebind replaces the
        // earlier items instead of appending to them.
        this.Items.Clear();
        var arg = this.CreateDataSourceSelectArguments();

        var enumerable = data.OfType<object>();
        allItemsCollection.Clear();
        foreach (var current in enumerable)
        {
          // Images resolve at 48x48; Details holds the markup returned by BindDetails, which is
          // empty when there is no DetailsTemplate.
          this.allItemsCollection.Add(new IconItem
          {
            Image = ImageUtil.GetImageUrl(current, this.ImageField, Web.UI.ImageDimension.id48x48),
            Title = this.GetValue(this.TitleField, current),
            Name = this.GetValue(this.NameField, current),
            Details = this.BindDetails(current),
            GroupName = this.GetValue(this.GroupNameField, current),
            GroupIndex = this.GetIntValue(this.GroupIndexField, current)
          });
        }

        IEnumerable<IconItem> toUse = allItemsCollection;

        // When MaximumRows is 0, the control pages the items itself: PageIndex 2 with PageSize 20
        // skips 40 items and takes the next 20. Otherwise every bound item goes into Items.
        if (arg.MaximumRows == 0)
        {
          toUse = allItemsCollection.Skip(PageIndex * PageSize).Take(PageSize);
        }

        foreach (var itemIcon in toUse)
        {
          Items.Add(itemIcon);
        }
      }
      return Items.ToArray();
    }

    /// <summary>
    /// Instantiates DetailsTemplate in a ModelContainer bound to the item, data-binds it and
    /// returns the rendered markup as a string.
    /// </summary>
    protected virtual string BindDetails(object item)
    {
      if (this.DetailsTemplate != null)
      {
        var modelContainer = new ModelContainer(item, "Details", item);
        modelContainer.Page = Page;
        DetailsTemplate.InstantiateIn(modelContainer);
        modelContainer.DataBind();
        return modelContainer.RenderControl();
      }

      return string.Empty;
    }

    protected void RegisterIconListStartupScript()
    {
      // Options with a predicate are emitted only when it holds: data when DataModel is not null,
      // enablePaging when PageSize is not int.MaxValue, type for Tile, and onClientClick when it
      // is non-empty. The spinner option is an object holding the text, the SpinnerType enum name
      // and the endless flag.
      var builder = new Web.UI.ScriptBuilder()
        .Selector("#{0}", ClientID)
        .Method("templateBrowser")
        .Option("data", JsonConvert.ToJson(DataModel),
                                value => DataModel != null, true)
        .Option("enablePaging", true, value => PageSize != int.MaxValue)
        .Option("name", UniqueID)
        .Option("type", "tile", value => this.Type == ListType.Tile)
        .Option("showPreview", this.ShowPreview)
        .Option("showSpinnerOnIConClick", this.ShowSpinnerOnIconClick)
        .Option("spinner", JsonConvert.ToJson(new {text = this.SpinnerText, type = System.Enum.GetName(typeof(Sitecore.Web.UI.WebControls.SpinnerType), this.SpinnerType), isEndless = this.SpinnerIsEndless}), null, true)
        .Option("onClientClick", this.OnClientClick, value => !string.IsNullOrEmpty(value), true);

      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(builder.ToString(), this);
    }

    protected void InvokeClick(IconClickEventArgs e)
    {
      // Copying the delegate first keeps the null check and the call on the same value.
      var handler = this.Click;
      if (handler != null)
      {
        handler(this, e);
      }
    }
  }
}
