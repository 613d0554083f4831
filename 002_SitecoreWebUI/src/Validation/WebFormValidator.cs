/*
 * Adapts an ASP.NET web-forms validator to the UI IValidator contract. A BaseValidator is placed
 * inside a BaseValidatorHolder whose naming container is the given control's page, or the current
 * page. Any other IValidator keeps its target control name in a private field. The result is
 * always reported as Error, so only IsValid tells whether the validator passed.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using System.Web.UI;
    using Sitecore.Diagnostics;
    using System.Web.UI.WebControls;
    using Sitecore.Web;
    using Sitecore.Utils;

    public class WebFormValidator : IValidator
  {
    private readonly BaseValidatorHolder validatorHolder;

    private string controlToValidate;

    public WebFormValidator(System.Web.UI.IValidator validator, Control controlValue)
    {
      Assert.ArgumentNotNull(validator, "validator");

      Validator = validator;

      // Only BaseValidator controls are hosted; for them, ControlToValidate is read and written on
      // the validator itself.
      if (validator is BaseValidator)
      {
        var page = controlValue != null ? controlValue.Page : null;

        if (page == null)
        {
          page = WebUtil.CurrentPage;
        }

        validatorHolder = new BaseValidatorHolder(page);
        // Adding the validator to the holder's Controls makes the holder its parent, so it finds
        // the holder's naming container.
        validatorHolder.Controls.Add(validator as BaseValidator);
      }
    }

    public string ControlToValidate
    {
      get
      {
        if (Validator is BaseValidator)
        {
          return (Validator as BaseValidator).ControlToValidate;
        }

        return controlToValidate;
      }

      set
      {
        if (Validator is BaseValidator)
        {
          var baseValidator = (BaseValidator)Validator;
          baseValidator.ControlToValidate = value;

          return;
        }

        controlToValidate = value;
      }
    }

    public string DisplayName { get; set; }

    public IEnumerable<string> ErrorMessages
    {
      get { return new[] {Validator.ErrorMessage}; }
    }

    public bool IsValid
    {
      get { return Validator.IsValid; }
    }

    public IDictionary<string, object> Parameters
    {
      // Each read returns a new, empty dictionary.
      get { return new Dictionary<string, object>(); }
    }

    public ValidationResult Result
    {
      // ValidateHelper writes messages only when Result matches, so a failed validator of this
      // kind always lands under data-val-error.
      get { return ValidationResult.Error; }
    }

    protected System.Web.UI.IValidator Validator { get; private set; }

    public Control ControlValue { get; set; }

    public IEnumerable<ClientValidationRule> GetClientValidationRules()
    {
      // As in ItemBaseValidator, the tokens are the display name followed by the rule's parameter
      // values.
      return ClientValidationAdapterFactory.Instance.GetClientValidationRules(Validator)
          .ForEach(r => r.ErrorMessage = r.ErrorMessage.TranslateWithTokens(Sitecore.Utils.EnumerableExtensions.Prepend(r.ValidationParameters.Values, this.DisplayName)));
    }

    public void Validate()
    {
      Validator.Validate();
    }
  }
}
