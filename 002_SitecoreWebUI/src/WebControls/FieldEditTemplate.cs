/*
 * Builds the same value control as the read template and, for two-way binding, returns that
 * control's current value keyed by the field's name, or an empty string before instantiation.
 */
#region

using System.Collections.Specialized;
using System.Web.UI;

#endregion

namespace Sitecore.Web.UI.WebControls
{
  public class FieldEditTemplate : FieldReadTemplate, IBindableTemplate
  {
    public FieldEditTemplate([NotNull] Field field) : base(field)
    {
    }

    public IOrderedDictionary ExtractValues(Control container)
    {
      return new OrderedDictionary { { this.Field.Name, this.ValueControl != null ? this.ValueControl.GetValue() : string.Empty } };
    }
  }
}
