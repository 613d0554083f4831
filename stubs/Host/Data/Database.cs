// Stand-in for the CMS host's content database: the item tree is an XML file whose <item>
// elements carry id, name and template attributes and <field id name> children. Queries are
// turned into XPath over that file, and edits are written back to it.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Sitecore.Data.Items;

namespace Sitecore.Data
{
    public class Database
    {
        private static readonly Regex QueryToken = new Regex(@"'[^']*'|\[|\]|@@templatename|@@name|@@id|@[\w]+|\*|[A-Za-z_][\w ]*");
        private readonly string path;
        private XDocument document;
        private DateTime loadedStamp;

        public Database(string name, string path)
        {
            Name = name;
            this.path = path;
            DataManager = new DataManager(this);
        }

        public string Name { get; private set; }

        public DataManager DataManager { get; private set; }

        internal object SyncRoot
        {
            get { return this; }
        }

        internal XDocument Document
        {
            get
            {
                lock (SyncRoot)
                {
                    // A file changed by someone else since it was read is read again.
                    if (document == null || File.GetLastWriteTimeUtc(path) != loadedStamp)
                    {
                        document = XDocument.Load(path);
                        loadedStamp = File.GetLastWriteTimeUtc(path);
                    }

                    return document;
                }
            }
        }

        public Item GetItem(ID id)
        {
            var element = Document.Descendants("item").FirstOrDefault(e => new ID((string)e.Attribute("id")) == id);
            return element == null ? null : new Item(element, this);
        }

        public Item GetItem(string path)
        {
            return ID.IsID(path) ? GetItem(new ID(path)) : SelectItems(path).FirstOrDefault();
        }

        public Item[] SelectItems(string query)
        {
            return Document.XPathSelectElements(ToXPath(query)).Select(e => new Item(e, this)).ToArray();
        }

        internal void ClearCache()
        {
            lock (SyncRoot)
            {
                document = null;
            }
        }

        internal void Save()
        {
            lock (SyncRoot)
            {
                Document.Save(path);
                loadedStamp = File.GetLastWriteTimeUtc(path);
            }
        }

        /// <summary>
        /// /a/b//*[@@templatename='T' and @Field != ''] becomes
        /// /item[@name='a']/item[@name='b']//item[@template='T' and field[@name='Field'] != ''].
        /// </summary>
        private static string ToXPath(string query)
        {
            int depth = 0;
            // Only the tokens matched by QueryToken are rewritten, and the rest of the query goes
            // to XPath as written, unlike the host, which parses its own query language. A word
            // outside brackets becomes an item-name step, while a word inside brackets (depth
            // above zero), such as "and", stays as it is.
            return QueryToken.Replace(query, m =>
            {
                string token = m.Value;
                switch (token)
                {
                    case "[": depth++; return token;
                    case "]": depth--; return token;
                    case "*": return "item";
                    case "@@templatename": return "@template";
                    case "@@name": return "@name";
                    case "@@id": return "@id";
                }

                if (token.StartsWith("'"))
                    return token;
                if (token.StartsWith("@"))
                    return "field[@name='" + token.Substring(1) + "']";
                return depth == 0 ? "item[@name='" + token + "']" : token;
            });
        }
    }
}
