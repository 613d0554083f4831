/*
 * Test page that creates a contact list and adds three fixed contacts to it. Button1_Click names
 * the list after the current time, loads each contact read-only to copy its identifier, and
 * associates the resulting ContactData entries with the list. CreateContactList creates the list
 * and releases any lock the list manager holds on it.
 */
using System;
using System.Linq;
using Sitecore.Analytics.Data;
using Sitecore.Configuration;
using Sitecore.Diagnostics;
using Sitecore.ListManagement.ContentSearch.Model;
using ContactList = Sitecore.ListManagement.ContentSearch.Model.ContactList;
using Sitecore.ListManagement;

namespace Sitecore.EmailCampaign.UpgradeTool
{
    public class TestPage : System.Web.UI.Page
    {
        readonly ListManager<ContactList, ContactData> listManager;
        readonly ContactRepositoryBase contactRepository;

        public TestPage()
        {
            listManager = Factory.CreateObject("contactListManager", false) as ListManager<ContactList, ContactData>;
            contactRepository = (ContactRepositoryBase)Factory.CreateObject("contactRepository", true);
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            var list = CreateContactList("TestList " + DateTime.Now);
            Guid[] guids = {
                               Guid.Parse("{9b91d26d-a2bb-929b-74a8-4fc264dafa47}"),
                               Guid.Parse("{7b9cfc34-1713-a720-1d09-d4bc3f5c20b7}"),
                               Guid.Parse("{2d8222db-3ad1-44ce-8012-98bb12416b09}")
                           };
            // Each contact is loaded read-only just to read its identifier; ContactId keeps the
            // fixed GUID.
            var contacts = guids.Select(u => new ContactData
                {
                    ContactId = u,
                    Identifier = contactRepository.LoadContactReadOnly(u).Identifiers.Identifier
                })
                                .ToList();
            listManager.AssociateContacts(list, contacts);
        }

        ContactList CreateContactList(string listName)
        {
            Assert.IsNotNull(listName, "roleName");
            var list = new ContactList ();
            list.Name = listName;
            list.Type = "Contact list";
            listManager.Create(list);
            // A lock returned after Create is released so the new list is not left locked for
            // later edits.
            var @lock = listManager.GetLock(list);
            if (@lock != null)
            {
                listManager.Unlock(@lock);
            }

            return list;
        }
    }
}
