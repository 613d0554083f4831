// Stand-in for the CMS host's list manager: lists and their contacts are kept in the file named by
// the "ListsFile" setting. A list is locked while it is created and takes no contacts until it is
// unlocked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Configuration;
using Sitecore.ListManagement.ContentSearch.Model;

namespace Sitecore.ListManagement
{
    public interface ILockContext
    {
        string ListId { get; }
    }

    public class ListManager<TList, TContact>
        where TList : ContactList
        where TContact : ContactData
    {
        private static readonly object FileLock = new object();

        private class LockContext : ILockContext
        {
            public string ListId { get; set; }
        }

        public void Create(TList list)
        {
            if (string.IsNullOrEmpty(list.Id))
                list.Id = Guid.NewGuid().ToString("B").ToUpperInvariant();
            Change(lists => lists.Add(new XElement("list", new XAttribute("id", list.Id), new XAttribute("name", list.Name ?? ""),
                new XAttribute("type", list.Type ?? ""), new XAttribute("locked", true))));
        }

        public ILockContext GetLock(TList list)
        {
            return Change(lists => (bool)Find(lists, list.Id).Attribute("locked") ? new LockContext { ListId = list.Id } : null);
        }

        public void Unlock(ILockContext lockContext)
        {
            Change(lists => Find(lists, lockContext.ListId).SetAttributeValue("locked", false));
        }

        public void AssociateContacts(TList list, IEnumerable<TContact> contacts)
        {
            Change(lists =>
            {
                var element = Find(lists, list.Id);
                if ((bool)element.Attribute("locked"))
                    throw new InvalidOperationException("The list " + list.Name + " is locked.");
                foreach (var contact in contacts)
                    element.Add(new XElement("contact", new XAttribute("id", contact.ContactId), new XAttribute("identifier", contact.Identifier ?? "")));
            });
        }

        private static XElement Find(XElement lists, string id)
        {
            var list = lists.Elements("list").FirstOrDefault(l => (string)l.Attribute("id") == id);
            if (list == null)
                throw new InvalidOperationException("No list " + id);
            return list;
        }

        private static void Change(Action<XElement> change)
        {
            Change(lists => { change(lists); return 0; });
        }

        private static T Change<T>(Func<XElement, T> change)
        {
            string file = Factory.MapPath(Settings.GetSetting("ListsFile", "App_Data/lists.xml"));
            lock (FileLock)
            {
                var document = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("lists"));
                T result = change(document.Root);
                document.Save(file);
                return result;
            }
        }
    }
}
