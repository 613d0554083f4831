/*
 * Byte-backed formatter choice; None is zero, followed by Progress and Checkbox.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum Formatter : byte
  {
    None,
    Progress,
    Checkbox,
  }
}
