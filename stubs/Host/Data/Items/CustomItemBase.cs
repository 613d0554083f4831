// Stand-in for the CMS host's base of typed item wrappers.
namespace Sitecore.Data.Items
{
    public class CustomItemBase
    {
        public CustomItemBase(Item innerItem)
        {
            InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }
    }
}
