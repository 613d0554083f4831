// Stand-in for the rich-text editor's edit modes.
using System;

namespace Telerik.Web.UI
{
    [Flags]
    public enum EditModes
    {
        Design = 1,
        Html = 2,
        Preview = 4
    }
}
