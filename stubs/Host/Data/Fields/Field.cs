// Stand-in for the CMS host's item fields.
using Sitecore.Data.Items;

namespace Sitecore.Data.Fields
{
    public class Field
    {
        public Field(ID id, Item item)
        {
            ID = id;
            Item = item;
        }

        public ID ID { get; private set; }

        public Item Item { get; private set; }

        public string Value
        {
            get { return Item[ID]; }
        }
    }

    public class FieldCollection
    {
        private readonly Item item;

        public FieldCollection(Item item)
        {
            this.item = item;
        }

        public Field this[ID fieldId]
        {
            get { return new Field(fieldId, item); }
        }
    }
}
