/*
 * Produces a "required" client rule for either a Web Forms RequiredFieldValidator or an item
 * RequiredFieldValidator.
 */
using System.Web.UI.WebControls;
using Sitecore.Data.Validators.FieldValidators;
using Sitecore.Globalization;

namespace Sitecore.Web.UI.Validation.ClientRules
{
  public class RequiredRule: IClientRuleExtractor
  {
    public ClientValidationRule GetRule(object validator)
    {
      var control = validator as System.Web.UI.WebControls.RequiredFieldValidator;
      // A non-empty InitialValue is left to NotEqualRule; such a validator also fails the second
      // cast below and gets null.
      if (control != null && control.EnableClientScript && string.IsNullOrEmpty(control.InitialValue))
      {
        return this.GetRule(control.ErrorMessage);
      }

      var itemValidator = validator as Sitecore.Data.Validators.FieldValidators.RequiredFieldValidator;
      if (itemValidator == null)
      {
        return null;
      }

      const string DefaultMessage = "Field \"{0}\" must contain a value.";      
      // The item validator's message comes from GetText applied to the default text.
      return this.GetRule(itemValidator.GetText(DefaultMessage));
    }

    private ClientValidationRule GetRule(string message)
    {
      return new ClientValidationRule { ErrorMessage = message, ValidationType = "required" };
    }
  }
}
