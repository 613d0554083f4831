/*
 * Runs the target audience migration page against the upgrade site and checks its log output, the
 * created contact lists and the changed content. UpgradeSite.Deploy runs PerformUpgrade on the
 * page and returns the rendered frame. The shipped content file gives the state before, and the
 * content file gives the state after. The lists document maps each list name to its element, whose
 * id the message and rendering fields must then reference.
 */
using System.Linq;
using System.Xml.Linq;
using Sitecore.EmailCampaign.UpgradeTool;
using Xunit;

namespace Tests
{
    [Collection("upgrade site")]
    public class MigrateTargetAudiencesTests
    {
        [Fact]
        public void RolesBecomeListsThatMessagesActionsAndFormsThenUseAndWhatCannotBeMappedIsReported()
        {
            var page = new MigrateTargetAudiences();
            string frame = UpgradeSite.Deploy(page, page.PerformUpgrade);
            var before = XDocument.Load(UpgradeSite.ShippedContentFile);
            var after = XDocument.Load(UpgradeSite.ContentFile);
            var lists = UpgradeSite.Lists.Elements("list").ToDictionary(l => (string)l.Attribute("name"), l => l);
            // Looks up a created list's id by name. A name the migration did not create throws
            // KeyNotFoundException.
            System.Func<string, string> listId = name => (string)lists[name].Attribute("id");

            Assert.Contains("The migration of target audiences started.", frame);
            Assert.Contains("The migration of target audiences finished.", frame);
            Assert.DoesNotContain("<div class=\"Error\">", frame);
            // A message with no audience and an audience that cannot be mapped each give a
            // warning, and the run still finishes with no error.
            Assert.Contains("<div class=\"Warning\">WARN: Message ID: {33333333-0000-0000-0000-000000000004} Target audience not set.", frame);
            Assert.Contains("<div class=\"Warning\">WARN: TargetAudience ID: {99999999-0000-0000-0000-000000000009} Can&#39;t create or find target audience", frame);
            Assert.Contains("..Assigning contact lists to the message Autumn Teaser", frame);
            Assert.Equal(new[] { "alice@example.com", "dave@example.com" }, lists["Newsletter Subscribers"].Elements("contact").Select(c => (string)c.Attribute("identifier")));
            Assert.Equal(new[] { "erin@example.com" }, lists["Newsletter Unsubscribed"].Elements("contact").Select(c => (string)c.Attribute("identifier")));
            Assert.Empty(lists["Former Customers"].Elements("contact"));

            Assert.Equal(listId("Newsletter Subscribers"), UpgradeSite.Field(after, "Spring Sale", "Default Included Recipient List"));
            Assert.Equal(listId("Newsletter Unsubscribed"), UpgradeSite.Field(after, "Spring Sale", "Excluded Recipient Lists"));
            // Several included lists are joined with "|" in the order of the audience's roles.
            Assert.Equal(listId("VIP Customers") + "|" + listId("Newsletter Subscribers"), UpgradeSite.Field(after, "Newsletter", "Included Recipient Lists"));
            Assert.Equal(listId("Former Customers"), UpgradeSite.Field(after, "Newsletter", "Excluded Recipient Lists"));
            // Rewriting a message's list fields must not change its __Updated value.
            foreach (string message in new[] { "Spring Sale", "Newsletter", "Autumn Teaser" })
                Assert.Equal(UpgradeSite.Field(before, message, "__Updated"), UpgradeSite.Field(after, message, "__Updated"));

            // The subscribe form's parameters use the lists' short IDs and a root id without
            // braces.
            string shortId = new Sitecore.Data.ID(listId("Newsletter Subscribers")).ToShortID().ToString();
            string unsubscribeShortId = new Sitecore.Data.ID(listId("Newsletter Unsubscribed")).ToShortID().ToString();
            Assert.Equal("subscribe=" + shortId + "&unsubscribe=" + unsubscribeShortId + "&managerRootId=22222222-0000-0000-0000-000000000001",
                UpgradeSite.Field(after, "Subscribe to newsletter", "Parameters"));
            // The rendering parameters URL-encode full ids, so braces become %7b. The & separators
            // appear as &amp; because the value sits inside an XML attribute.
            Assert.Contains("s:par=\"Recipient Lists=" + System.Web.HttpUtility.UrlEncode(listId("VIP Customers")) + "&amp;Manager root=%7b22222222-0000-0000-0000-000000000001%7d&amp;Exclude Lists=" + System.Web.HttpUtility.UrlEncode(listId("Former Customers")) + "\"",
                UpgradeSite.Field(after, "Subscribe", "__Renderings"));
        }
    }
}
