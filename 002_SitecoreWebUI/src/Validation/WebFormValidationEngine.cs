/*
 * Engine that returns an empty validator collection for every model and property.
 */
namespace Sitecore.Web.UI.Validation
{
  public class WebFormValidationEngine : IValidationEngine
  {
    public ValidatorCollection GetValidators<TModel>(TModel model, string property, string controlToValidate) where TModel : class
    {
      return new ValidatorCollection();
    }
  }
}
