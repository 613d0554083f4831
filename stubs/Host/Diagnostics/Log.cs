// Stand-in for the CMS host's log: lines appended to the file named by the "LogFile" setting.
using System;
using System.IO;
using Sitecore.Configuration;

namespace Sitecore.Diagnostics
{
    public static class Log
    {
        private static readonly object Lock = new object();

        /// <summary>
        /// The owner is ignored here, while the host uses it to choose the logger.
        /// </summary>
        public static void Warn(string message, object owner)
        {
            Write("WARN", message);
        }

        public static void Error(string message, Exception exception, object owner)
        {
            Write("ERROR", message + (exception == null ? string.Empty : System.Environment.NewLine + exception));
        }

        private static void Write(string level, string message)
        {
            string file = Factory.MapPath(Settings.GetSetting("LogFile", "App_Data/log.txt"));
            lock (Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, string.Format("{0:u} {1} {2}{3}", DateTime.UtcNow, level, message, System.Environment.NewLine));
            }
        }
    }
}
