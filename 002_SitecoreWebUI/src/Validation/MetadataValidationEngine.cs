/*
 * Supplies data-annotation validators through ASP.NET MVC, each wrapped in MetadataModelValidator,
 * when the MVC assembly can be loaded. Without MVC it returns null, which
 * ValidationEngineCollection skips. Whether MVC is available is checked on first use and then kept
 * in static fields.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Linq;
    using Sitecore.Collections;
    using Sitecore.Utils;

    public class MetadataValidationEngine : IValidationEngine
  {
    static MetadataValidationEngine()
    {
      requireChecking = true;
    }

    public static bool IsMvcAvailable
    {
      get
      {
        // If the check throws, the exception is swallowed and availability stays false; in either
        // case the check is not run again.
        if (requireChecking)
        {
          try
          {
            isMvcAvailable = GetIsInstalled();
          }
          catch
          {
          }
          requireChecking = false;
        }
        return isMvcAvailable;
      }
    }

    public ValidatorCollection GetValidators<TModel>(TModel model, string property, string controlToValidate) where TModel : class
    {
      if (IsMvcAvailable)
      {
        var validators = new ValidatorCollection();

        var modelValidators = ModelValidatorManager.GetValidators(model, property, controlToValidate);
        modelValidators.Select(v => new MetadataModelValidator(v)).ForEach(validators.Add);

        return validators;
      }

      return null;
    }

    private static bool GetIsInstalled()
    {
      // Naming the type makes the runtime load the MVC assembly; if that fails, calling this
      // method throws, and IsMvcAvailable catches the exception.
      return typeof(System.Web.Mvc.ViewEngines) != null;
    }

    private static bool requireChecking;

    private static bool isMvcAvailable;
  }
}
