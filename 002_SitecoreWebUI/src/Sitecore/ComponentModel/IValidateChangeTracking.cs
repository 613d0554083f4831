/*
 * Contract for validating a tracked object, either whole or limited to one named field.
 */
namespace Sitecore.ComponentModel
{
  public interface IValidateChangeTracking
  {
    bool Validate(string fieldName = null);
  }
}
