/*
 * Untyped list of UI validators that also enumerates as IValidator, runs all of them once and
 * gathers their client rules. Adding accepts only UI validators or web-forms validators; web-forms
 * validators are wrapped in WebFormValidator with the collection's page.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI;
    using Sitecore.Diagnostics;
    using Sitecore.Utils;

    public class ValidatorCollection : ArrayList, IEnumerable<IValidator>
  {
    private readonly Page page;

    /// <summary>
    /// Set by the first Validate call, so later calls do nothing, even for validators added after
    /// it.
    /// </summary>
    private bool validated;

    public ValidatorCollection()
    {
    }

    public ValidatorCollection(Page page)
      : this()
    {
      this.page = page;
    }

    public bool IsValid
    {
      get
      {
        // Checks each IValidator in turn; an empty collection is valid.
        return this.FirstOrDefault(v => !v.IsValid) == null;
      }
    }

    public override int Add(object value)
    {
      Assert.ArgumentNotNull(value, "value");

      if (value is IValidator)
      {
        return base.Add(value);
      }

      if (value is System.Web.UI.IValidator)
      {
        return base.Add(new WebFormValidator(value as System.Web.UI.IValidator, this.page));
      }

      // Any other type throws ArgumentException.
      throw new System.ArgumentException(string.Format("The {0} type is not allowed type", value.GetType().FullName));
    }

    /// <summary>
    /// This overload is chosen when the argument's static type is the UI IValidator; unlike
    /// Add(object), it does no null check.
    /// </summary>
    public void Add(IValidator validator)
    {
      base.Add(validator);
    }

    public void Add(ValidatorCollection collection)
    {
      Assert.ArgumentNotNull(collection, "collection");

      collection.ForEach(this.Add);
    }

    public void AddRange(IEnumerable<IValidator> validators)
    {
      validators.ForEach(this.Add);
    }

    public IEnumerator<IValidator> GetEnumerator()
    {
      // OfType skips any element that is not a UI IValidator.
      return this.OfType<IValidator>().GetEnumerator();
    }

    public void Validate()
    {
      if (!this.validated)
      {
        this.AsEnumerable().ForEach(v => v.Validate());
        this.validated = true;
      }
    }

    public IEnumerable<ClientValidationRule> GetClientValidationRules()
    {
      var rules = new List<ClientValidationRule>();

      this.AsEnumerable().ForEach(v => rules.AddRange(v.GetClientValidationRules()));

      return rules;
    }
  }
}
