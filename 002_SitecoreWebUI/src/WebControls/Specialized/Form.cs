/*
 * Supplies an HtmlForm that names itself when no ID is given, building the ID from the letters of
 * the request URL's last path segment, and reports that ID as its UniqueID.
 */
using System;
using System.Linq;
using Sitecore.Resources.Media;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class Form : HtmlForm, INamingContainer
    {
        private string generatedAutomaticID;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (string.IsNullOrEmpty(this.ID))
            {
                this.ID = this.GenerateAutomaticID();
            }
        }

        protected virtual string GenerateAutomaticID()
        {
            if (this.Page != null)
            {
                // Cached after the first call. Only letters are kept, lowercased, so a last
                // segment "Edit-Page2.aspx" gives "editpageaspx".
                return this.generatedAutomaticID ??
                       (this.generatedAutomaticID =
                           new string(
                               (this.Page.Request.Url.Segments.Compact().Last() ?? string.Empty).ToLower().Where(c => char.IsLetter(c))
                                   .ToArray()));
            }

            // Without a page there is no request URL to read.
            return "aspnetForm";
        }

        public override string UniqueID
        {
            get
            {
                // A non-empty ID is returned as is, with no naming-container prefix.
                if (!string.IsNullOrEmpty(this.ID))
                {
                    return this.ID;
                }

                return base.UniqueID;
            }
        }
    }
}
