// Stand-in for the CMS host's contact repository: contacts are <contact id identifier> elements of
// the file named by the "ContactsFile" setting.
using System;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Analytics.Tracking;
using Sitecore.Configuration;

namespace Sitecore.Analytics.Data
{
    public abstract class ContactRepositoryBase
    {
        public abstract Contact LoadContactReadOnly(Guid contactId);

        public abstract Contact LoadContactReadOnly(string identifier);
    }

    public class ContactRepository : ContactRepositoryBase
    {
        public override Contact LoadContactReadOnly(Guid contactId)
        {
            return Load(c => Guid.Parse((string)c.Attribute("id")) == contactId);
        }

        public override Contact LoadContactReadOnly(string identifier)
        {
            return Load(c => string.Equals((string)c.Attribute("identifier"), identifier, StringComparison.OrdinalIgnoreCase));
        }

        private static Contact Load(Func<XElement, bool> match)
        {
            var contact = XDocument.Load(Factory.MapPath(Settings.GetSetting("ContactsFile", "App_Data/contacts.xml"))).Root.Elements("contact").FirstOrDefault(match);
            return contact == null ? null : new Contact(Guid.Parse((string)contact.Attribute("id")), (string)contact.Attribute("identifier"));
        }
    }
}
