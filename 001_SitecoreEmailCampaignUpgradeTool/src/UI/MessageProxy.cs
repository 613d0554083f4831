using System.Web;

namespace Sitecore.EmailCampaign.UpgradeTool.UI
{
    /// <summary>
    /// Writes a step's messages to the response of the request that started the step, one line
    /// each, flushed at once so that they reach the log frame while the job is still running.
    /// </summary>
    public class MessageProxy
    {
        private readonly object writeLock = new object();

        public HttpResponse Response { get; set; }

        public void WriteMessage(LogMessage message)
        {
            Write(message.Level.ToString(), message.Text);
        }

        public void StepFinished()
        {
            Write("Finished", "The step is finished.");
        }

        private void Write(string cssClass, string text)
        {
            lock (writeLock)
            {
                Response.Write(string.Format("<div class=\"{0}\">{1}</div>\n", cssClass, HttpUtility.HtmlEncode(text)));
                Response.Flush();
            }
        }
    }
}
