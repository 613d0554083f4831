/*
 * Contract for terms that report which TermType they are.
 */
namespace Sitecore.Web.UI.WebControls
{
  public interface ITerm
  {
    TermType Type { get; }
  }
}
