/*
 * Converts an MVC client validation rule into this library's ClientValidationRule, copying its
 * message, its type and each parameter.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using System.Web.Mvc;
    using Sitecore.Diagnostics;
    using Sitecore.Utils;

    public static class ModelClientValidationRuleExtensions
  {
    public static ClientValidationRule ToClientValidationRule(this ModelClientValidationRule rule)
    {
      Assert.ArgumentNotNull(rule, "rule");

      var validationRule = new ClientValidationRule
      {
        ErrorMessage = rule.ErrorMessage,
        ValidationType = rule.ValidationType,
      };

      // Each key/value pair is added to the new rule's own parameter collection one at a time.
      rule.ValidationParameters.ForEach(((ICollection<KeyValuePair<string, object>>)validationRule.ValidationParameters).Add);

      return validationRule;
    }
  }
}
