/*
 * Four display states for an element; the zero default value is Hidden.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum ElementState
  {
    Hidden,
    Enabled,
    Disabled,
    Selected,
  }
}
