/*
 * Byte-backed kinds of filter field: input, date, select, or UTC date.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum FilterFieldType : byte
  {
    Input,
    Date,
    Select,
    UtcDate,
  }
}
