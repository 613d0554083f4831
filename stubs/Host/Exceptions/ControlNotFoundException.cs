// Stand-in for the CMS host's exception for a control that a page lacks.
using System;

namespace Sitecore.Exceptions
{
    public class ControlNotFoundException : Exception
    {
        public ControlNotFoundException(string message)
            : base(message)
        {
        }
    }
}
