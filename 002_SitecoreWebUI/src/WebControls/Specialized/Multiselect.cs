/*
 * Presents a Multilist field as a multiple-selection ListBox with a client-side multilist widget,
 * keeping the selection as a '|'-separated string. On postback the posted values are copied into
 * Selected, and the list is reordered so selected items come first, in selection order. The same
 * reordering runs after each data bind of the inner list. Pre-render registers the multilist
 * scripts and a startup script with translated "Selected" and "All" captions.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Sitecore.Globalization;
using Sitecore.Serialization;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    /// <summary>
    /// Represents Multiselect.
    /// </summary>
    [FieldControl("Multilist")]
    public class Multiselect : ListControl
    {
        public Multiselect()
        {
            this.InnerListControl = new ListBox
            {
                SelectionMode = ListSelectionMode.Multiple,
            };
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public override string ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                // Only the inner ListBox receives the ID. This setter does not change base.ID, so
                // the getter still returns the outer control's own ID.
                this.InnerListControl.ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected values.
        /// </summary>
        /// <value>The selected values.</value>
        public string[] SelectedValues
        {
            get
            {
                // Empty segments are dropped, so "a||b|" yields ["a", "b"] and an empty value
                // yields an empty array.
                string[] value = (this.GetValue() ?? string.Empty).Split('|');
                return value.Where(s => !string.IsNullOrEmpty(s)).ToArray();
            }
            set
            {
                // Null becomes an empty sequence, and blank entries are removed before joining
                // with '|'.
                SetValue(string.Join("|", (value ?? Enumerable.Empty<string>()).Where(s => !string.IsNullOrEmpty(s)).ToArray()));
            }
        }

        /// <summary>
        /// Sorts this instance.
        /// </summary>
        public void Sort()
        {
            string[] selectedValue = (this.Selected ?? string.Empty).Split('|');

            // Walking the selection backwards and moving each found item to index 0 leaves the
            // selected items at the top in selection order. With items a,b,c,d and Selected "b|c",
            // the list becomes c,a,b,d and then b,c,a,d. Values with no matching item are skipped.
            foreach (string s in selectedValue.Where((p) => !string.IsNullOrEmpty(p)).Reverse())
            {
                ListItem item = this.InnerListControl.Items.FindByValue(s);
                if (item != null)
                {
                    this.InnerListControl.Items.Remove(item);
                    this.InnerListControl.Items.Insert(0, item);
                }
            }
        }

        #region Methods

        /// <summary>
        /// The on init.
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.InnerListControl.DataBound += this.OnItemsBound;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The selection is refreshed from the request before sorting, so the new order
            // reflects what was just posted.
            if (Page.IsPostBack)
            {
                UpdateSelectedValue();
                Sort();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The script targets the inner ListBox's client ID because the ListBox is the element
            // rendered as the select.
            var script = new ScriptBuilder().Selector("#{0}", InnerListControl.ClientID).Method("multilist")
                                            .Option("texts", JsonConvert.ToJson(new
                                                                                {
                                                                                    Selected = Translate.Text("Selected"),
                                                                                    All = Translate.Text("All")
                                                                                }), null, true);

            ScriptManager.GetCurrent(this.Page).RegisterMultilistScripts(this).RegisterStartupScript(script.ToString(), this);
        }

        /// <summary>
        /// The On items bound.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event Args.</param>
        protected override void OnItemsBound(object sender, EventArgs eventArgs)
        {
            // Re-sorting after every bind keeps freshly bound items in selection order too.
            Sort();
        }

        private void UpdateSelectedValue()
        {
            // Reads the raw posted value under the ListBox's UniqueID. Several selected options
            // arrive comma-joined, so "a,b" is stored as "a|b". When nothing is posted, Selected
            // keeps its previous value.
            var selected = Page.Request.Params[this.InnerListControl.UniqueID];
            if (!string.IsNullOrEmpty(selected))
            {
                this.Selected = string.Join("|", selected.Split(','));
            }
        }

        #endregion
    }
}
