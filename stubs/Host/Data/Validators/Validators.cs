// Stand-in for the CMS host's item field validators. A field element of the content file names its
// validators in a "validators" attribute ('|'-separated IDs of "Validation Rule" items, whose Type
// field names the validator class and whose Parameters field holds its URL-style parameters); the
// same validators serve every mode.
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Collections;
using Sitecore.Data.Items;
using Sitecore.Text;
using Sitecore.Web;

namespace Sitecore.Data.Validators
{
    public enum ValidatorResult
    {
        Unknown,
        Valid,
        Suggestion,
        Warning,
        Error,
        CriticalError,
        FatalError
    }

    public enum ValidatorsMode
    {
        ValidateButton,
        ValidatorBar,
        Workflow,
        Gutter
    }

    public class ValidatorOptions
    {
        public ValidatorOptions(bool blocking)
        {
        }
    }

    public class FieldDescriptor
    {
        public FieldDescriptor(Item item, string fieldName)
        {
            Item = item;
            FieldID = item.Fields[fieldName] == null ? ID.Null : item.Fields[fieldName].ID;
        }

        public Item Item { get; private set; }

        public ID FieldID { get; private set; }
    }

    public abstract class BaseValidator
    {
        protected BaseValidator()
        {
            Parameters = new SafeDictionary<string, string>();
            Text = string.Empty;
        }

        public ID ValidatorID { get; set; }

        public ID FieldID { get; set; }

        public Item Item { get; set; }

        public SafeDictionary<string, string> Parameters { get; private set; }

        public string Text { get; set; }

        public ValidatorResult Result { get; set; }

        public string ControlToValidate { get; set; }

        /// <summary>
        /// The value that the validator checks: that of the control to validate on the current page,
        /// else the item's field.
        /// </summary>
        protected string ControlValidationValue
        {
            get
            {
                var page = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Handler as System.Web.UI.Page;
                var control = page == null || string.IsNullOrEmpty(ControlToValidate) ? null : page.FindControl(ControlToValidate);
                var property = control == null ? null : System.Web.UI.WebControls.BaseValidator.GetValidationProperty(control);
                if (property != null)
                    return System.Convert.ToString(property.GetValue(control));
                return Item == null ? null : Item[FieldID];
            }
        }

        public void Expire()
        {
            Result = ValidatorResult.Unknown;
            Text = string.Empty;
        }

        /// <summary>
        /// The options are ignored here, so Evaluate always runs at once on the calling thread,
        /// whereas the host can leave a validator to finish in the background when blocking is
        /// false.
        /// </summary>
        public ValidatorResult Validate(ValidatorOptions options)
        {
            Result = Evaluate();
            return Result;
        }

        protected abstract ValidatorResult Evaluate();

        /// <summary>
        /// The failed result: the "Result" parameter where one is given, else Error, with the
        /// validator's text filled with the field's name and the arguments.
        /// </summary>
        protected ValidatorResult GetFailedResult(string text, params object[] arguments)
        {
            string fieldName = Item.Fields[FieldID] == null ? FieldID.ToString() : Item.Fields[FieldID].Name;
            Text = string.Format(Parameters["Text"] ?? text, new object[] { fieldName }.Concat(arguments).ToArray());
            ValidatorResult result;
            return Enum.TryParse(Parameters["Result"], true, out result) ? result : ValidatorResult.Error;
        }
    }

    public class ValidatorCollection : List<BaseValidator>
    {
    }

    public static class ValidatorManager
    {
        public static ValidatorCollection BuildValidators(ValidatorsMode mode, string key, List<FieldDescriptor> fields, Database database, SafeDictionary<string, string> parameters)
        {
            var validators = new ValidatorCollection();
            foreach (FieldDescriptor field in fields)
            {
                foreach (string id in new ListString(field.Item.Fields[field.FieldID].Validators))
                {
                    Item rule = database.GetItem(new ID(id));
                    var validator = (BaseValidator)Activator.CreateInstance(Type.GetType(rule["Type"], true));
                    validator.ValidatorID = rule.ID;
                    validator.FieldID = field.FieldID;
                    validator.Item = field.Item;
                    var ruleParameters = WebUtil.ParseUrlParameters(rule["Parameters"]);
                    foreach (string name in ruleParameters)
                        validator.Parameters[name] = ruleParameters[name];
                    validators.Add(validator);
                }
            }

            return validators;
        }
    }
}

namespace Sitecore.Data.Validators.FieldValidators
{
    public class RequiredFieldValidator : BaseValidator
    {
        protected override ValidatorResult Evaluate()
        {
            return string.IsNullOrEmpty(ControlValidationValue) ? GetFailedResult("Field \"{0}\" must contain a value.") : ValidatorResult.Valid;
        }
    }

    public class MaxLengthFieldValidator : BaseValidator
    {
        protected override ValidatorResult Evaluate()
        {
            int maxLength = MainUtil.GetInt(Parameters["maxlength"], 0);
            return (ControlValidationValue ?? string.Empty).Length > maxLength ? GetFailedResult("The maximum length of the \"{0}\" field is {1} characters", maxLength) : ValidatorResult.Valid;
        }
    }

    public class RegexValidator : BaseValidator
    {
        protected override ValidatorResult Evaluate()
        {
            string value = ControlValidationValue ?? string.Empty;
            string pattern = Parameters["Pattern"];
            return value.Length == 0 || string.IsNullOrEmpty(pattern) || System.Text.RegularExpressions.Regex.IsMatch(value, pattern)
                ? ValidatorResult.Valid
                : GetFailedResult("The field \"{0}\" does not match the regular expression \"{1}\".", pattern);
        }
    }
}
