/*
 * Contract for a container that hands back its Actions control.
 */
namespace Sitecore.Web.UI.WebControls
{
  public interface IActionsContainer
  {
    Actions GetActionsControl();
  }
}
