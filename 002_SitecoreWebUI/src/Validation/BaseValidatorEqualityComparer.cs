/*
 * Treats two Sitecore validators as the same when they share both validator ID and field ID, so
 * the duplicate instances of one validator on a field can be removed.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using Sitecore.Data.Validators;

    public class BaseValidatorEqualityComparer : IEqualityComparer<BaseValidator>
  {
    public bool Equals(BaseValidator x, BaseValidator y)
    {
      // Two nulls are equal, and a null is never equal to a non-null validator.
      if (x == null || y == null)
      {
        return x == y;
      }

      return x.ValidatorID == y.ValidatorID && x.FieldID == y.FieldID;
    }

    public int GetHashCode(BaseValidator obj)
    {
      // Adding the two hashes stays consistent with Equals, since equal validators share both IDs;
      // a null argument throws.
      return obj.ValidatorID.GetHashCode() + obj.FieldID.GetHashCode();
    }

  }
}
