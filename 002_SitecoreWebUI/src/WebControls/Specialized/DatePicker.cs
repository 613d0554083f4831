/*
 * Provides a text-box date field whose Text holds the date in a culture-dependent format, while
 * the field value is exchanged as an ISO date string. DateFormatUtil converts .NET date patterns
 * into the token syntax of the jQuery datepicker script. DatePicker takes its culture from the
 * authenticated user's profile, or else from the context culture, and parses and formats Text with
 * DateFormat. After rendering it registers a startup script that attaches a datepicker or
 * datetimepicker widget, chosen by TypeName. GetValue and SetValue carry the value between the ISO
 * string and the displayed text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore;
using Sitecore.Globalization;
using Sitecore.Sites;
using Sitecore.StringExtensions;
using Sitecore.Utils;
using Sitecore.Web;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;
using Context = Sitecore.Context;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    internal class DateFormatUtil
    {
        public static string ClientDateFormat()
        {
            // Authenticated users get their profile culture's short date pattern; everyone else
            // gets an ISO-like fixed format. Both are converted to the datepicker's tokens.
            if (Context.User.IsAuthenticated)
            {
                var info = DateTimeFormatInfo.GetInstance(Context.User.Profile.Culture);
                if (info != null)
                {
                    return ToClientDateFormat(info.ShortDatePattern);
                }
            }
            // Also covers an authenticated user whose culture yields no format info.
            return ToClientDateFormat("yyyy-MM-dd");
        }

        public static string ToClientDateFormat(string serverDateFormat)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNullOrEmpty(serverDateFormat, "serverDateFormat");
            // Month names are parked as "aaaa" and "aaa" so the later MM and M replacements cannot
            // touch them, then restored as MM and M. Tracing "dd/MM/yyyy": yyyy becomes yy and MM
            // becomes mm, giving "dd/mm/yy". Likewise "yyyy-MM-dd" gives "yy-mm-dd".
            return new StringBuilder(serverDateFormat, serverDateFormat.Length)
                .Replace("dddd", "DD")
                .Replace("ddd", "D")
                .Replace("MMMM", "aaaa")
                .Replace("MMM", "aaa")
                .Replace("yy", "y")
                .Replace("YY", "y")
                .Replace("MM", "mm")
                .Replace("M", "m")
                .Replace("aaaa", "MM")
                .Replace("aaa", "M")
                .ToString();
        }
    }

    [FieldControl("date")]
    public class DatePicker : TextBox, IFieldControl
    {
        private string icon;
        private string typeName;
        private string dateFormat;

        public DatePicker()
        {
            this.TypeName = "datepicker";
            this.ID = "datepicker";
            // Defaults to the short date pattern of the culture GetDateFormat picks.
            // DateTimePicker overwrites it after this constructor runs.
            this.DateFormat = this.GetDateFormat().ShortDatePattern;
        }

        [Localizable(true)]
        public string Source { get; set; }

        public string TypeName
        {
            get { return this.typeName; }
            set { this.typeName = value; }
        }

        public string Icon
        {
            get
            {
                if (!string.IsNullOrEmpty(this.icon))
                {
                    return this.icon;
                }
                // Used when no icon was set or when it was set to an empty string.
                return "/sitecore/apps/img/arrow-d.png";
            }
            set { this.icon = value; }
        }

        public DateTime Value
        {
            get 
            { 
                DateTime result;
                // Text is parsed strictly against DateFormat with the context culture. On failure
                // TryParseExact leaves result at DateTime.MinValue, so empty or invalid text reads
                // as MinValue instead of throwing.
                DateTime.TryParseExact(this.Text, this.DateFormat, Sitecore.Context.Culture.DateTimeFormat, DateTimeStyles.None, out result);
                return result;
            }
            set
            {
                // Goes through the ISO string so that the setter shares SetValue's formatting.
                this.SetValue(DateUtil.ToIsoDate(value));
            }
        }

        public string DateFormat
        {
            get { return this.dateFormat; }
            set
            {
                // Null or empty is rejected because Value parses exactly against this pattern.
                Sitecore.Diagnostics.Assert.ArgumentNotNullOrEmpty(value, "value");
                this.dateFormat = value;
            }
        }

        public virtual Control GetControl(bool readOnly = false, bool enabled = true, bool visible = true)
        {
            if (readOnly)
            {
                // Read-only mode returns a separate literal that shows the parsed Value as a short
                // date ("d") in the context culture; this control itself is left unchanged.
                return new LiteralControl
                {
                    Text = this.Value.ToString("d", Sitecore.Context.Culture),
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

        public virtual string GetValue()
        {
            // Text that cannot be parsed gives the ISO form of DateTime.MinValue.
            return Sitecore.DateUtil.ToIsoDate(this.Value);
        }

        public virtual void SetValue(string value)
        {
            DateTime time;
            // Any string DateTime.TryParse understands is first normalized to ISO; strings it
            // cannot read go to IsoDateToDateTime unchanged.
            if (!string.IsNullOrEmpty(value)
                && (DateTime.TryParse(value, out time)))
            {
                value = DateUtil.ToIsoDate(time);
            }

            // The text is written with DateFormat and the context culture, the same format and
            // culture that Value parses with.
            this.Text = DateUtil.FormatDateTime(DateUtil.IsoDateToDateTime(value), this.DateFormat, Sitecore.Context.Culture);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // CssClass is overwritten on every pre-render, replacing any class set earlier.
            this.CssClass = "field-value";

            ScriptManager.GetCurrent(this.Page).RegisterDatePickerScripts(this);
        }
        
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNull(writer, "writer");
            // The constructor sets ID, so this branch writes an id attribute only when ID was
            // later set back to null.
            if (this.ID == null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            }
            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // Scripts are skipped when the output goes to TextWriter.Null.
            if (writer.InnerWriter != TextWriter.Null)
            {
                switch (this.TypeName)
                {
                    // timepicker registers no script.
                    case "timepicker": break;
                    case "datetimepicker":
                        // Same setup as the datepicker branch except for the method name. The
                        // client dateFormat is converted from the culture's short date pattern,
                        // not from the DateFormat property.
                        ScriptManager.GetCurrent(this.Page).RegisterStartupScript(
                            string.Format("$(function () {{{0})}})", new ScriptBuilder()
                                                                .Selector("#{0}", this.ClientID).Method("datetimepicker")
                                                                .Argument("$.extend($.datepicker.regional['{0}']".FormatWith(GetLanguageIso()), false)
                                                                .Option("buttonImage", this.Icon)
                                                                .Option("showOn", "both")
                                                                .Option("buttonImageOnly", true)
                                                                .Option("dateFormat", DateFormatUtil.ToClientDateFormat(GetDateFormat().ShortDatePattern))
                            ),
                            this);
                        break;
                    case "datepicker":
                    // Any TypeName that is not listed falls through to the plain datepicker.
                    default:
                        ScriptManager.GetCurrent(this.Page).RegisterStartupScript(
                            string.Format("$(function () {{{0})}})", new ScriptBuilder()
                                                                .Selector("#{0}", this.ClientID).Method("datepicker")
                                                                .Argument("$.extend($.datepicker.regional['{0}']".FormatWith(GetLanguageIso()), false)
                                                                .Option("buttonImage", this.Icon)
                                                                .Option("showOn", "both")
                                                                .Option("buttonImageOnly", true)
                                                                .Option("dateFormat", DateFormatUtil.ToClientDateFormat(GetDateFormat().ShortDatePattern))
                            ),
                            this);
                        break;
                }
            }
        }

        protected internal DateTimeFormatInfo GetDateFormat()
        {
            try
            {
                // Any exception while reading the user or context culture falls back to the
                // current thread culture's format.
                DateTimeFormatInfo info = (Sitecore.Context.User.IsAuthenticated ? Sitecore.Context.User.Profile.Culture : Sitecore.Context.Culture).DateTimeFormat;
                return info;
            }
            catch { }
            return DateTimeFormatInfo.CurrentInfo;
        }

        protected internal string GetLanguageIso()
        {
            try
            {
                string result = (Sitecore.Context.User.IsAuthenticated ? Sitecore.Context.User.Profile.Culture : Sitecore.Context.Culture).TwoLetterISOLanguageName;
                // English maps to the empty key: "de" is returned as "de", while "en" or any
                // failure gives "".
                if (result != "en")
                    return result;
            }
            catch { }
            return string.Empty;
        }
    }
}
