// Stand-in for the CMS host's command states.
namespace Sitecore.Shell.Framework.Commands
{
    public enum CommandState
    {
        Enabled,
        Disabled,
        Down,
        Hidden
    }
}
