/*
 * Asks each engine in collection order for a property's validators and joins the results into one
 * list. Engines that return null, as MetadataValidationEngine does without MVC, are skipped.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class ValidationEngineCollection : Collection<IValidationEngine>
  {
    public IEnumerable<IValidator> GetValidators<TModel>(TModel model, string propertyName, string controlToValidate = null) where TModel : class
    {
      var validators = new List<IValidator>();

      foreach (var engine in this.Items)
      {
        var engineValidators = engine.GetValidators(model, propertyName, controlToValidate);
        if (engineValidators != null)
        {
          validators.AddRange(engineValidators);
        }
      }

      return validators;
    }
  }
}
