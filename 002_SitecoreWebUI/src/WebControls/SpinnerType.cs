/*
 * Byte-backed spinner kinds; their lowercase member names make ToString output lowercase.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum SpinnerType : byte
  {
    global,
    inline,
  }
}
