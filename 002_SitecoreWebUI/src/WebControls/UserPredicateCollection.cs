namespace Sitecore.Web.UI.WebControls
{
  using System.Collections.Generic;
  using Sitecore.Serialization;

  /// <summary>
  /// The predicates that a user saved, kept as JSON.
  /// </summary>
  internal class UserPredicateCollection : List<UserPredicate>
  {
    public static UserPredicateCollection Parse(string json)
    {
      return json.ParseJson<UserPredicateCollection>() ?? new UserPredicateCollection();
    }
  }
}
