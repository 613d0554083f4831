/*
 * Contract for an engine that returns the validators for one property of a model.
 */
namespace Sitecore.Web.UI.Validation
{
    using Sitecore.Collections;

    public interface IValidationEngine
  {
    ValidatorCollection GetValidators<TModel>(TModel model, string property, string controlToValidate) where TModel : class;
  }
}
