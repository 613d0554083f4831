// Stand-in for the CMS host's analytics contact.
using System;

namespace Sitecore.Analytics.Tracking
{
    public class Contact
    {
        public Contact(Guid contactId, string identifier)
        {
            ContactId = contactId;
            Identifiers = new ContactIdentifiers { Identifier = identifier };
        }

        public Guid ContactId { get; private set; }

        public ContactIdentifiers Identifiers { get; private set; }
    }

    public class ContactIdentifiers
    {
        public string Identifier { get; set; }
    }
}
