/*
 * Concrete data field that adds a field type, a validator collection, and default edit and read
 * templates created from this field on first access.
 */
using System.ComponentModel;
using System.Web.UI;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Web.UI.Validation;
using ValidatorCollection = Sitecore.Web.UI.Validation.ValidatorCollection;
using Sitecore.Web.UI.WebControls.Specialized;

namespace Sitecore.Web.UI.WebControls
{
  public class Field : DataField, IValidatorContainer
  {
    [Category("Behavior"), Browsable(true), DefaultValue(null), Themeable(false)]
    public string FieldType { get; set; }

    public ValidatorCollection Validators
    {
      // The collection is created on first read, so it is never null; there is no setter, so
      // validators are added to it rather than replacing it.
      get { return validationCollection ?? (validationCollection = new ValidatorCollection()); }
    }

    protected internal override ITemplate EditTemplate
    {
      get { return base.EditTemplate ?? (base.EditTemplate = new FieldEditTemplate(this)); }
      set
      {
        // Null is rejected, so the default FieldEditTemplate is used only while the property has
        // never been set.
        Assert.ArgumentNotNull(value, "value");
        base.EditTemplate = value;
      }
    }

    protected internal override ITemplate ReadTemplate
    {
      get { return base.ReadTemplate ?? (base.ReadTemplate = new FieldReadTemplate(this)); }
      set
      {
        Assert.ArgumentNotNull(value, "value");
        base.ReadTemplate = value;
      }
    }

    private ValidatorCollection validationCollection;
  }
}
