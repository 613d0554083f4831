using System;
using Sitecore.Analytics.Conversion.ConversionLogic.Pipelines.FacetsConversion;
using Sitecore.Analytics.Data;
using Sitecore.Configuration;
using Sitecore.EmailCampaign.UpgradeTool.ContactsConversion;
using Sitecore.Security.Accounts;

/// <summary>
/// Converts one user's profile as the CMS host's conversion pipeline does: the args carry the user
/// and the contact, and ChangeIdentifier processes them.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: ChangeIdentifierExample <user name> <contact id>");
            return 2;
        }

        var user = User.FromName(args[0], true);
        var contact = ((ContactRepositoryBase)Factory.CreateObject("contactRepository", true)).LoadContactReadOnly(Guid.Parse(args[1]));
        Console.WriteLine("Identifier before: " + contact.Identifiers.Identifier);
        new ChangeIdentifier().Process(new ProfileToFacetsConversionArgs(user, contact));
        Console.WriteLine("Identifier after:  " + contact.Identifiers.Identifier);
        Console.WriteLine("Log: " + Factory.MapPath(Settings.GetSetting("LogFile")));
        return 0;
    }
}
