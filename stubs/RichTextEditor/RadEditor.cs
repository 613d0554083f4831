// Stand-in for the rich-text editor control: it keeps the settings that it is given, renders its
// HTML content in a text area (the editor's client scripts belong to the editor) and reads the
// posted content back.
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadEditor : WebControl, IPostBackDataHandler
    {
        public RadEditor()
            : base(HtmlTextWriterTag.Div)
        {
            DialogOpener = new DialogOpener();
            Controls.Add(DialogOpener);
            EditModes = EditModes.Design | EditModes.Html | EditModes.Preview;
        }

        public string Content
        {
            get { return (string)ViewState["Content"] ?? string.Empty; }
            set { ViewState["Content"] = value; }
        }

        public EditModes EditModes { get; set; }

        public bool EnableResize { get; set; }

        public string DialogHandlerUrl { get; set; }

        public string Language { get; set; }

        public DialogOpener DialogOpener { get; private set; }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (EditModes == EditModes.Preview || !Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            writer.RenderBeginTag(HtmlTextWriterTag.Textarea);
            writer.Write(HttpUtility.HtmlEncode(Content));
            writer.RenderEndTag();
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == Content)
                return false;
            Content = posted;
            return true;
        }

        /// <summary>
        /// Empty in this stub, so a change in the posted content raises no server event, unlike
        /// Telerik's RadEditor, which raises its TextChanged event here.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }
    }

    public class DialogOpener : Control
    {
        public DialogOpener()
        {
            Window = new Control();
            Controls.Add(Window);
        }

        public Control Window { get; private set; }
    }
}
