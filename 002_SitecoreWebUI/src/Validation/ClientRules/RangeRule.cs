/*
 * Builds a "range" client rule from a RangeValidator, passing MinimumValue and MaximumValue
 * unconverted as "min" and "max". It returns null unless client script is on and both bounds are
 * non-empty.
 */
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.Validation.ClientRules
{
  public class RangeRule : IClientRuleExtractor
  {
    public ClientValidationRule GetRule(object validator)
    {
      var control = validator as RangeValidator;
      if (control == null || !control.EnableClientScript || string.IsNullOrEmpty(control.MinimumValue) || string.IsNullOrEmpty(control.MaximumValue))
      {
        return null;
      }

      var rule = new ClientValidationRule { ErrorMessage = control.ErrorMessage, ValidationType = "range" };
      rule.ValidationParameters.Add("min", control.MinimumValue);
      rule.ValidationParameters.Add("max", control.MaximumValue);

      return rule;
    }
  }
}
