namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Web.UI.WebControls.Specialized;
  using IFieldControl = Sitecore.Web.UI.WebControls.Specialized.IFieldControl;

  /// <summary>
  /// A field control that wraps a list control and fills it with the items that its Source selects:
  /// a query, or the ID or path of the item whose children are listed. The value is the selected items'
  /// values, '|'-separated.
  /// </summary>
  public abstract class ListControl : WebControl, IFieldControl, INamingContainer
  {
    private string selected;
    private string listValueField;

    protected ListControl()
      : base(HtmlTextWriterTag.Div)
    {
      this.SelectDataSource = new ItemSelection();
    }

    public System.Web.UI.WebControls.ListControl InnerListControl { get; protected set; }

    public ItemSelection SelectDataSource { get; private set; }

    /// <summary>
    /// What the list shows; each binding starts its data source from it.
    /// </summary>
    public virtual string Source { get; set; }

    public string DataValueField { get; set; }

    public string Selected
    {
      get { return this.GetValue(); }
      set { this.SetValue(value); }
    }

    /// <summary>
    /// The list, or for reading, the names of the selected items (or of items in selected groups).
    /// </summary>
    public Control GetControl(bool readOnly, bool enabled, bool visible)
    {
      if (readOnly)
      {
        var values = (this.selected ?? string.Empty).Split('|');
        this.SelectDataSource.SelectCommand = this.Source;
        var items = this.SelectDataSource.Select().ToList();
        var names = items.Concat(items.SelectMany(item => item.Children)).Where(item => values.Contains(this.ValueOf(item))).Select(item => item.DisplayName);
        return new LiteralControl { Text = System.Web.HttpUtility.HtmlEncode(string.Join(", ", names)), Visible = visible };
      }

      this.Visible = visible;
      this.Enabled = enabled;
      this.InnerListControl.Enabled = this.Enabled;
      return this;
    }

    /// <summary>
    /// The selected values of the list, once it has items; before, the value that it was given.
    /// </summary>
    public string GetValue()
    {
      if (this.InnerListControl.Items.Count == 0)
      {
        return this.selected;
      }

      return string.Join("|", this.InnerListControl.Items.Cast<ListItem>().Where(item => item.Selected).Select(item => item.Value));
    }

    public void SetValue(string value)
    {
      this.selected = value;
      var values = (value ?? string.Empty).Split('|');
      foreach (ListItem item in this.InnerListControl.Items)
      {
        item.Selected = values.Contains(item.Value);
      }
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      this.listValueField = this.InnerListControl.DataValueField;
      this.InnerListControl.DataBound += (s, a) => this.SetValue(this.selected);
      this.Controls.Add(this.InnerListControl);
    }

    /// <summary>
    /// Binds the list from its source, with the value field that the list was made with.
    /// </summary>
    public override void DataBind()
    {
      this.SelectDataSource.SelectCommand = this.Source;
      this.InnerListControl.DataValueField = this.listValueField;
      base.DataBind();
    }

    protected override void OnDataBinding(EventArgs e)
    {
      base.OnDataBinding(e);
      this.InnerListControl.DataTextField = "Name";
      this.InnerListControl.DataValueField = string.IsNullOrEmpty(this.InnerListControl.DataValueField) ? "ID" : this.InnerListControl.DataValueField;
      this.InnerListControl.DataSource = this.SelectDataSource.Select();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (this.InnerListControl.Items.Count == 0 && !string.IsNullOrEmpty(this.Source))
      {
        this.DataBind();
      }
    }

    protected virtual void OnItemsBound(object sender, EventArgs eventArgs)
    {
    }

    private string ValueOf(Item item)
    {
      string field = string.IsNullOrEmpty(this.DataValueField) ? this.InnerListControl.DataValueField : this.DataValueField;
      return field == "Name" ? item.Name : item.ID.ToString();
    }

    /// <summary>
    /// The items of a list: those that a query selects, or the children of the item of an ID or
    /// a plain path.
    /// </summary>
    public class ItemSelection
    {
      public string SelectCommand { get; set; }

      public IEnumerable<Item> Select()
      {
        if (string.IsNullOrEmpty(this.SelectCommand))
        {
          return Enumerable.Empty<Item>();
        }

        if (Sitecore.Data.ID.IsID(this.SelectCommand) || this.SelectCommand.IndexOfAny(new[] { '*', '[' }) < 0)
        {
          var item = Sitecore.Context.ContentDatabase.GetItem(this.SelectCommand);
          return item == null ? Enumerable.Empty<Item>() : item.Children;
        }

        return Sitecore.Context.ContentDatabase.SelectItems(this.SelectCommand);
      }
    }
  }
}
