/*
 * Maps a RequiredFieldValidator that has client script on and a non-empty InitialValue to a
 * "notequal" rule with no parameters. An empty InitialValue is left to RequiredRule.
 */
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.Validation.ClientRules
{
  public class NotEqualRule : IClientRuleExtractor
  {
    public ClientValidationRule GetRule(object validator)
    {
      var control = validator as RequiredFieldValidator;
      if (control == null || !control.EnableClientScript || string.IsNullOrEmpty(control.InitialValue))
      {
        return null;
      }


      return new ClientValidationRule { ErrorMessage = control.ErrorMessage, ValidationType = "notequal" };
    }
  }
}
