// Stand-in for the CMS host's security scopes. The stand-in checks no access rights, so a scope
// changes nothing.
using System;

namespace Sitecore.SecurityModel
{
    public class SecurityEnabler : SecurityDisabler
    {
    }

    public class SecurityDisabler : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
