/*
 * Wraps a DropDownList as the inner list of a ListControl, taking values from the field named in
 * the constructor ("Name" by default), and normalizes Source to a wildcard path.
 */
using System.Web.UI.WebControls;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    [FieldControl("Droplink", "ID")]
    [FieldControl("Droplist")]
    public class DropDown : ListControl
    {
        public DropDown(string valueField)
        {
            this.InnerListControl = new DropDownList { ID = "DropDownList_" + valueField, DataValueField = valueField, CssClass = "field-value" };
        }

        public DropDown()
            : this("Name")
        {
        }

        public override string Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                string text = (value ?? string.Empty).Trim();
                if (!text.EndsWith("/*"))
                {
                    if (!text.EndsWith("/"))
                    {
                        text += "/";
                    }
                    text += "*";
                }
                base.Source = text;
            }
        }
    }
}
