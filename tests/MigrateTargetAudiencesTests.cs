using System.Linq;
using System.Xml.Linq;
using Sitecore.EmailCampaign.UpgradeTool;
using Xunit;

namespace Tests
{
    [Collection("upgrade site")]
    public class MigrateTargetAudiencesTests
    {
        private static XElement Item(XDocument content, string name)
        {
            return content.Descendants("item").Single(i => (string)i.Attribute("name") == name);
        }

        private static string Field(XElement item, string name)
        {
            return item.Elements("field").Where(f => (string)f.Attribute("name") == name).Select(f => f.Value).SingleOrDefault() ?? "";
        }

        [Fact]
        public void RolesBecomeListsThatMessagesActionsAndFormsThenUse()
        {
            var page = new MigrateTargetAudiences();
            string frame = UpgradeSite.Deploy(page, page.PerformUpgrade);
            var before = XDocument.Load(UpgradeSite.ShippedContentFile);
            var after = XDocument.Load(UpgradeSite.ContentFile);
            var lists = UpgradeSite.Lists.Elements("list").ToDictionary(l => (string)l.Attribute("name"), l => l);
            System.Func<string, string> listId = name => (string)lists[name].Attribute("id");

            Assert.Contains("The migration of target audiences started.", frame);
            Assert.Contains("The migration of target audiences finished.", frame);
            Assert.Equal(new[] { "alice@example.com", "dave@example.com" }, lists["Newsletter Subscribers"].Elements("contact").Select(c => (string)c.Attribute("identifier")));
            Assert.Equal(new[] { "erin@example.com" }, lists["Newsletter Unsubscribed"].Elements("contact").Select(c => (string)c.Attribute("identifier")));

            var spring = Item(after, "Spring Sale");
            Assert.Equal(listId("Newsletter Subscribers"), Field(spring, "Default Included Recipient List"));
            Assert.Equal(listId("Newsletter Unsubscribed"), Field(spring, "Excluded Recipient Lists"));
            Assert.Equal(listId("VIP Customers") + "|" + listId("Newsletter Subscribers"), Field(Item(after, "Newsletter"), "Included Recipient Lists"));
            foreach (string message in new[] { "Spring Sale", "Newsletter", "Autumn Teaser" })
                Assert.Equal(Field(Item(before, message), "__Updated"), Field(Item(after, message), "__Updated"));

            string shortId = new Sitecore.Data.ID(listId("Newsletter Subscribers")).ToShortID().ToString();
            string unsubscribeShortId = new Sitecore.Data.ID(listId("Newsletter Unsubscribed")).ToShortID().ToString();
            Assert.Equal("subscribe=" + shortId + "&unsubscribe=" + unsubscribeShortId + "&managerRootId=22222222-0000-0000-0000-000000000001",
                Field(Item(after, "Subscribe to newsletter"), "Parameters"));
            Assert.Contains("s:par=\"Recipient Lists=" + System.Web.HttpUtility.UrlEncode(listId("VIP Customers")) + "&amp;Manager root=%7b22222222-0000-0000-0000-000000000001%7d&amp;Exclude Lists\"",
                Field(Item(after, "Subscribe"), "__Renderings"));
        }

        [Fact]
        public void WhatCannotBeMappedIsReportedAndTheRestGoesOn()
        {
            var page = new MigrateTargetAudiences();
            string frame = UpgradeSite.Deploy(page, page.PerformUpgrade);

            Assert.Contains("<div class=\"Error\">ERROR: Role: extranet\\Former Customers Can&#39;t convert to ContactList.", frame);
            Assert.Contains("<div class=\"Error\">ERROR: Message ID: {33333333-0000-0000-0000-000000000002} Can&#39;t find created ContactList for the role extranet\\Former Customers", frame);
            Assert.Contains("<div class=\"Warning\">WARN: Message ID: {33333333-0000-0000-0000-000000000004} Target audience not set.", frame);
            Assert.Contains("<div class=\"Warning\">WARN: TargetAudience ID: {99999999-0000-0000-0000-000000000009} Can&#39;t create or find target audience", frame);
            Assert.Contains("Association not found", frame);
            Assert.Contains("..Assigning contact lists to the message Autumn Teaser", frame);
        }
    }
}
