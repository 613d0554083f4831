/*
 * Loads the target audience behind each content item of the Target Audience template, gathers the
 * roles of its four opt-in and opt-out lists, and hands each distinct role, with the shared map,
 * to ConvertAndCache. Progress and per-role errors are streamed as log messages through
 * MessageProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.EmailCampaign.UpgradeTool.UI;
using Sitecore.ListManagement.ContentSearch.Model;
using Sitecore.Modules.EmailCampaign;
using Sitecore.Modules.EmailCampaign.Core;

namespace Sitecore.EmailCampaign.UpgradeTool
{
  public partial class MigrateTargetAudiences
  {
    /// <summary>
    /// Converts each role that a target audience names into a contact list of the role's members.
    /// A role that can't be converted is reported and left out of the map.
    /// </summary>
    private Dictionary<string, ContactList> CreateContactLists()
    {
      MessageProxy.WriteMessage(new LogMessage("The creation of contact lists from roles started"));
      var roleToContactList = new Dictionary<string, ContactList>();
      // Grouping by name and taking the first keeps one role per name, so a role named by several
      // audiences or lists is converted only once.
      var roles = ItemUtilExt.GetContentSite().ContentDatabase.SelectItems("/sitecore/content//*[@@templatename='Target Audience']")
        .Select(item => Factory.Instance.GetTargetAudienceRepository().GetTargetAudience(item.ID.ToString()))
        .SelectMany(targetAudience => new[] { targetAudience.OptInList, targetAudience.OptOutList, targetAudience.ExtraOptInList, targetAudience.ExtraOptOutList })
        .SelectMany(roleList => roleList.Roles)
        .GroupBy(role => role.Name)
        .Select(sameRoles => sameRoles.First());

      foreach (var role in roles)
      {
        // The try sits inside the loop so that one role's failure doesn't stop the roles after it.
        try
        {
          MessageProxy.WriteMessage(new LogMessage("..Creating the contact list for the role " + role.Name));
          this.ConvertAndCache(role, roleToContactList);
        }
        catch (Exception ex)
        {
          MessageProxy.WriteMessage(new LogMessage(string.Format("ERROR: Role: {0} Can't convert to ContactList. Error text: {1}", role.Name, ex.Message), Level.Error));
          Logging.LogError(ex);
        }
      }

      MessageProxy.WriteMessage(new LogMessage("The creation of contact lists from roles ended"));
      return roleToContactList;
    }
  }
}
