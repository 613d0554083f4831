/*
 * Extension helpers for item validators: choosing a validator's display text, collecting the
 * validators that apply to one field of an item, and resetting a validator. Field validators are
 * built for four modes (validator bar, validate button, gutter and workflow), then filtered to
 * that field and de-duplicated by validator ID and field ID. Each mode is built through
 * ValidatorManager with a cache key made from a prefix, the item ID and the field ID.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using System.Linq;
    using Sitecore.Collections;
    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Data.Validators;
    using Sitecore.Exceptions;
    using Sitecore.Configuration;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Jobs;
    using Sitecore.StringExtensions;
    using Sitecore.Utils;
    using Sitecore.Web.Configuration;
    using Constants = Sitecore.Web.Configuration.Constants;

    public static class ItemValidatorHelper
  {
    /// <summary>
    /// The text is chosen in order: the text field of the validator's definition item in the
    /// context content database, then the validator's Text parameter, then defaultText; whichever
    /// wins is translated.
    /// </summary>
    public static string GetText(this BaseValidator validator, string defaultText)
    {
      Assert.ArgumentNotNull(validator, "validator");
      Assert.ArgumentNotNull(defaultText, "defaultText");

      string text = defaultText;
      string validatorText = string.Empty;
      Item validatorTextItem = Context.ContentDatabase.GetItem(validator.ValidatorID);

      if (validatorTextItem != null)
      {
        validatorText = validatorTextItem[Constants.ValidatorTextFieldId];
      }

      if (string.IsNullOrEmpty(validatorText))
      {
        validatorText = validator.Parameters["Text"];
      }

      if (!string.IsNullOrEmpty(validatorText))
      {
        text = validatorText;
      }

      return text.Translate();
    }

    public static IEnumerable<BaseValidator> GetValidators(this Item item, string fieldName)
    {
      Assert.ArgumentNotNull(item, "item");

      // A null or empty field name, or a name the item has no field for, gives an empty array.
      if (!string.IsNullOrEmpty(fieldName))
      {
        var field = item.Fields[fieldName];
        if (field != null)
        {
          var validatorCollection = new Sitecore.Data.Validators.ValidatorCollection();
          // Building every mode gathers each validator configured for this field in any of them.
          GetValidators(ValidatorsMode.ValidatorBar, item, new FieldDescriptor(item, fieldName)).ForEach(validatorCollection.Add);
          GetValidators(ValidatorsMode.ValidateButton, item, new FieldDescriptor(item, fieldName)).ForEach(validatorCollection.Add);
          GetValidators(ValidatorsMode.Gutter, item, new FieldDescriptor(item, fieldName)).ForEach(validatorCollection.Add);
          GetValidators(ValidatorsMode.Workflow, item, new FieldDescriptor(item, fieldName)).ForEach(validatorCollection.Add);

          // Keeps only validators bound to this field's ID.
          var validators = validatorCollection.ToList().Where(v => v.FieldID == field.ID).ToArray();
          // A validator registered in several modes appears once per mode; Distinct keeps the
          // first of each validator ID and field ID pair.
          validators = validators.Distinct(new BaseValidatorEqualityComparer()).ToArray();

          return validators;
        }
      }

      return new BaseValidator[0];
    }

    /// <summary>
    /// Returns the validator to an unvalidated state: expired, result Unknown, and no control to
    /// validate.
    /// </summary>
    public static void Reset(this BaseValidator validator)
    {
      Assert.ArgumentNotNull(validator, "validator");

      validator.Expire();
      validator.Result = ValidatorResult.Unknown;
      validator.ControlToValidate = string.Empty;
    }

    private static IEnumerable<BaseValidator> GetValidators(ValidatorsMode mode, Item item, FieldDescriptor field)
    {
      // The mode is not part of the key, so all four mode builds for one item and field pass the
      // same key.
      var validatorCacheKey = Constants.ItemValidatorsPrefix + item.ID + field.FieldID;

      var validatorCollection =
        ValidatorManager.BuildValidators(
          mode,
          validatorCacheKey,
          new List<FieldDescriptor> { field },
          item.Database,
          new SafeDictionary<string, string>());

      return validatorCollection;
    }
  }
}
