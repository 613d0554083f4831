/*
 * Turns a CustomValidator that has client script on and a client function name into a "custom"
 * rule, passing that function name as parameter "fn". Any other input yields null.
 */
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.Validation.ClientRules
{
  public class CustomRule : IClientRuleExtractor
  {
    public ClientValidationRule GetRule(object validator)
    {
      var controls = validator as CustomValidator;
      
      if (controls == null || !controls.EnableClientScript || string.IsNullOrEmpty(controls.ClientValidationFunction))
      {
        return null;
      }

      var rule = new ClientValidationRule { ErrorMessage = controls.ErrorMessage, ValidationType = "custom" };
      rule.ValidationParameters.Add("fn", controls.ClientValidationFunction);

      return rule;
    }
  }
}
