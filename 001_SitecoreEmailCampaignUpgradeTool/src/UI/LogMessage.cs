/*
 * Carries one message's text and level, Info by default; MessageProxy writes it with the level's
 * name as its CSS class.
 */
namespace Sitecore.EmailCampaign.UpgradeTool.UI
{
    public class LogMessage
    {
        public LogMessage(string text, Level level = Level.Info)
        {
            Text = text;
            Level = level;
        }

        public string Text { get; private set; }

        public Level Level { get; private set; }
    }

    public enum Level
    {
        Info,
        Warning,
        Error
    }
}
