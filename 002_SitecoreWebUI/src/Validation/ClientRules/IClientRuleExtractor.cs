/*
 * Declares one contract that turns any validator object into a client-side validation rule.
 */
namespace Sitecore.Web.UI.Validation.ClientRules
{
  public interface IClientRuleExtractor
  {
    ClientValidationRule GetRule(object validator);
  }
}
