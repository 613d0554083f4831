using System.Web.UI;
using Sitecore.Diagnostics;
using Sitecore.Utils;
using Sitecore.Web.UI.Validation;
using ValidatorCollection = Sitecore.Web.UI.Validation.ValidatorCollection;
using System.ComponentModel;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents the column.
  /// </summary>
  public class Column : IAttributeAccessor, IValidatorContainer
  {
    #region Fields
    private string title;
    private string name;
    #endregion

    #region Public Constructors and Destructor
    /// <summary>
    /// Initializes a new instance of the Column class.
    /// </summary>
    public Column()
    {
      // A tracking StateBag holds the arbitrary attributes set through IAttributeAccessor.
      Attributes = new System.Web.UI.AttributeCollection(new StateBag(true));
      // Name starts empty because the setter rejects null.
      Name = string.Empty;
      Validators = new ValidatorCollection();
      Alignment = TextAlignment.Left;
    }
    #endregion

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Web.UI.AttributeCollection Attributes { get; private set; }

    [DefaultValue(TextAlignment.Left)]
    public TextAlignment Alignment { get; set; }

    #region Public Properties
    /// <summary>
    /// Gets or sets the column formatter.
    /// </summary>
    /// <value></value>
    [Category("Data")]
    [DefaultValue(Formatter.None)]
    [Bindable(true)]
    [Themeable(false)]
    public Formatter Formatter { get; set; }

    /// <summary>
    /// Gets the validators.
    /// </summary>
    /// <value>The validators.</value>
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public virtual ValidatorCollection Validators { get; private set; }

    /// <summary>
    /// Gets or sets a value indicating whether the field is keyable.
    /// </summary>
    /// <value></value>
    [Category("Data")]
    [DefaultValue(false)]
    [Bindable(true)]
    [Themeable(false)]
    public bool Key { get; set; }

    /// <summary>
    /// Gets or sets the column name.
    /// </summary>
    /// <value></value>
    [Category("Data")]
    [DefaultValue(null)]
    [Bindable(true)]
    [Themeable(false)]
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        // Null is rejected; use an empty string for an unnamed column.
        Assert.ArgumentNotNull(value, "value");
        name = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [sortable].
    /// </summary>
    /// <value><c>true</c> if [sortable]; otherwise, <c>false</c>.</value>

    [Category("Data")]
    [DefaultValue(false)]
    [Bindable(true)]
    [Themeable(false)]
    public bool Sortable { get; set; }
    [Bindable(true)]
    [Themeable(false)]
    [Category("Data")]
    [DefaultValue(false)]
    public bool Hidden { get; set; }

    /// <summary>
    /// Gets or sets the column layout.
    /// </summary>
    /// <value></value>
    [Category("Data")]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TemplateContainer(typeof(ModelContainer), BindingDirection.OneWay)]
    [DefaultValue(null)]
    [Browsable(false)]
    public ITemplate Template { get; set; }

    /// <summary>
    /// Gets or sets the column title; defaults to the column name.
    /// </summary>
    /// <value></value>
    [Category("Data")]
    [Bindable(true)]
    [DefaultValue(null)]
    [Themeable(false)]
    public string Title
    {
      // Without an explicit title, the name is shown; an empty-string title is kept, not replaced.
      get { return this.title ?? this.Name; }
      set { title = value; }
    }

    public string ClassName { get; set; }

    #endregion

    public string GetAttribute(string key)
    {
      // Returns null for an attribute that was never set.
      return Attributes[key];
    }

    public void SetAttribute(string key, string value)
    {
      Attributes[key] = value;
    }
  }
}
