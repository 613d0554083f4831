using Sitecore.Data.Validators.FieldValidators;
using Sitecore.Globalization;

namespace Sitecore.Web.UI.Validation.ClientRules {
  public class StringLengthRule : IClientRuleExtractor {
    public ClientValidationRule GetRule(object validator) {
      var itemValidator = validator as MaxLengthFieldValidator;
      if (itemValidator == null) return null;

      const string DefaultMessage = "The maximum length of the \"{0}\" field is {1} characters";
      // A missing or unreadable maxlength parameter becomes -1, which makes no rule.
      return this.GetRule(itemValidator.GetText(DefaultMessage), MainUtil.GetInt(itemValidator.Parameters["maxlength"], -1));
    }

    private ClientValidationRule GetRule(string message, int maxLength) {
      // Negative lengths drop the rule; 0 yields a length rule of 0.
      if (maxLength <= -1) return null;

      ClientValidationRule rule = new ClientValidationRule { ErrorMessage = message, ValidationType = "length" };
      rule.ValidationParameters.Add("maximumLength", maxLength);
      return rule;
    }
  }
}
