// Stand-in for the CMS host's list management model.
using System;

namespace Sitecore.ListManagement.ContentSearch.Model
{
    public class ContactList
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public class ContactData
    {
        public Guid ContactId { get; set; }
        public string Identifier { get; set; }
    }
}
