/*
 * Validator that only carries one informational message and never fails. It is always valid,
 * reports an Info result, offers no client rules and does nothing when validated. The message
 * serves as both its error text and its summary text.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using Sitecore.Diagnostics;

    internal class InfoMessageValidator : IValidator
  {
    public InfoMessageValidator(string message)
    {
      // The message must not be null, but it may be empty.
      Assert.ArgumentNotNull(message, "message");

      ErrorMessages = new[] { message };
    }

    public string ControlToValidate { get; set; }

    public string DisplayName { get; set; }

    public IEnumerable<string> ErrorMessages { get; private set; }

    public bool IsValid
    {
      get
      {
        return true;
      }
    }

    public ValidationResult Result
    {
      get
      {
        return ValidationResult.Info;
      }
    }

    public IEnumerable<string> SummaryMessages
    {
      get
      {
        return ErrorMessages;
      }
    }

    public IEnumerable<ClientValidationRule> GetClientValidationRules()
    {
      return new ClientValidationRule[0];
    }

    public void Validate()
    {
    }
  }
}
