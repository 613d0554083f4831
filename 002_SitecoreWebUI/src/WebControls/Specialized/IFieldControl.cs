/*
 * Contract for a field editor: set its Source, build its web control from read-only, enabled and
 * visible flags, and get or set its value as a string.
 */
namespace Sitecore.Web.UI.WebControls.Specialized
{
  using System.Web.UI;

  public interface IFieldControl
  {
    string Source { get; set; }

    Control GetControl(bool readOnly, bool enabled, bool visible);

    string GetValue();

    void SetValue(string value);
  }
}
