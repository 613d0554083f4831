// Stand-in for the CMS host's typed item wrapper.
namespace Sitecore.Data.Items
{
    public class CustomItem : CustomItemBase
    {
        public CustomItem(Item innerItem)
            : base(innerItem)
        {
        }

        public string this[string fieldName]
        {
            get { return InnerItem[fieldName]; }
            set { InnerItem[fieldName] = value; }
        }
    }
}
