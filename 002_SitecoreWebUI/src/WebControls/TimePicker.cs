/*
 * Time-only DatePicker whose DateFormat is the short time pattern of the signed-in user's profile
 * culture, or of the context culture for anonymous users. GetValue returns just the time of day,
 * such as "14:30:00".
 */
using System.Web.UI;
using Sitecore.Web.UI.WebControls.Specialized;

namespace Sitecore.Web.UI.WebControls
{
  [FieldControl("time")]
  public class TimePicker : DatePicker
  {
		public TimePicker()
		{
			TypeName = "timepicker";
			ID = "timepicker";

			DateFormat = (Sitecore.Context.User.IsAuthenticated ? Sitecore.Context.User.Profile.Culture : Sitecore.Context.Culture).DateTimeFormat.ShortTimePattern;
		}

		public override Control GetControl(bool readOnly = false, bool enabled = true, bool visible = true)
		{
			if (readOnly)
			{
				// Read-only output uses the long time format and is also stored in Text.
				return new LiteralControl { Text = (Text = Value.ToString("T", Sitecore.Context.Culture)), Visible = visible };
			}

			Visible = visible;

			if (!enabled)
			{
				Enabled = false;
			}
			else
			{
				Enabled = true;
			}

			return this;
		}

		public override string GetValue()
		{
			return Value.TimeOfDay.ToString();
		}
  }
}
