/*
 * Specializes DatePicker for date and time values: it switches TypeName so rendering registers the
 * datetimepicker widget, and uses the general "g" pattern (short date plus short time) both for
 * parsing Text and for the read-only display.
 */
using System.Web.UI;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    [FieldControl("datetime")]
    public class DateTimePicker : DatePicker
    {
        public DateTimePicker()
        {
            this.TypeName = "datetimepicker";
            this.ID = "datetimepicker";
            this.DateFormat = "g";
        }

        public override Control GetControl(bool readOnly = false, bool enabled = true, bool visible = true)
        {
            if (readOnly)
            {
                return new LiteralControl
                {
                    Text = this.Value.ToString("g", Sitecore.Context.Culture),
                    Visible = visible
                };
            }

            this.Visible = visible;
            if (enabled)
            {
                this.Enabled = true;
            }
            else this.Enabled = false;

            return this;
        }
    }
}
