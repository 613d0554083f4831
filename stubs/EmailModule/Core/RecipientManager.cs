// Stand-in for the email module's recipient manager: a message's recipient lists are kept in fields
// of its item, the included and excluded lists as '|'-separated IDs.
using Sitecore.Data;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Text;

namespace Sitecore.Modules.EmailCampaign.Core
{
    public class RecipientManager
    {
        private readonly Item item;

        public RecipientManager(Item item)
        {
            this.item = item;
        }

        public void AddIncludedRecipientListId(ID listId)
        {
            Add("Included Recipient Lists", listId);
        }

        public void AddExcludedRecipientListId(ID listId)
        {
            Add("Excluded Recipient Lists", listId);
        }

        public void SetDefaultIncludedRecipientListId(ID listId)
        {
            Set("Default Included Recipient List", listId.ToString());
        }

        public void SetDefaultExcludedRecipientListId(ID listId)
        {
            Set("Default Excluded Recipient List", listId.ToString());
        }

        private void Add(string field, ID listId)
        {
            var lists = new ListString(item[field]);
            if (!lists.Contains(listId.ToString()))
                lists.Add(listId.ToString());
            Set(field, lists.ToString());
        }

        private void Set(string field, string value)
        {
            item.Edit(i => i[field] = value);
        }
    }
}
