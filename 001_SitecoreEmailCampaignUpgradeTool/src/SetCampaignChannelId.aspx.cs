/*
 * Provides an upgrade page that fills the Channel field of campaigns linked to email messages.
 * Clicking the action button points the log frame at this page with mode=deploy, and that request
 * runs PerformUpgrade as a background job, waits for it, then ends the response. PerformUpgrade
 * wraps SetChannelId, reporting any exception on the page and in the log. SetChannelId reads the
 * channel value from GlobalSettings and writes it only into campaigns whose Channel field is still
 * empty.
 */
using System;
using System.Linq;
using Sitecore.Analytics.Data.Items;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.EmailCampaign.UpgradeTool.UI;
using Sitecore.Jobs;
using Sitecore.Modules.EmailCampaign;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Modules.EmailCampaign.Messages;
using Sitecore.SecurityModel;

namespace Sitecore.EmailCampaign.UpgradeTool
{
    public class SetCampaignChannelId : UpgradeToolPageBase
    {
        /// <summary>
        /// Supplies CampaignClassificationChannel, the value written into campaigns; the
        /// parameterless constructor uses the shared instance.
        /// </summary>
        private readonly GlobalSettings globalSettings;

        public override string PerformStepDefaultText
        {
            get
            {
                return "Set ChannelId";
            }
        }

        public SetCampaignChannelId()
            : this(GlobalSettings.Instance)
        {
        }

        public SetCampaignChannelId(GlobalSettings globalSettings)
        {
            this.globalSettings = globalSettings;
        }

        /// <summary>
        /// Invoked by name from the job started in OnLoad; StepFinished runs whether SetChannelId
        /// succeeds or throws, because the catch swallows the exception.
        /// </summary>
        public void PerformUpgrade()
        {
            try
            {
                SetChannelId();
            }
            catch (Exception ex)
            {
                MessageProxy.WriteMessage(new LogMessage("ERROR: " + ex.Message, Level.Error));
                Logging.LogError(ex);
            }

            MessageProxy.StepFinished();
        }

        protected override void InitializeActionButton()
        {
            base.InitializeActionButton();
            PerformStep.Click += (sender, args) =>
            {
                PerformStep.Enabled = false;
                // The frame URL is the current path plus mode=deploy, so the frame's request lands
                // in the deploy branch of OnLoad.
                LogArea.Attributes.Add("src", string.Format(Request.Url.LocalPath + "?mode=deploy"));
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            switch (Request["mode"])
            {
                case "deploy":
                    WriteMessageStyles();
                    // Runs PerformUpgrade on this page instance against the master database with
                    // security disabled; the finished job is kept for one minute.
                    var job = JobManager.Start(new JobOptions("ECM22TOEXM30MigrationCampaignJob", "Migration", "master", this, "PerformUpgrade")
                    {
                        EnableSecurity = false,
                        AfterLife = TimeSpan.FromMinutes(1),
                        WriteToLog = true
                    });
                    // Blocks the request until the job completes, then flushes and ends the
                    // response so no further page output follows.
                    job.Wait();
                    Response.Flush();
                    Response.End();
                    break;
            }
        }

        /// <summary>
        /// Sets ChannelId. This method is a part of the upgrade tool.
        /// Resolves messages from a content tree.
        /// Then sets ChannelId of a campaign of the message.
        /// </summary>
        private void SetChannelId()
        {
            MessageProxy.WriteMessage(new LogMessage("The set of campaigns ChannelId started."));
            // Selects items under any Messages Container whose State is non-empty; messages
            // TypeResolver cannot resolve come back null and are dropped.
            var messages = ItemUtilExt.GetContentSite()
                .ContentDatabase.SelectItems("/sitecore/content//*[@@templatename='Messages Container']//*[@State != '']");
            var typeResolver = new TypeResolver();
            var messageObjects = messages
                .Select<Item, MessageItem>(typeResolver.GetCorrectMessageObject)
                .Where(messageItem => messageItem != null);
            // Without a configured channel no campaign is changed; the notice is shown at Error
            // level but logged as a warning.
            if (string.IsNullOrEmpty(globalSettings.CampaignClassificationChannel))
            {
                string message = "WARN: CampaignClassification.Channel isn't set in Sitecore.EmailCampaign.config. It's is possibe if you didn't merge an old Sitecore.EmailCampaign.config with a new Sitecore.EmailCampaign.config from EXM 3.0(this isn't done automatically).";
                MessageProxy.WriteMessage(new LogMessage(message, Level.Error));
                Logging.LogWarn(message);
            }
            else
            {
                foreach (MessageItem mo in messageObjects.Where(m => m != null))
                {
                    // Messages without a campaign are skipped, and a campaign ID that resolves to
                    // no item is reported and skipped rather than stopping the run.
                    if (Sitecore.Data.ID.IsNullOrEmpty(mo.CampaignId))
                        continue;
                    var campaign = new ItemUtilExt().GetItem(mo.CampaignId);
                    if (campaign == null)
                    {
                        var warnMessage = string.Format("WARN: Message ID: {0} Can't find campaign item {1}. Probably, you dont have the access rights or switched current database context.", mo.ID, mo.CampaignId);
                        MessageProxy.WriteMessage(new LogMessage(warnMessage, Level.Info));
                        Logging.LogWarn(warnMessage);
                        continue;
                    }
                    // Existing Channel values are never overwritten, so a repeated run only
                    // touches campaigns still lacking one.
                    if (!string.IsNullOrEmpty(campaign[CampaignClassificationItem.FieldIDs.Channel]))
                        continue;// Skip campaigns with a set Channel

                    MessageProxy.WriteMessage(new LogMessage("..Setting ChannelId for the campaign of message " + mo.Name));

                    using (new SecurityDisabler())
                    {
                        campaign.Editing.BeginEdit();
                        campaign[CampaignClassificationItem.FieldIDs.Channel] = globalSettings.CampaignClassificationChannel;
                        campaign.Editing.EndEdit();
                    }
                }
            }

            MessageProxy.WriteMessage(new LogMessage("The set of campaigns ChannelId finished."));
        }
    }
}
