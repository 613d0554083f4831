/*
 * Adapts an MVC ModelValidator to IValidator. Validate appends the model validator's results, and
 * IsValid and Result report whether any have accumulated. Client rules are converted, and their
 * types are renamed to the names the rule extractors use. Their messages are filled with tokens:
 * the display name first, then the rule's parameter values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Sitecore.Diagnostics;
using Sitecore.Utils;

namespace Sitecore.Web.UI.Validation
{
  public class MetadataModelValidator : IValidator
  {
    public MetadataModelValidator([NotNull] ModelValidator validator)
    {
      Assert.ArgumentNotNull(validator, "validator");

      this.validator = validator;
      this.validationResults = new List<ModelValidationResult>();
    }

    public string ControlToValidate { get; set; }

    public string DisplayName { get; set; }

    public IEnumerable<string> ErrorMessages
    {
      get
      {
        if (this.validationResults.Count() <= 0)
        {
          return Enumerable.Empty<string>();
        }

        // Each failed result is matched to the client rule with the same untranslated message to
        // get its parameter values. A result whose message matches no client rule makes First
        // throw.
        return this.validationResults.Select(v => v.Message.TranslateWithTokens(Sitecore.Utils.EnumerableExtensions.Prepend(this.validator.GetClientValidationRules().Where(r => r.ErrorMessage == v.Message).Select(r => r.ValidationParameters.Values).First(), this.DisplayName)));
      }
    }

    public bool IsValid
    {
      get
      {
        return this.validationResults.Count() == 0;
      }
    }

    public ValidationResult Result
    {
      get
      {
        return this.IsValid ? ValidationResult.Valid : ValidationResult.Error;
      }
    }

    public void Validate()
    {
      // Results accumulate across calls, so calling Validate twice holds each failure twice.
      this.validationResults.AddRange(this.validator.Validate(null));
    }

    public virtual IEnumerable<ClientValidationRule> GetClientValidationRules()
    {
      var rules = this.validator.GetClientValidationRules().Select(r => r.ToClientValidationRule()).ToList();

      rules.ForEach(r => r.ValidationType = this.AdaptValidationType(r.ValidationType));

      rules.ForEach(r => r.ErrorMessage = r.ErrorMessage.TranslateWithTokens(Sitecore.Utils.EnumerableExtensions.Prepend(r.ValidationParameters.Values, this.DisplayName)));
      
      return rules;
    }

    private string AdaptValidationType(string validationType)
    {
      // For example, "stringLength" becomes "length" and "regularExpression" becomes "regex"; any
      // other type passes through unchanged.
      switch (validationType)
      {
        case "stringLength":
          return "length";
        case "regularExpression":
          return "regex";
        default:
          return validationType;
      }
    }

    private readonly List<ModelValidationResult> validationResults;
    private readonly ModelValidator validator;
  }
}
