/*
 * Holds the process-wide engine list, built once: item engine, then MVC metadata engine, then
 * web-forms engine, queried in that order.
 */
namespace Sitecore.Web.UI.Validation
{
  public class ValidationEngines
  {
    static ValidationEngines()
    {
      Engines = new ValidationEngineCollection
      {
          new ItemValidationEngine(),
          new MetadataValidationEngine(),
          new WebFormValidationEngine()
      };
    }

    public static ValidationEngineCollection Engines { get; private set; }
  }
}
