/*
 * Runs the step that sets campaign channel IDs through UpgradeSite.Deploy, which resets App_Data
 * from the shipped data and captures the HTML sent to the deploy frame. Each test checks that text
 * and the resulting content.xml. The second test swaps in settings with an empty channel and
 * expects only a warning.
 */
using System.IO;
using System.Xml.Linq;
using Sitecore.EmailCampaign.UpgradeTool;
using Sitecore.Modules.EmailCampaign;
using Xunit;

namespace Tests
{
    [Collection("upgrade site")]
    public class SetCampaignChannelIdTests
    {
        /// <summary>
        /// The channel ID the step is expected to write into campaigns that had none.
        /// </summary>
        private const string Channel = "{9C8B4E2D-6A34-4C1F-8E57-3B2D1A0F7C11}";

        private static string ChannelOf(string campaign)
        {
            // Reloads content.xml on every call so it sees what the step wrote; a campaign without
            // a Channel field yields an empty string.
            return UpgradeSite.Field(XDocument.Load(UpgradeSite.ContentFile), campaign, "Channel");
        }

        [Fact]
        public void CampaignsOfSentMessagesWithoutChannelGetTheConfiguredOne()
        {
            var page = new SetCampaignChannelId();
            string frame = UpgradeSite.Deploy(page, page.PerformUpgrade);

            Assert.Contains("The set of campaigns ChannelId started.", frame);
            Assert.Contains("..Setting ChannelId for the campaign of message Spring Sale", frame);
            Assert.Contains("..Setting ChannelId for the campaign of message Autumn Teaser", frame);
            Assert.DoesNotContain("Summer Sale", frame);
            // The frame receives HTML-encoded text, so the apostrophe arrives as &#39;.
            Assert.Contains("Can&#39;t find campaign item {44444444-0000-0000-0000-0000000000FF}", frame);
            Assert.Contains("The set of campaigns ChannelId finished.", frame);
            Assert.Equal(Channel, ChannelOf("Spring Campaign"));
            Assert.Equal(Channel, ChannelOf("Autumn Campaign"));
            Assert.Equal("{0A1B2C3D-0000-0000-0000-00000000AAAA}", ChannelOf("Newsletter Campaign"));
            Assert.Equal("", ChannelOf("Draft Campaign"));
        }

        private class NoChannelSettings : GlobalSettings
        {
            public override string CampaignClassificationChannel
            {
                // An empty value means no channel is configured.
                get { return ""; }
            }
        }

        [Fact]
        public void WithoutConfiguredChannelNothingIsWritten()
        {
            var page = new SetCampaignChannelId(new NoChannelSettings());
            string before = File.ReadAllText(UpgradeSite.ShippedContentFile);
            string frame = UpgradeSite.Deploy(page, page.PerformUpgrade);

            Assert.Contains("<div class=\"Error\">WARN: CampaignClassification.Channel isn&#39;t set", frame);
            Assert.DoesNotContain("..Setting ChannelId", frame);
            // Deploy copies the shipped data into App_Data before the step runs, so equal text
            // means content.xml was left untouched.
            Assert.Equal(before, File.ReadAllText(UpgradeSite.ContentFile));
            // The log receives the same warning without HTML encoding.
            Assert.Contains("WARN WARN: CampaignClassification.Channel isn't set", UpgradeSite.Log);
        }
    }
}
