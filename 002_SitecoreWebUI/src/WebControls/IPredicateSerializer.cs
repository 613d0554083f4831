/*
 * Contract that turns a Predicate into its string form.
 */
namespace Sitecore.Web.UI.WebControls
{
  public interface IPredicateSerializer
  {
    string Serialize(Predicate predicate);
  }
}
