/*
 * Predicate serializer that reports its language type as "Sitecore"; the rest of its behavior is
 * inherited from SitecoreBasedPredicateSerializer.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Newtonsoft.Json;
  using Sitecore.Diagnostics;
  
  public class SitecoreQueryPredicateSerializer : SitecoreBasedPredicateSerializer
  {
    public override string LangType
    {
      get
      {
        return "Sitecore";
      }
    }
  }
}
