using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Web.UI;
using Sitecore.Web.UI.Validation;
using IValidator = Sitecore.Web.UI.Validation.IValidator;
using Sitecore.Web.UI.WebControls;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Example
{
  /// <summary>
  /// Puts the library's core to work: notifications, a confirm message box, and a control that a
  /// partial-page request sends back.
  /// </summary>
  public class Default : Page
  {
    protected Button Delete;
    protected Label Status;
    protected TextBox ProductTitle;
    protected TextBox Quantity;
    protected Label CheckResult;
    protected RadioButtons Choice;
    protected FieldEditor ProductEditor;
    protected Label EditorStatus;
    protected FilterBuilder ProductFilter;
    protected Literal Queries;
    protected ABNTest Variants;
    private readonly Product product = new Product();
    private readonly List<IValidator> validators = new List<IValidator>();

    /// <summary>
    /// The model of the product fields, validated by its data annotations.
    /// </summary>
    public class Product
    {
      [Required(ErrorMessage = "{0} is required")]
      [StringLength(20, ErrorMessage = "{0} is at most {1} characters long")]
      [RegularExpression("^[A-Z].*", ErrorMessage = "{0} starts with a capital letter")]
      public string Title { get; set; }

      [Range(1, 100, ErrorMessage = "{0} is between {1} and {2}")]
      public int Quantity { get; set; }
    }

    /// <summary>
    /// Each field gets the validators of the engines and of its Web Forms validators, whose client
    /// rules are written on the field before it renders.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (!this.IsPostBack)
      {
        this.Choice.DataBind();
      }

      this.ShowProduct(this.ViewState["editing"] != null);
      this.ProductFilter.PredicateSerializer = typeof(SitecoreQueryPredicateSerializer);
      this.Variants.DataSource = new[] { Sitecore.Context.ContentDatabase.GetItem("/sitecore/content/Armchair") };
      this.Variants.DataBind();

      var noDigits = new CustomValidator { ClientValidationFunction = "noDigits", ErrorMessage = "No digits" };
      noDigits.ServerValidate += (s, a) => a.IsValid = !a.Value.Any(char.IsDigit);
      this.AddValidators(this.ProductTitle, "Title", new RequiredFieldValidator { InitialValue = "New product", ErrorMessage = "Give the product a name" }, noDigits);
      this.AddValidators(this.Quantity, "Quantity");
    }

    private void AddValidators(TextBox field, string property, params BaseValidator[] webFormValidators)
    {
      var fieldValidators = ValidationEngines.Engines.GetValidators<object>(this.product, property, field.UniqueID)
        .Concat(webFormValidators.Select(v => new WebFormValidator(v, field) { ControlToValidate = field.UniqueID })).ToList();
      foreach (IValidator validator in fieldValidators)
      {
        validator.DisplayName = property;
        field.PreRender += (s, a) => ValidateHelper.ApplyValidationMetadata(field, validator);
      }

      this.validators.AddRange(fieldValidators);
    }

    /// <summary>
    /// The product item in read mode, or in edit mode with each field in its field control.
    /// </summary>
    private void ShowProduct(bool editing)
    {
      foreach (Field field in this.ProductEditor.Fields)
      {
        field.ReadOnly = !editing;
      }

      this.ProductEditor.DataSource = new[] { Sitecore.Context.ContentDatabase.GetItem("/sitecore/content/Armchair") };
      this.ProductEditor.DataBind();
    }

    protected void EditProduct_Click(object sender, EventArgs e)
    {
      this.ViewState["editing"] = true;
      this.ShowProduct(true);
    }

    protected void SaveProduct_Click(object sender, EventArgs e)
    {
      this.ProductEditor.UpdateItem();
    }

    /// <summary>
    /// The item isn't in a data source that can update it, so its binder writes the new values.
    /// </summary>
    protected void ProductEditor_Updating(object sender, FieldEditorUpdatingEventArgs e)
    {
      var item = this.ProductEditor.DataItem;
      this.EditorStatus.Text = "Saved " + string.Join(", ", e.NewValues.Keys.Cast<string>());
      Sitecore.ComponentModel.Binder.Current.GetModelBinderFactory().GetBinder(item.GetType()).BindToModel(item, e.NewValues);
      e.Cancel = true;
    }

    /// <summary>
    /// Shows the filter's predicate as each serializer writes it.
    /// </summary>
    protected void ProductFilter_Changed(object sender, FilterPredicateChangedEventArgs e)
    {
      this.Queries.Text = "query: " + this.ProductFilter.Value + "\nfast: " + new FastQueryPredicateSerializer().Serialize(e.Predicate)
        + "\nobjects: " + new ObjectDataSourcePredicateSerializer().Serialize(e.Predicate);
    }

    protected void Variants_VariantDataBinding(object sender, AbnVariantDataBindingEventArgs e)
    {
      e.Variant.Controls.Add(new LiteralControl("<span class=\"variant\">" + e.Variant.Item.Name + "</span>"));
    }

    /// <summary>
    /// Marks the notes of products that cost more than 100.
    /// </summary>
    protected void Products_CellBinding(object sender, CellBindingEventArgs e)
    {
      if (e.Cell.Column.Name == "Note" && ((Article)e.Row.DataItem).Price > 100)
      {
        e.Cell.ClassName = "expensive";
      }
    }

    protected void Check_Click(object sender, EventArgs e)
    {
      this.validators.ForEach(v => v.Validate());
      var messages = this.validators.Where(v => !v.IsValid).SelectMany(v => v.ErrorMessages).ToList();
      this.CheckResult.Text = messages.Count == 0 ? "Valid" : string.Join("; ", messages);
    }

    protected void Notify_Click(object sender, EventArgs e)
    {
      ScriptManager.GetCurrent(this).Info("The list was saved.");
      ScriptManager.GetCurrent(this).Warning("Two items have no title.");
      ScriptManager.GetCurrent(this).Alert("Messages sent");
    }

    protected void Delete_Click(object sender, EventArgs e)
    {
      DialogResult answer = ScriptManager.GetCurrent(this).Confirm("Delete the item?", this.Delete);
      if (answer != DialogResult.None)
      {
        this.Status.Text = answer == DialogResult.Yes ? "Deleted" : "Kept";
      }
    }

    protected void Save_Click(object sender, EventArgs e)
    {
      this.Status.Text = "Saved";
      ScriptManager.GetCurrent(this).UpdateControl(this.Status);
    }

    /// <summary>
    /// Opens the popup page with the product in its parameters; its answer comes with the next
    /// postback.
    /// </summary>
    protected void Pick_Click(object sender, EventArgs e)
    {
      string material;
      if (ScriptManager.GetCurrent(this).ShowPopup("/PopupExample.aspx", new NameValueCollection { { "product", "Armchair" } }, out material))
      {
        this.Status.Text = "Picked " + material;
      }
    }

    protected void Leave_Click(object sender, EventArgs e)
    {
      this.Response.Redirect("Default.aspx?left=1");
    }
  }

  /// <summary>
  /// The records of the product grid, sorted as the grid asks ("Name DESC").
  /// </summary>
  public class Catalog
  {
    private static readonly Article[] Articles =
    {
      new Article { Name = "Chair", Note = "Oak", Price = 49.5m, Icon = "Applications/48x48/chair.png" },
      new Article { Name = "Table", Note = "<b>Walnut</b><script>alert('x')</script>", Price = 320m },
      new Article { Name = "Lamp", Note = "Brass", Price = 75m },
      new Article { Name = "Shelf", Note = "Pine", Price = 120m },
      new Article { Name = "Bench", Note = "Ash", Price = 89m }
    };

    public IEnumerable<Article> Select(string sort)
    {
      var parts = (sort ?? string.Empty).Split(' ');
      if (parts[0] != "Name")
      {
        return Articles;
      }

      return parts.Length > 1 && parts[1] == "DESC" ? Articles.OrderByDescending(p => p.Name) : Articles.OrderBy(p => p.Name);
    }
  }

  public class Article
  {
    public string Name { get; set; }

    public string Note { get; set; }

    public decimal Price { get; set; }

    public string Icon { get; set; }
  }

  /// <summary>
  /// The entries of the menus: each names its link or the message of its command.
  /// </summary>
  public class Menus
  {
    public IEnumerable<MenuEntry> Links()
    {
      return new[] { new MenuEntry { Name = "home", DisplayName = "Home", Action = "/Default.aspx" } };
    }

    public IEnumerable<MenuEntry> Views()
    {
      return new[] { new MenuEntry { Name = "list", DisplayName = "List" }, new MenuEntry { Name = "tiles", DisplayName = "Tiles" } };
    }

    public IEnumerable<MenuEntry> Actions()
    {
      return new[] { new MenuEntry { Name = "archive", DisplayName = "Archive", Action = "product:archive(reason=season)" } };
    }
  }

  public class MenuEntry
  {
    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string Action { get; set; }
  }

  /// <summary>
  /// The command of the "Archive" action: it reports the item and the reason on the page.
  /// </summary>
  public class ArchiveCommand : Sitecore.Shell.Framework.Commands.Command
  {
    public override void Execute(Sitecore.Shell.Framework.Commands.CommandContext context)
    {
      var action = (ActionContext)context.CustomData;
      var label = (Label)action.Owner.Page.FindControl("ActionResult");
      label.Text = "Archived for " + context.Parameters["reason"];
    }
  }

  /// <summary>
  /// The popup page: it shows the product that its opener passed, and closes with the chosen
  /// material.
  /// </summary>
  public class PopupExample : PopupSmartPage
  {
    protected Label Product;

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.Product.Text = this.Parameters["product"];
    }

    protected void Choose_Click(object sender, EventArgs e)
    {
      this.Close("Oak");
    }
  }
}
