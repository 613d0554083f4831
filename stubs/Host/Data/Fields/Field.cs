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

        public string Name
        {
            get { return Item.FieldAttribute(ID, "name"); }
        }

        /// <summary>
        /// The validators of the field in this item: '|'-separated IDs of validation rule items.
        /// </summary>
        public string Validators
        {
            get { return Item.FieldAttribute(ID, "validators"); }
        }

        /// <summary>
        /// The field's type, from the "type" attribute of its element.
        /// </summary>
        public string Type
        {
            get { return Item.FieldAttribute(ID, "type") ?? string.Empty; }
        }

        /// <summary>
        /// The field's source, from the "source" attribute of its element.
        /// </summary>
        public string Source
        {
            get { return Item.FieldAttribute(ID, "source") ?? string.Empty; }
        }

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

        /// <summary>
        /// The field of that name, or null where the item has none.
        /// </summary>
        public Field this[string fieldName]
        {
            get
            {
                string id = item.FieldIdOf(fieldName);
                return id == null ? null : new Field(new ID(id), item);
            }
        }
    }
}
