// Stand-in for the CMS host's item ID: a Guid written braced and upper-case.
using System;

namespace Sitecore.Data
{
    public class ID
    {
        public static readonly ID Null = new ID(Guid.Empty);

        public ID(Guid guid)
        {
            Guid = guid;
        }

        public ID(string id)
            : this(Guid.Parse(id))
        {
        }

        public Guid Guid { get; private set; }

        public static bool IsID(string id)
        {
            Guid guid;
            return Guid.TryParse(id, out guid);
        }

        public static bool IsNullOrEmpty(ID id)
        {
            return id == null || id.Guid == Guid.Empty;
        }

        public ShortID ToShortID()
        {
            return new ShortID(Guid);
        }

        public override string ToString()
        {
            return Guid.ToString("B").ToUpperInvariant();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ID;
            return other != null && other.Guid == Guid;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        public static bool operator ==(ID a, ID b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(ID a, ID b)
        {
            return !(a == b);
        }
    }

    public class ShortID
    {
        private readonly Guid guid;

        public ShortID(Guid guid)
        {
            this.guid = guid;
        }

        public override string ToString()
        {
            return guid.ToString("N").ToUpperInvariant();
        }
    }
}
