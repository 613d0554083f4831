/*
 * Adapts a Sitecore item validator to the UI IValidator contract. Its result folds the item
 * validator's severities into three levels, and only Error counts as invalid, so suggestions and
 * warnings leave IsValid true. Client rules come from the shared adapter factory, and each rule's
 * message is translated with tokens.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using Sitecore.Data.Validators;
    using Sitecore.Diagnostics;
    using System.Linq;
    using Sitecore.Utils;

    public class ItemBaseValidator : IValidator
  {
    public ItemBaseValidator(BaseValidator validator)
    {
      Assert.ArgumentNotNull(validator, "validator");

      this.Validator = validator;
    }

    public string ControlToValidate
    {
      get { return this.Validator.ControlToValidate; }
      set { this.Validator.ControlToValidate = value; }
    }

    public string DisplayName { get; set; }

    public IEnumerable<string> ErrorMessages
    {
      get { return new[] { this.Validator.Text }; }
    }

    public bool IsValid
    {
      get { return Result != ValidationResult.Error; }
    }

    public ValidationResult Result
    {
      get
      {
        switch (this.Validator.Result)
        {
          case ValidatorResult.Suggestion:
          case ValidatorResult.Warning:
            return ValidationResult.Warning;
          case ValidatorResult.Error:
          case ValidatorResult.FatalError:
          case ValidatorResult.CriticalError:
            return ValidationResult.Error;
          default:
            // Any other severity, including Unknown after Reset, counts as valid.
            return ValidationResult.Valid;
        }
      }
    }

    protected BaseValidator Validator { get; private set; }

    public IEnumerable<ClientValidationRule> GetClientValidationRules()
    {
      // The tokens are the display name first, then the rule's parameter values in order; for
      // example, display name "Title" with one parameter 5 gives ["Title", 5].
      return ClientValidationAdapterFactory.Instance.GetClientValidationRules(this.Validator)
          .ForEach(r => r.ErrorMessage = r.ErrorMessage.TranslateWithTokens(Sitecore.Utils.EnumerableExtensions.Prepend(r.ValidationParameters.Values, this.DisplayName)));
    }

    public void Validate()
    {
      this.Validator.Validate(new ValidatorOptions(false));
    }
  }
}
