using Sitecore.Web.Configuration;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls.Specialized
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Represents Grouped Choice.
    /// </summary>
    [FieldControl("Grouped Droplink")]
    [FieldControl("Grouped Droplist", "Name")]
    public class GroupedChoice : Sitecore.Web.UI.WebControls.ListControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedChoice"/> class.
        /// </summary>
        /// <param name="dataValueField">The data value field.</param>
        public GroupedChoice(string dataValueField)
        {
            // Flow layout renders the radio buttons without a table wrapper.
            this.InnerListControl = new RadioButtons { RepeatLayout = RepeatLayout.Flow, Enabled = true };

            this.DataValueField = dataValueField;

            this.InnerListControl.AddClass("grouped-choice");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedChoice"/> class.
        /// </summary>
        public GroupedChoice()
            : this("ID")
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The on init.
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.InnerListControl.DataBound += this.OnDataBound;
        }

        /// <summary>
        /// The on data bound.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDataBound(object sender, EventArgs e)
        {
            // Detached while rebinding below, since each nested DataBind would otherwise re-enter
            // this handler.
            this.InnerListControl.DataBound -= this.OnDataBound;

            // Copied first: these top-level items are the groups, and the inner list is reused to
            // load each group's children.
            IEnumerable<ListItem> items = this.InnerListControl.Items.OfType<ListItem>().ToList();

            this.InnerListControl.DataValueField = this.DataValueField;

            var listItems = new List<ListItem>();

            if (this.InnerListControl.Items.Count > 0)
            {
                this.InnerListControl.Items.Clear();
            }

            foreach (ListItem item in items)
            {
                // Marks the item as a group header on the client.
                item.Attributes[Constants.GroupAttributeKey] = "1";
                // Each group's value is used as the query for its children.
                this.SelectDataSource.SelectCommand = item.Value;

                this.DataBind(true);

                // Groups with no children are dropped entirely, header included.
                if (this.InnerListControl.Items.Count > 0)
                {
                    listItems.Add(item);
                    listItems.AddRange(this.InnerListControl.Items.OfType<ListItem>());
                }
             }

            this.InnerListControl.Items.Clear();
            this.InnerListControl.Items.AddRange(listItems.ToArray());

            // Re-attached so the next data bind regroups again.
            this.InnerListControl.DataBound += this.OnDataBound;
        }

        #endregion
    }
}
