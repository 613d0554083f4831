/*
 * Three load modes: element scroll, load button, or page scroll.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum LoadMode
  {
    ElementScroll,
    LoadButton,
    PageScroll,
  }
}
