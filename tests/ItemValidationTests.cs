/*
 * Checks item field validators that are configured in a content tree written to the upgrade site's
 * content file. ValidatorsOfTitle puts the given title and the length rule's parameters into the
 * template XML and loads the Chair item. It then asks the validation engines for the Title field's
 * validators, sets their display name and runs each. The test reads each validator's result and
 * the client rules it produces.
 */
using System.IO;
using System.Linq;
using Sitecore.Configuration;
using Sitecore.Web.UI.Validation;
using Xunit;

namespace Tests
{
    [Collection("upgrade site")]
    public class ItemValidationTests
    {
        /// <summary>
        /// The Title field lists two rule items in its validators attribute: required, then maximum
        /// length. TITLE and PARAMETERS are placeholders replaced for each test.
        /// </summary>
        private const string Content = @"<item id='{11111111-0000-0000-0000-000000000001}' name='sitecore' template='Root'>
  <item id='{C0000000-0000-0000-0000-000000000001}' name='Chair' template='Product'>
    <field id='{C0000000-0000-0000-0000-0000000000F1}' name='Title' validators='{C0000000-0000-0000-0000-0000000000A1}|{C0000000-0000-0000-0000-0000000000A2}'>TITLE</field>
  </item>
  <item id='{C0000000-0000-0000-0000-0000000000A1}' name='Required' template='Validation Rule'>
    <field name='Type'>Sitecore.Data.Validators.FieldValidators.RequiredFieldValidator, Host</field>
  </item>
  <item id='{C0000000-0000-0000-0000-0000000000A2}' name='Max length 5' template='Validation Rule'>
    <field name='Type'>Sitecore.Data.Validators.FieldValidators.MaxLengthFieldValidator, Host</field>
    <field name='Parameters'>PARAMETERS</field>
    <field id='{A3F9C5E2-7B41-4D8A-9E16-2C5B7D0F3A91}' name='Text'>{0} is too long</field>
  </item>
</item>";

        private static IValidator[] ValidatorsOfTitle(string title, string parameters = "maxlength=5")
        {
            UpgradeSite.ResetData();
            File.WriteAllText(UpgradeSite.ContentFile, Content.Replace("TITLE", title).Replace("PARAMETERS", parameters));
            var item = Factory.GetDatabase("master").GetItem("{C0000000-0000-0000-0000-000000000001}");
            // "[Title]" selects the Title field. The validators come back in the order they are
            // listed, so index 0 is the required rule and index 1 the length rule.
            var validators = ValidationEngines.Engines.GetValidators(item, "[Title]").ToArray();
            foreach (var validator in validators)
            {
                // The display name must be set before Validate, because the rule's Text "{0} is
                // too long" becomes "Title is too long".
                validator.DisplayName = "Title";
                validator.Validate();
            }

            return validators;
        }

        [Fact]
        public void ItemFieldValidatorsReportTheirResultsAndClientRules()
        {
            // "Armchair" has 8 characters, more than the limit of 5. Required passes and the
            // length rule fails with an Error result.
            var validators = ValidatorsOfTitle("Armchair");

            Assert.Equal(2, validators.Length);
            Assert.True(validators[0].IsValid);
            Assert.False(validators[1].IsValid);
            Assert.Equal(ValidationResult.Error, validators[1].Result);
            Assert.Equal(new[] { "required" }, validators[0].GetClientValidationRules().Select(r => r.ValidationType));
            var length = validators[1].GetClientValidationRules().Single();
            Assert.Equal("length", length.ValidationType);
            // The parameter "maxlength=5" becomes the client rule's maximumLength of 5.
            Assert.Equal(5, length.ValidationParameters["maximumLength"]);
            Assert.Equal("Title is too long", length.ErrorMessage);
            // With empty parameters, the length rule still exists but gives no client rule.
            Assert.Empty(ValidatorsOfTitle("Armchair", "")[1].GetClientValidationRules());
        }
    }
}
