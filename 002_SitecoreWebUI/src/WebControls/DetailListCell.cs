/*
 * Holds one grid cell's text, CSS class and validation result, which DetailList serializes into
 * each row's JSON.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.Web.UI.WebControls;
  using Sitecore.Web.UI.Validation;

  public class DetailListCell
  {
    public DetailListCell(Column column)
    {
      this.Column = column;
    }

    public Column Column { get; private set; }

    public string Value { get; set; }

    public string ClassName { get; set; }

    /// <summary>
    /// If any cell in a row has a message, DetailList emits validation entries for every cell of
    /// that row.
    /// </summary>
    public string ValidationMessage { get; set; }

    public ValidationResult ValueValidation { get; set; }
  }
}
