/*
 * Byte-backed importance levels numbered from 1 (High) to 3 (Low); the zero default names no
 * member.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum Importance : byte
  {
    High = 1,
    Default = 2,
    Low = 3,
  }
}
