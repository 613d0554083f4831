// Stand-in for the CMS host's data context of item trees: the items below a root path of the
// content database.
using System.Linq;
using Sitecore.Data.Items;

namespace Sitecore.Web.UI.HtmlControls
{
    public class DataContext
    {
        public DataContext()
        {
            Root = "/sitecore";
        }

        public string Root { get; set; }

        public string Filter { get; set; }

        public string DataViewName { get; set; }

        public bool ShowRoot { get; set; }

        /// <summary>
        /// The item of that ID or path, or null.
        /// </summary>
        public Item GetItem(string pathOrId)
        {
            return string.IsNullOrEmpty(pathOrId) ? null : Context.ContentDatabase.GetItem(pathOrId);
        }

        public ChildList GetChildren(Item item)
        {
            return item == null ? new ChildList(Enumerable.Empty<Item>()) : item.Children;
        }
    }
}
