/*
 * Checks that the test page's button creates one contact list holding three expected contacts,
 * reaching the protected click handler through a subclass.
 */
using System;
using System.Linq;
using Sitecore.EmailCampaign.UpgradeTool;
using Xunit;

namespace Tests
{
    [Collection("upgrade site")]
    public class TestPageTests
    {
        private class ClickedTestPage : TestPage
        {
            public void Click()
            {
                Button1_Click(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void ButtonCreatesTestListWithTheThreeContacts()
        {
            // No Deploy call resets the data here. ResetData also deletes lists.xml, so Single
            // finds only the new list.
            UpgradeSite.ResetData();
            new ClickedTestPage().Click();

            var list = UpgradeSite.Lists.Elements("list").Single();
            Assert.StartsWith("TestList ", (string)list.Attribute("name"));
            Assert.Equal(new[] { "alice@example.com", "dave@example.com", "erin@example.com" }, list.Elements("contact").Select(c => (string)c.Attribute("identifier")));
        }
    }
}
