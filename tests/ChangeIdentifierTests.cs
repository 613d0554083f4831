/*
 * Runs the ChangeIdentifier conversion step on a stored contact for a user and checks the
 * identifier it leaves: the user's profile email, or, where the user has none, the stored
 * identifier plus a logged warning naming the user.
 */
using System;
using Sitecore.Analytics.Conversion.ConversionLogic.Pipelines.FacetsConversion;
using Sitecore.Analytics.Data;
using Sitecore.EmailCampaign.UpgradeTool.ContactsConversion;
using Sitecore.Security.Accounts;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time, so one test's data reset cannot interrupt
    /// another test's conversion.
    /// </summary>
    [Collection("upgrade site")]
    public class ChangeIdentifierTests
    {
        private static string Convert(string userName, string contactId)
        {
            UpgradeSite.ResetData();
            var contact = new ContactRepository().LoadContactReadOnly(Guid.Parse(contactId));
            new ChangeIdentifier().Process(new ProfileToFacetsConversionArgs(User.FromName(userName, true), contact));
            return contact.Identifiers.Identifier;
        }

        [Fact]
        public void IdentifierBecomesTheProfileEmail()
        {
            Assert.Equal("frank@example.com", Convert("extranet\\frank", "5e1f0a92-7c3d-4b6a-8f20-1a2b3c4d5e06"));
        }

        [Fact]
        public void UserWithoutEmailKeepsTheIdentifierAndIsLogged()
        {
            Assert.Equal("bob-before-conversion", Convert("extranet\\bob", "0c7e5a31-4b2f-4d8e-9a61-5f3b2c1d0e04"));
            Assert.Contains("WARN ChangeIdentifier: Can't change identifier for extranet\\bob because Email is null or empty", UpgradeSite.Log);
        }
    }
}
