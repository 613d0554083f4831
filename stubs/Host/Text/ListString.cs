// Stand-in for the CMS host's '|'-separated list of strings.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sitecore.Text
{
    public class ListString : IEnumerable<string>
    {
        private readonly List<string> items = new List<string>();

        public ListString()
        {
        }

        public ListString(string value)
        {
            items.AddRange((value ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(string item)
        {
            items.Add(item);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return string.Join("|", items);
        }
    }
}
