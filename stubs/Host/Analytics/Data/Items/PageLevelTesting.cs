// Stand-in for the CMS host's page-level tests: a page's test values are its child items of the
// "Page Level Test Value" template, each naming in its Datasource field the item that it shows.
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Analytics.Data.Items
{
    public class PageLevelTestValueItem : CustomItem
    {
        private const string TemplateName = "Page Level Test Value";

        private PageLevelTestValueItem(Item item)
            : base(item)
        {
        }

        public DatasourceField Datasource
        {
            get { return new DatasourceField(InnerItem); }
        }

        public static explicit operator PageLevelTestValueItem(Item item)
        {
            return item != null && item.TemplateName == TemplateName ? new PageLevelTestValueItem(item) : null;
        }

        public class DatasourceField
        {
            private readonly Item item;

            public DatasourceField(Item item)
            {
                this.item = item;
            }

            public Item TargetItem
            {
                get { return ID.IsID(item["Datasource"]) ? item.Database.GetItem(new ID(item["Datasource"])) : null; }
            }
        }

        internal static IEnumerable<Item> Of(Item page)
        {
            return page.Children.Where(child => child.TemplateName == TemplateName);
        }
    }

    public static class TestingUtil
    {
        public static class PageLevelTesting
        {
            public static IEnumerable<Item> GetTestValues(Item page)
            {
                return PageLevelTestValueItem.Of(page);
            }
        }
    }
}
