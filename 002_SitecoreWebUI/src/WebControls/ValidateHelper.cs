/*
 * Writes a validator's client rules and current messages onto a control as data-val attributes for
 * client-side unobtrusive validation. Each rule sets data-val-{type} to its HTML-encoded message
 * and sets one data-val-{type}-{param} attribute per parameter. After that, a failed validator's
 * messages go under data-val-error, data-val-warning or data-val-info.
 */
namespace Sitecore.Web.UI.WebControls
{
    using System.Web;
    using System.Web.UI;
    using Sitecore.Diagnostics;
    using StringExtensions;
    using Sitecore.Web.UI.Validation;
    using IValidator = Sitecore.Web.UI.Validation.IValidator;
    using Extensions;

    public class ValidateHelper
  {
    public static void ApplyValidationMetadata(Control control, IValidator validator)
    {
      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNull(validator, "validator");

      control.SetAttribute("data-val", "true");

      foreach (var rule in validator.GetClientValidationRules())
      {
        control.SetAttribute("data-val-{0}".FormatWith(rule.ValidationType), HttpUtility.HtmlEncode(rule.ErrorMessage));

        foreach (var param in rule.ValidationParameters)
        {
          // Parameter names are lower-cased, and values are written as their ToString text.
          control.SetAttribute("data-val-{0}-{1}".FormatWith(rule.ValidationType, param.Key.ToLower()), param.Value.ToString());
        }
      }

      // Only the call whose type matches the validator's Result writes anything.
      RenderMessages(control, validator, ValidationResult.Error);
      RenderMessages(control, validator, ValidationResult.Warning);
      RenderMessages(control, validator, ValidationResult.Info);
    }

    private static void RenderMessages(Control control, IValidator validator, ValidationResult type)
    {
      // The first message goes to data-val-{type}, unless another validator's message is there;
      // later ones take letter suffixes a, b, c and so on.
      var index = control.HasAttribute("data-val-{0}".FormatWith(type.ToString().ToLower())) ? 'a' : '\0';

      // An InfoMessageValidator is always valid, so its Info messages never pass this test.
      if (!validator.IsValid && validator.Result != ValidationResult.Valid && validator.Result == type)
      {
        foreach (var s in validator.ErrorMessages)
        {
          if (index == '\0')
          {
            control.SetAttribute("data-val-{0}".FormatWith(validator.Result.ToString().ToLower()), HttpUtility.HtmlEncode(s));
            index = 'a';
            continue;
          }

          // For example, if data-val-error and data-val-error-a already exist, two messages go to
          // data-val-error-b and then data-val-error-c.
          while (control.HasAttribute("data-val-{0}-{1}".FormatWith(validator.Result.ToString().ToLower(), index)))
          {
            index++;
          }

          control.SetAttribute("data-val-{0}-{1}".FormatWith(validator.Result.ToString().ToLower(), index), HttpUtility.HtmlEncode(s));
        }
      }
    }
  }
}
