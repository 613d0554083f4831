// Stand-in for the email module's logging, handing on to the host's log.
using System;
using Sitecore.Diagnostics;

namespace Sitecore.Modules.EmailCampaign.Core
{
    public static class Logging
    {
        public static void LogWarn(string message)
        {
            Log.Warn(message, typeof(Logging));
        }

        public static void LogError(Exception exception)
        {
            Log.Error(exception.Message, exception, typeof(Logging));
        }
    }
}
