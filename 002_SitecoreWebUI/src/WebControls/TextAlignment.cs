/*
 * Three text alignments; Left is the zero default.
 */
namespace Sitecore.Web.UI.WebControls
{
  public enum TextAlignment
  {
    Left,
    Right,
    Center,
  }
}
