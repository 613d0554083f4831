namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Web.UI;
  using Sitecore.Diagnostics;

  /// <summary>
  /// Provides a container in which hosted templates can support data binding.
  /// </summary>
  public class ModelContainer : global::System.Web.UI.WebControls.WebControl, IDataItemContainer, INamingContainer
  {
    /// <summary>
    /// Occurs after the data-bound control has completed binding its data.
    /// </summary>
    public event EventHandler<EventArgs> DataBounded;

    /// <summary>
    /// Initializes a new instance of the <see cref="ModelContainer" /> class.
    /// </summary>
    /// <param name="model">The data item.</param>
    /// <param name="name">The name of the property that is backed by this template.</param>
    /// <param name="value">The value based on the data field's DataField setting.</param>
    public ModelContainer(object model, string name, object value)
      : base(HtmlTextWriterTag.Div)
    {
      // Model is allowed to be null here; the record and the name are not.
      Assert.ArgumentNotNull(model, "model");
      Assert.ArgumentNotNull(name, "name");

      this.DataItem = model;
      this.Name = name;
      this.Model = value;
    }

    /// <summary>
    /// Gets the item object included in this container instance.
    /// </summary>
    public object DataItem
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets the index of the item that is bound to the data-bound control.
    /// </summary>
    public int DataItemIndex
    {
      get { return 0; }
    }

    /// <summary>
    /// Gets the display index of the item.
    /// </summary>
    public int DisplayIndex
    {
      get { return 0; }
    }

    /// <summary>
    /// Gets the canonical representation of the name of the element that is represented by the current control.
    /// </summary>
    public override string ID
    {
      // Takes the ID of the first child, so template bindings and FindControl see the inner
      // control's ID. The base ID is used only when the container is empty.
      get { return (this.Controls.Count > 0) ? this.Controls[0].ID : base.ID; }
    }

    /// <summary>
    /// Gets or sets the data item
    /// </summary>
    /// <value>The value.</value>
    public object Model
    {
      // The field's own value, distinct from DataItem, which is the whole record.
      get;
      set;
    }

    /// <summary>
    /// Gets the name of the property is that represented in this container
    /// </summary>
    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Renders the html opening tag of the control.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public override void RenderBeginTag(HtmlTextWriter writer)
    {
      // Do nothing
    }

    /// <summary>
    /// Renders the html closing tag of the control.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public override void RenderEndTag(HtmlTextWriter writer)
    {
      // Do nothing
    }

    /// <inheritdoc/>
    public override void DataBind()
    {
      base.DataBind();
      // Raised after the children bind, so handlers see bound values.
      this.InvokeDataBounded(EventArgs.Empty);
    }

    /// <summary>
    /// The invoke data bounded.
    /// </summary>
    /// <param name="e">
    /// The e.
    /// </param>
    public void InvokeDataBounded(EventArgs e)
    {
      EventHandler<EventArgs> handler = this.DataBounded;
      if (handler != null)
      {
        handler(this, e);
      }
    }
  }
}
