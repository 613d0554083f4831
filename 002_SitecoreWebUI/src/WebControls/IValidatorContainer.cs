/*
 * Contract for a container that exposes its ValidatorCollection to callers.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Web.UI.Validation;

  public interface IValidatorContainer
  {
    ValidatorCollection Validators { get; }
  }
}
