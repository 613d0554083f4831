/*
 * Byte-backed menu layouts: vertical, horizontal, popup, or switcher; Vertical is zero.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum MenuType : byte
  {
    Vertical, 
    Horizontal,
    Popup,
    Switcher,
  }
}
