/*
 * Produces a "regex" client rule whose "pattern" parameter comes from either a Web Forms
 * RegularExpressionValidator or an item RegexValidator.
 */
using System.Web.UI.WebControls;
using Sitecore.Data.Validators.FieldValidators;
using Sitecore.Globalization;

namespace Sitecore.Web.UI.Validation.ClientRules
{
  public class RegularExpressionRule : IClientRuleExtractor
  {
    public ClientValidationRule GetRule(object validator)
    {
      var regularExpressionValidator = validator as RegularExpressionValidator;
      
      // A RegularExpressionValidator with client script off falls through to the RegexValidator
      // cast, which fails, so null is returned.
      if (regularExpressionValidator != null && regularExpressionValidator.EnableClientScript)
      {
        return this.GetRule(regularExpressionValidator.ErrorMessage, regularExpressionValidator.ValidationExpression);
      }

      var regexValidator = validator as RegexValidator;
      if (regexValidator == null)
      {
        return null;
      }

      const string DefaultMessage = "The field \"{0}\" does not match the regular expression \"{1}\".";
      // The item validator's pattern is read from its "Pattern" parameter, and its message comes
      // from GetText applied to the default text.
      return this.GetRule(regexValidator.GetText(DefaultMessage), regexValidator.Parameters["Pattern"]);
    }

    private ClientValidationRule GetRule(string message, string pattern)
    {
      // An empty or missing pattern produces no rule at all.
      if (string.IsNullOrEmpty(pattern))
      {
        return null;
      }


      ClientValidationRule rule = new ClientValidationRule { ErrorMessage = message, ValidationType = "regex" };
      rule.ValidationParameters.Add("pattern", pattern);

      return rule;
    }
  }
}
