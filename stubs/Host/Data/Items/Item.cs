// Stand-in for the CMS host's item: one <item> element of the content file of its database.
using System;
using System.Linq;
using Sitecore.Data.Fields;
using System.Xml.Linq;

namespace Sitecore.Data.Items
{
    public class Item
    {
        private readonly XElement element;

        public Item(XElement element, Database database)
        {
            this.element = element;
            Database = database;
            Editing = new ItemEditing(this);
        }

        public Database Database { get; private set; }

        public ItemEditing Editing { get; private set; }

        public FieldCollection Fields
        {
            get { return new FieldCollection(this); }
        }

        public ID ID
        {
            get { return new ID((string)element.Attribute("id")); }
        }

        public string Name
        {
            get { return (string)element.Attribute("name"); }
        }

        public string TemplateName
        {
            get { return (string)element.Attribute("template"); }
        }

        public Item Parent
        {
            get { return element.Parent == null ? null : new Item(element.Parent, Database); }
        }

        public Item[] Children
        {
            get { return element.Elements("item").Select(e => new Item(e, Database)).ToArray(); }
        }

        /// <summary>
        /// A field by its name, or by its ID when the string is one.
        /// </summary>
        public string this[string fieldName]
        {
            get { return ID.IsID(fieldName) ? this[new ID(fieldName)] : (string)FieldElement("name", fieldName, false) ?? string.Empty; }
            set
            {
                if (ID.IsID(fieldName))
                    this[new ID(fieldName)] = value;
                else
                    SetField("name", fieldName, value);
            }
        }

        public string this[ID fieldId]
        {
            get { return (string)FieldElement("id", fieldId, false) ?? string.Empty; }
            set { SetField("id", fieldId, value); }
        }

        internal string FieldAttribute(ID fieldId, string attribute)
        {
            var field = FieldElement("id", fieldId, false);
            return field == null ? null : (string)field.Attribute(attribute);
        }

        internal string FieldIdOf(string fieldName)
        {
            var field = FieldElement("name", fieldName, false);
            return field == null ? null : (string)field.Attribute("id");
        }

        private void SetField(string key, object keyValue, string value)
        {
            lock (Database.SyncRoot)
            {
                FieldElement(key, keyValue, true).Value = value ?? string.Empty;
            }
        }

        private XElement FieldElement(string key, object keyValue, bool create)
        {
            var field = element.Elements("field").FirstOrDefault(f => Matches(f, key, keyValue));
            if (field == null && create)
            {
                // A new field takes the name (or ID) that the same field has on other items.
                var known = element.Document.Descendants("field").FirstOrDefault(f => Matches(f, key, keyValue));
                field = known == null ? new XElement("field", new XAttribute(key, keyValue)) : new XElement("field", known.Attributes());
                element.AddFirst(field);
            }

            return field;
        }

        private static bool Matches(XElement field, string key, object keyValue)
        {
            string value = (string)field.Attribute(key);
            return value != null && (keyValue is ID ? ID.IsID(value) && new ID(value) == (ID)keyValue : value == (string)keyValue);
        }

        internal void Save()
        {
            Database.Save();
        }
    }

    public class ItemEditing
    {
        private readonly Item item;

        public ItemEditing(Item item)
        {
            this.item = item;
        }

        public bool IsEditing { get; private set; }

        public void BeginEdit()
        {
            IsEditing = true;
        }

        /// <summary>
        /// Saves the item with its __Updated statistic set to now.
        /// </summary>
        public bool EndEdit()
        {
            IsEditing = false;
            item[FieldIDs.Updated] = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");
            item.Save();
            return true;
        }
    }
}
