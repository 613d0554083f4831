// Stand-in for the CMS host's set of field changes that a data source saves.
using System.Collections.Generic;
using Sitecore.Data.Fields;

namespace Sitecore.Data.Items
{
    public class ItemChanges
    {
        public ItemChanges(Item item)
        {
            FieldValues = new Dictionary<ID, string>();
        }

        public Dictionary<ID, string> FieldValues { get; private set; }

        public void SetFieldValue(Field field, string value)
        {
            FieldValues[field.ID] = value;
        }
    }
}
