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
            set { element.SetAttributeValue("name", value); }
        }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(this["__DisplayName"]) ? Name : this["__DisplayName"]; }
        }

        public ID ParentID
        {
            get { return Parent == null ? ID.Null : Parent.ID; }
        }

        /// <summary>
        /// The "templateid" attribute where the content file gives one.
        /// </summary>
        public ID TemplateID
        {
            // An item without a templateid attribute gives ID.Null here, while every item in the
            // host has a template.
            get { return ID.IsID((string)element.Attribute("templateid")) ? new ID((string)element.Attribute("templateid")) : ID.Null; }
        }

        public ItemVersion Version
        {
            // Every item reports version 1 here, whatever the content file holds, whereas the host
            // gives the number of the version that was loaded.
            get { return new ItemVersion(); }
        }

        public Globalization.Language Language
        {
            // This is always the context language here, not the language the item was fetched in
            // as in the host.
            get { return Context.Language; }
        }

        public ItemAppearance Appearance
        {
            get { return new ItemAppearance(this); }
        }

        public ItemPath Paths
        {
            get { return new ItemPath(this); }
        }

        public bool HasChildren
        {
            get { return element.Elements("item").Any(); }
        }

        public void MoveTo(Item destination)
        {
            lock (Database.SyncRoot)
            {
                element.Remove();
                destination.element.Add(element);
            }

            Save();
        }

        /// <summary>
        /// Edits the item in one BeginEdit/EndEdit.
        /// </summary>
        public Item Edit(Action<Item> action)
        {
            Editing.BeginEdit();
            action(this);
            Editing.EndEdit();
            return this;
        }

        public string TemplateName
        {
            get { return (string)element.Attribute("template"); }
        }

        public Item Parent
        {
            get { return element.Parent == null ? null : new Item(element.Parent, Database); }
        }

        public ChildList Children
        {
            get { return new ChildList(element.Elements("item").Select(e => new Item(e, Database))); }
        }

        internal XElement Element
        {
            get { return element; }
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
            // Only the item's own field element is read, and a field it lacks gives an empty
            // string, where the host falls back to the template's standard values.
            get { return (string)FieldElement("id", fieldId, false) ?? string.Empty; }
            // The value is written without any check that BeginEdit was called, unlike the host,
            // which throws when a field of an item not in editing mode is set. The change stays in
            // memory until Save writes the whole file.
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
        private XElement original;

        public ItemEditing(Item item)
        {
            this.item = item;
        }

        public void BeginEdit()
        {
            original = new XElement(item.Element);
        }

        /// <summary>
        /// Takes back the changes made since BeginEdit.
        /// </summary>
        public void CancelEdit()
        {
            if (original == null)
                return;
            item.Element.ReplaceAttributes(original.Attributes());
            item.Element.Elements("field").Remove();
            item.Element.AddFirst(original.Elements("field"));
        }

        /// <summary>
        /// Saves the item with its __Updated statistic set to now.
        /// </summary>
        public bool EndEdit()
        {
            item[FieldIDs.Updated] = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");
            item.Save();
            return true;
        }
    }

    public class ChildList : System.Collections.Generic.List<Item>
    {
        public ChildList(System.Collections.Generic.IEnumerable<Item> items)
            : base(items)
        {
        }

        /// <summary>
        /// The child of that name, or null.
        /// </summary>
        public Item this[string name]
        {
            get { return this.FirstOrDefault(child => child.Name == name); }
        }
    }

    public class ItemPath
    {
        private readonly Item item;

        public ItemPath(Item item)
        {
            this.item = item;
        }

        /// <summary>
        /// The IDs from the root to the item, such as /{ROOT-ID}/{PARENT-ID}/{ITEM-ID}.
        /// </summary>
        public string LongID
        {
            get { return (item.Parent == null ? string.Empty : item.Parent.Paths.LongID) + "/" + item.ID; }
        }
    }

    public class ItemAppearance
    {
        private readonly Item item;

        public ItemAppearance(Item item)
        {
            this.item = item;
        }

        public string Icon
        {
            get { return item["__Icon"]; }
        }
    }

    public class ItemVersion
    {
        public int Number
        {
            get { return 1; }
        }
    }
}
