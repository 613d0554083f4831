// Stand-in for the CMS host's data manager: its data source writes field changes straight to the
// content file, without the statistics that an item edit updates.
using Sitecore.Data.Items;

namespace Sitecore.Data
{
    public class DataManager
    {
        public DataManager(Database database)
        {
            DataSource = new DataSource(database);
        }

        public DataSource DataSource { get; private set; }
    }

    public class DataSource
    {
        private readonly Database database;

        public DataSource(Database database)
        {
            this.database = database;
        }

        public bool SaveItem(ID itemId, ItemChanges changes)
        {
            Item item = database.GetItem(itemId);
            if (item == null)
                return false;
            foreach (var change in changes.FieldValues)
                item[change.Key] = change.Value;
            database.Save();
            return true;
        }
    }
}
