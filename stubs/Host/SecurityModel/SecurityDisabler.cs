// Stand-in for the CMS host's security scopes: the state holds on the current thread until the
// scope is disposed.
using System;

namespace Sitecore.SecurityModel
{
    public class SecurityEnabler : SecurityDisabler
    {
        public SecurityEnabler()
            : base(false)
        {
        }
    }

    public class SecurityDisabler : IDisposable
    {
        [ThreadStatic]
        private static bool disabled;

        private readonly bool previous;

        public SecurityDisabler()
            : this(true)
        {
        }

        protected SecurityDisabler(bool disable)
        {
            previous = disabled;
            disabled = disable;
        }

        public static bool CurrentValue
        {
            get { return disabled; }
        }

        public void Dispose()
        {
            disabled = previous;
        }
    }
}
