/*
 * Declares the contract a validator exposes: its target control and display name, its error
 * messages and outcome after Validate runs, and rules for checks on the client side.
 */
using System.Collections.Generic;

namespace Sitecore.Web.UI.Validation
{
  public interface IValidator
  {
    string ControlToValidate { get; set; }
    string DisplayName { get; set; }
    IEnumerable<string> ErrorMessages { get; }
    bool IsValid { get; }
    ValidationResult Result { get; }

    IEnumerable<ClientValidationRule> GetClientValidationRules();
    void Validate();
  }
}
