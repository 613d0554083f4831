using System;
using System.Collections.Generic;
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
      this.AddValidators(this.ProductTitle, "Title", new RequiredFieldValidator { InitialValue = "New product", ErrorMessage = "Give the product a name" },
        new CustomValidator { ClientValidationFunction = "noDigits", ErrorMessage = "No digits" });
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

    protected void Leave_Click(object sender, EventArgs e)
    {
      this.Response.Redirect("Default.aspx?left=1");
    }
  }
}
