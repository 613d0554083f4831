// Stand-in for the CMS host's rich-text editor configuration: an editor profile item's fields set
// up the editor (its "Edit Modes"), and its "Scripts" ('|'-separated paths) and "Styles" fields
// become the scripts and styles that the page adds.
using System;
using System.Linq;
using System.Text;
using Sitecore.Data.Items;
using Sitecore.Pipelines;
using Telerik.Web.UI;

namespace Sitecore.Shell.Controls.RichTextEditor
{
    public class EditorConfiguration
    {
        private readonly Item profile;

        private EditorConfiguration(Item profile)
        {
            this.profile = profile;
        }

        public string Language { get; set; }

        public static EditorConfiguration Create(Item profile)
        {
            return new EditorConfiguration(profile);
        }

        public EditorConfigurationResult Apply(RadEditor editor)
        {
            EditModes modes;
            if (Enum.TryParse(profile["Edit Modes"], true, out modes))
                editor.EditModes = modes;
            editor.Language = Language;
            var result = new EditorConfigurationResult();
            foreach (string script in profile["Scripts"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()))
                result.Scripts.Append("<script type=\"text/javascript\" src=\"" + script + "\"></script>");
            result.Styles.Append(profile["Styles"]);
            return result;
        }
    }

    public class EditorConfigurationResult
    {
        public EditorConfigurationResult()
        {
            Scripts = new StringBuilder();
            Styles = new StringBuilder();
        }

        public StringBuilder Scripts { get; private set; }

        public StringBuilder Styles { get; private set; }
    }
}

namespace Sitecore.Shell.Controls.RichTextEditor.Pipelines.LoadRichTextContent
{
    public class LoadRichTextContentArgs : PipelineArgs
    {
        public LoadRichTextContentArgs(string content)
        {
            Content = content;
        }

        public string Content { get; set; }
    }
}

namespace Sitecore.Shell.Controls.RichTextEditor.Pipelines.SaveRichTextContent
{
    public class SaveRichTextContentArgs : PipelineArgs
    {
        public SaveRichTextContentArgs(string content)
        {
            Content = content;
        }

        public string Content { get; set; }
    }
}
