// Stand-in for the CMS host's commands: a command name maps to its type in the <commands> section
// of web.config, and the command runs with the context that it is given.
using System.Collections.Specialized;
using Sitecore.Configuration;
using Sitecore.Data.Items;

namespace Sitecore.Shell.Framework.Commands
{
    public abstract class Command
    {
        public abstract void Execute(CommandContext context);

        public virtual CommandState QueryState(CommandContext context)
        {
            return CommandState.Enabled;
        }
    }

    public class CommandContext
    {
        public CommandContext(params Item[] items)
        {
            Parameters = new NameValueCollection();
        }

        public NameValueCollection Parameters { get; private set; }

        public object CustomData { get; set; }
    }

    public static class CommandManager
    {
        /// <summary>
        /// The command of that name, or null where none is configured.
        /// </summary>
        public static Command GetCommand(string name)
        {
            string type = Settings.Read("commands", name);
            return type == null ? null : (Command)Reflection.ReflectionUtil.CreateObject(type);
        }
    }
}
