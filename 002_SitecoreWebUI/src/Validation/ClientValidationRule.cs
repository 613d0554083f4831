/*
 * Holds one client validation rule: its type name, its error message and named parameters. The
 * parameter dictionary is created once and can be filled but not replaced.
 */
using System.Collections.Generic;

namespace Sitecore.Web.UI.Validation
{
  public class ClientValidationRule
  {
    public ClientValidationRule()
    {
      this.ValidationParameters = new Dictionary<string, object>();
    }

    public string ErrorMessage { get; set; }

    public IDictionary<string, object> ValidationParameters { get; private set; }

    public string ValidationType { get; set; }
  }
}
