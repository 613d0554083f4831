using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Sitecore.EmailCampaign.UpgradeTool.UI
{
    /// <summary>
    /// Base of the upgrade step pages: the PerformStep button starts the step, and the LogArea frame
    /// shows the messages that the step's job streams into it.
    /// </summary>
    public abstract class UpgradeToolPageBase : System.Web.UI.Page
    {
        protected Button PerformStep;
        protected HtmlControl LogArea;

        protected UpgradeToolPageBase()
        {
            MessageProxy = new MessageProxy();
        }

        public abstract string PerformStepDefaultText { get; }

        public MessageProxy MessageProxy { get; private set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            MessageProxy.Response = Response;
            InitializeActionButton();
        }

        protected virtual void InitializeActionButton()
        {
            PerformStep.Text = PerformStepDefaultText;
        }

        /// <summary>
        /// Starts the streamed log with the styles of its message levels.
        /// </summary>
        protected void WriteMessageStyles()
        {
            Response.Write("<style>body{font:13px monospace} .Info{color:#222} .Warning{color:#b60} .Error{color:#c00} .Finished{font-weight:bold}</style>");
        }
    }
}
