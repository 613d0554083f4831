/*
 * Renders a picker as a div whose selected value lives in a hidden input child, so the value
 * travels with the form post. On init the hidden field is added and its ID is derived from this
 * control's ID. Pre-render and render register the combobox client scripts and a startup script
 * built from the custom properties with the current ScriptManager. When the client posts back
 * through the onSelect hook, RaisePostBackEvent may claim the auto-postback slot and validate,
 * then raises Changed with the value read from the hidden field.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Sitecore.Utils;
using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    /// <summary>
    /// ValidationProperty points validators at Value, which is the hidden field's content.
    /// </summary>
    [ValidationProperty("Value")]
    public class ComboBox : WebControl, IPostBackEventHandler
    {
        /// <summary>
        /// Holds the selected value on the client; it is created in the constructor so Value works
        /// before OnInit adds it to the control tree.
        /// </summary>
        protected HtmlInputHidden SelectedValue;
        private string cachedUniqId;

        public ComboBox()
            : base(HtmlTextWriterTag.Div)
        {
            this.AddClass("picker");
            this.SelectedValue = new HtmlInputHidden();
        }

        [Category("Custom")]
        public bool AutoPostBack { get; set; }

        [Category("Custom")]
        public string ClientGetValue { get; set; }

        [Category("Custom")]
        public bool CloseOnClick { get; set; }

        [Category("Custom")]
        public string ContentId { get; set; }

        [Category("Custom")]
        public Unit PopupHeight { get; set; }

        [Category("Custom")]
        public Unit PopupWidth { get; set; }

        [Category("Appearance")]
        [Localizable(true)]
        public string Text { get; set; }

        [Category("Appearance")]
        [Localizable(true)]
        public string Title { get; set; }

        [Category("Behavior")]
        [DefaultValue("")]
        public virtual string ValidationGroup { get; set; }

        [Category("Custom")]
        public virtual string Value
        {
            get { return this.SelectedValue.Value; }
            // A null assignment is stored as an empty string, so nothing set through this setter
            // comes back as null.
            set { this.SelectedValue.Value = value ?? string.Empty; }
        }

        [Category("Custom")]
        public virtual string Position { get; set; }

        public event EventHandler<SelectedItemChangedEventArgs> Changed;

        public void RaisePostBackEvent(string eventArgument)
        {
            // Only the first auto-postback control in a request claims Page.AutoPostBackControl
            // and validates this control's ValidationGroup; Changed is raised either way.
            if (this.AutoPostBack && !this.Page.IsPostBackEventControlRegistered)
            {
                this.Page.AutoPostBackControl = this;
                this.Page.Validate(this.ValidationGroup);
            }

            this.InvokeChanged(new SelectedItemChangedEventArgs(this.Value));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Adding the hidden field as a child makes it render inside the div and take part in
            // loading posted values.
            this.Controls.Add(this.SelectedValue);

            this.cachedUniqId = this.ClientID;

            // An ID of "color" gives the hidden field the ID "color_selected".
            this.SelectedValue.ID = this.ID + "_selected";
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            ScriptManager.GetCurrent(this.Page).RegisterComboboxScripts(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // No startup script is registered when rendering into TextWriter.Null, so passes whose
            // output is thrown away leave no script behind.
            if (writer.InnerWriter != TextWriter.Null)
            {
                this.RegisterStartupScript();
            }

            base.Render(writer);
        }

        protected virtual void RegisterStartupScript()
        {
            // Optional entries are emitted only when their predicate holds. Watermark,
            // defaultValue and content need non-empty text, height and width need a set Unit,
            // onSelect needs AutoPostBack, getValue needs ClientGetValue, and closeOnClick appears
            // only when true. Readonly mirrors !Enabled, and position falls back to "left".
            var script = new ScriptBuilder().Selector("#{0}", this.ClientID).Method("combobox")
                                            .Option("watermark", (this.Title ?? string.Empty).Translate(), v => !string.IsNullOrEmpty(v))
                                            .Option("defaultValue", this.Text, v => !string.IsNullOrEmpty(v))
                                            .Option("content", this.ContentId, v => !string.IsNullOrEmpty(v))
                                            .Option("height", this.PopupHeight.Value, v => !this.PopupHeight.IsEmpty)
                                            .Option("width", this.PopupWidth.Value, v => !this.PopupWidth.IsEmpty)
                                            .Option("readonly", !this.Enabled)
                                            .Option("position", string.IsNullOrEmpty(this.Position) ? "left" : this.Position)
                                            .FunctionOption("onSelect", this.Page.ClientScript.GetPostBackEventReference(this, string.Empty), v => this.AutoPostBack, "e")
                                            .FunctionOption("getValue", this.ClientGetValue, v => !string.IsNullOrEmpty(this.ClientGetValue), "e")
                                            .Option("closeOnClick", this.CloseOnClick, v => v);

            ScriptManager.GetCurrent(this.Page).RegisterComboboxScripts(this).RegisterStartupScript(script.ToString(), this);
        }

        protected void InvokeChanged(SelectedItemChangedEventArgs e)
        {
            // Copying the delegate to a local before the null check means an unsubscribe between
            // the check and the call cannot leave a null to invoke.
            EventHandler<SelectedItemChangedEventArgs> inv = this.Changed;
            if (inv != null)
            {
                inv(this, e);
            }
        }
    }
}
