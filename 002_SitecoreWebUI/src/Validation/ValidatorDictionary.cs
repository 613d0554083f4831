/*
 * Maps group names to validator collections. It can validate every collection, or report validity
 * for one group or for all groups together.
 */
namespace Sitecore.Web.UI.Validation
{
    using System;
    using System.Collections.Generic;
    using Sitecore.Utils;

    using System.Linq;

    [Serializable]
    public class ValidatorDictionary : Dictionary<string, ValidatorCollection>
  {
    public void Validate()
    {
      foreach (var validatorCollection in this.Values.Compact())
      {
        validatorCollection.Validate();
      }
    }

    /// <summary>
    /// A null or unknown group checks every non-null collection; a known group whose collection is
    /// null counts as valid.
    /// </summary>
    public bool IsValid(string group = null)
    {
      var result = true;

      if (group != null && this.ContainsKey(group))
      {
        var validatorCollection = this[group];

        if (validatorCollection != null)
        {
          result = validatorCollection.IsValid;
        }
      }
      else
      {
        this.Values.Where(v => v != null).ForEach(v => result = result && v.IsValid);
      }

      return result;
    }
  }
}
