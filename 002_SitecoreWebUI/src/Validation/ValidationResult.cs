/*
 * Validation outcomes stored as bytes; Valid is zero, so default(ValidationResult) is Valid.
 */
namespace Sitecore.Web.UI.Validation
{
  using Sitecore;

  public enum ValidationResult : byte
  {
    Valid,
    Error,
    Warning,
    Info, 
  }
}
