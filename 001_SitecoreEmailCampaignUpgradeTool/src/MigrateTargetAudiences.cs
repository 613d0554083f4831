/*
 * Moves role-based target audiences to contact lists as a background job started from an upgrade
 * page. Clicking the action button points the log area at this page with mode=deploy; that request
 * starts a job that calls PerformUpgrade, waits for it, and ends the response. The migration first
 * builds a map from role name to ContactList. It then uses that map to attach list IDs to each
 * message's recipient settings, and passes the same map to OldTargetAudiencesUpdater for the
 * engagement-plan and subscription-form sources. Problems are reported per item through
 * MessageProxy and the log, and the run continues past them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Sitecore.Analytics;
using Sitecore.Analytics.Data;
using Sitecore.Analytics.Tracking;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade;
using Sitecore.EmailCampaign.UpgradeTool.UI;
using Sitecore.Globalization;
using Sitecore.ListManagement;
using Sitecore.ListManagement.ContentSearch.Model;
using Sitecore.Modules.EmailCampaign;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Modules.EmailCampaign.Messages;
using Sitecore.Security.Accounts;

namespace Sitecore.EmailCampaign.UpgradeTool
{
  public partial class MigrateTargetAudiences : UpgradeToolPageBase
  {
    /// <summary>
    /// Creates, fills and unlocks contact lists; the as-cast in the constructor leaves it null when
    /// the configured object is not a ListManager&lt;ContactList, ContactData&gt;.
    /// </summary>
    private readonly ListManager<ContactList, ContactData> listManager;
    private readonly IRoleRepository roleRepository;
    /// <summary>
    /// Used by ConvertRoleToList to find a contact for each role member's email. It is created from
    /// the 'contactRepository' configuration entry with a direct cast, so an object of another type
    /// throws while the page is being constructed.
    /// </summary>
    private readonly ContactRepositoryBase contactRepository = (ContactRepositoryBase)Sitecore.Configuration.Factory.CreateObject("contactRepository", true);
    /// <summary>
    /// Shares this page's MessageProxy so the updater's progress lines appear in the same log as
    /// the page's own.
    /// </summary>
    private readonly OldTargetAudiencesUpdater oldTargetAudiencesUpdater;

    /// <summary>
    /// Loads AspRoleRepository from the Sitecore.EmailCampaign assembly by reflection, allowing
    /// non-public constructors, and passes it to the main constructor.
    /// </summary>
    public MigrateTargetAudiences()
      : this((IRoleRepository)Activator.CreateInstance(
          "Sitecore.EmailCampaign",
          "Sitecore.Modules.EmailCampaign.AspRoleRepository",
          true,
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
          null,
          null,
          null,
          null).Unwrap())
    {
    }

    /// <summary>
    /// The updater is built first from the MessageProxy available at this point; the assert then
    /// rejects a null roleRepository.
    /// </summary>
    public MigrateTargetAudiences(IRoleRepository roleRepository)
    {
      this.oldTargetAudiencesUpdater = new OldTargetAudiencesUpdater(MessageProxy);
      Sitecore.Diagnostics.Assert.ArgumentNotNull(roleRepository, "roleRepository");
      this.roleRepository = roleRepository;
      this.listManager = Sitecore.Configuration.Factory.CreateObject("contactListManager", false) as ListManager<ContactList, ContactData>;
    }

    #region Properties

    public override string PerformStepDefaultText
    {
      get
      {
        return "Migrate";
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Entry point for the background job, which calls it by its name string, so renaming it breaks
    /// OnLoad. Any exception is logged, and StepFinished runs either way so the page learns that
    /// the step ended.
    /// </summary>
    public void PerformUpgrade()
    {
      try
      {
        this.MigrateToContactLists();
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
      // Disables the button so a second run cannot start, and sets the log area's src to this page
      // with mode=deploy; that request then starts the migration in OnLoad.
      PerformStep.Click += (sender, args) =>
      {
        PerformStep.Enabled = false;
        LogArea.Attributes.Add("src", string.Format(this.Request.Url.LocalPath + "?mode=deploy"));
      };
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      switch (Request["mode"])
      {
        case "deploy":
          {
            WriteMessageStyles();
            // Runs PerformUpgrade on this page object inside a Sitecore job with security
            // disabled. Wait blocks this request until the job completes, and then Flush and End
            // finish the response so no normal page output follows the log.
            Sitecore.Jobs.Job job = Sitecore.Jobs.JobManager.Start(new Sitecore.Jobs.JobOptions("ECM22TOEXM30MigrationJob", "Migration", "master", this, "PerformUpgrade")
            {
              EnableSecurity = false,
              AfterLife = TimeSpan.FromMinutes(1),
              WriteToLog = true
            });
            job.Wait();
            this.Response.Flush();
            this.Response.End();
            return;
          }
      }
    }

    private void MigrateToContactLists()
    {
      MessageProxy.WriteMessage(new LogMessage("The migration of target audiences started."));

      // The map must exist before the next steps, because each of them looks roles up in it by
      // role.Name; a role with no entry is reported and skipped there.
      Dictionary<string, ContactList> roleToContactList = this.CreateContactLists();
      AssignContactListsToTheMessages(roleToContactList);
      
      EngagementPlanTargetAudienceSource engagementPlanTargetAudienceSource = new EngagementPlanTargetAudienceSource();
      oldTargetAudiencesUpdater.Update(roleToContactList, engagementPlanTargetAudienceSource);

      var subscriptionFormTargetAudienceSource = new SubscriptionFormTargetAudienceSource();
      oldTargetAudiencesUpdater.Update(roleToContactList, subscriptionFormTargetAudienceSource);
      
      MessageProxy.WriteMessage(new LogMessage("The migration of target audiences finished."));
    }

    private void AssignContactListsToTheMessages(Dictionary<string, ContactList> roleToContactList)
    {
      MessageProxy.WriteMessage(new LogMessage("The assigning of contact lists to the messages started"));

      // Selects items with a non-empty State field anywhere below an item of the 'Messages
      // Container' template under /sitecore/content.
      var dbMessagesItems = ItemUtilExt.GetContentSite().ContentDatabase.SelectItems("/sitecore/content//*[@@templatename='Messages Container']//*[@State != '']");
      
      // get messages
      var resolver = new TypeResolver();
      // Items the resolver cannot turn into a message object come back null and are dropped. The
      // query is lazy, so resolution happens as the foreach advances.
      var dbMessages =
        dbMessagesItems
        .Select(i => resolver.GetCorrectMessageObject(i))
        .Where(messageItem => messageItem != null);

      foreach (var message in dbMessages)
      {
        // Keeps the current __Updated value so it can be written back after the recipient changes,
        // leaving the message's updated date unchanged.
        string token = message.InnerItem["__Updated"];
        try
        {
          MessageProxy.WriteMessage(new LogMessage("..Assigning contact lists to the message " + message.Name));
          var targetAudience = message.TargetAudience;
          // A message without a target audience is warned about and skipped; continue also jumps
          // past the date-restore block below.
          if (targetAudience == null)
          {
            string warn = string.Format("WARN: Message ID: {0} Target audience not set." +
                                        " Possible reasons: message wasn't send," +
                                        " or target audience field was cleared manually", message.ID);
            this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Warning));
            Logging.LogWarn(warn);
            continue;
          }

          // Only the first opt-in role is used, and its list becomes both an included list and the
          // default included list. Example: an opt-in role mapped to list X plus extra opt-in
          // roles mapped to Y and Z give included lists X, Y and Z, with X as the default.
          var optInRole = targetAudience.OptInList.Roles.FirstOrDefault();
          if (optInRole != null)
          {
            ContactList contactList;
            // A role without a created list is reported as an error and adds nothing to the
            // message.
            if (roleToContactList.TryGetValue(optInRole.Name, out contactList))
            {
              message.RecipientManager.AddIncludedRecipientListId(new ID(contactList.Id));
              message.RecipientManager.SetDefaultIncludedRecipientListId(new ID(contactList.Id));
            }
            else
            {
              string warn = string.Format("ERROR: Message ID: {0} Can't find created ContactList for the role {1}. ", message.ID, optInRole.Name);
              this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Error));
              Logging.LogWarn(warn);
            }
          }
          else
          {
            string warn = string.Format("WARN: Message ID: {0} TargetAudience: {1} No opt in list." +
                                        " Possible reasons: target audience was created manually" +
                                        " and field opt in list hasn't been set", message.ID, targetAudience.ID);
            this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Warning));
            Logging.LogWarn(warn);
          }
          
          // Mirrors the opt-in step, using excluded lists and the default excluded list.
          var optOutRole = targetAudience.OptOutList.Roles.FirstOrDefault();
          if (optOutRole != null)
          {
            ContactList contactList;
            if (roleToContactList.TryGetValue(optOutRole.Name, out contactList))
            {
              message.RecipientManager.AddExcludedRecipientListId(new ID(contactList.Id));
              message.RecipientManager.SetDefaultExcludedRecipientListId(new ID(contactList.Id));
            }
            else
            {
              string warn = string.Format("ERROR: Message ID: {0} Can't find created ContactList for the role {1}", message.ID, optOutRole.Name);
              this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Error));
              Logging.LogWarn(warn);
            }
          }
          else
          {
            string warn = string.Format("WARN: Message ID: {0} No opt out list." +
                                        " Possible reasons: target audience was created manually" +
                                        " and field opt out list hasn't been set", message.ID);
            this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Warning));
            Logging.LogWarn(warn);
          }

          // Each extra role adds its list as included only; the default stays the opt-in list.
          if (targetAudience.ExtraOptInList != null)
          {
            foreach (var role in targetAudience.ExtraOptInList.Roles)
            {
              ContactList contactList;
              if (roleToContactList.TryGetValue(role.Name, out contactList))
              {
                message.RecipientManager.AddIncludedRecipientListId(new ID(contactList.Id));
              }
              else
              {
                string warn = string.Format("ERROR: Message ID: {0} Can't find created ContactList for the role {1}", message.ID, role.Name);
                this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Error));
                Logging.LogWarn(warn);
              }
            }
          }

          if (targetAudience.ExtraOptOutList != null)
          {
            foreach (var role in targetAudience.ExtraOptOutList.Roles)
            {
              ContactList contactList;
              if (roleToContactList.TryGetValue(role.Name, out contactList))
              {
                message.RecipientManager.AddExcludedRecipientListId(new ID(contactList.Id));
              }
              else
              {
                string warn = string.Format("ERROR: Message ID: {0} Can't find created ContactList for the role {1}", message.ID, role.Name);
                this.MessageProxy.WriteMessage(new LogMessage(warn, Level.Error));
                Logging.LogWarn(warn);
              }
            }
          }
        }
        catch (Exception ex)
        {
          MessageProxy.WriteMessage(new LogMessage(string.Format("ERROR: Message ID: {0} Error text: {1}", message.ID, ex.Message), Level.Error));
          Logging.LogError(ex);
        }

        // Runs even when the assignment above threw: it writes only the Updated field, set back to
        // the saved token, straight through the data source.
        try
        {
          ItemChanges itemChanges = new ItemChanges(message.InnerItem);
          itemChanges.SetFieldValue(message.InnerItem.Fields[FieldIDs.Updated], token);

          message.InnerItem.Database.DataManager.DataSource.SaveItem(message.InnerItem.ID, itemChanges);
        }
        catch (Exception ex)
        {
          MessageProxy.WriteMessage(new LogMessage(string.Format("ERROR: Message ID: Can't return old updated date. {0} Error text: {1}", message.ID, ex.Message), Level.Error));
          Logging.LogError(ex);
        }
      }

      // clear caches
      try
      {
        // Caches are cleared once, after all messages are done. A failure only produces a warning
        // asking for a manual clear, so the method still finishes normally.
        using (new Sitecore.SecurityModel.SecurityDisabler())
        {
          Sitecore.Caching.CacheManager.ClearAllCaches();
        }
      }
      catch (Exception ex)
      {
        MessageProxy.WriteMessage(new LogMessage(string.Format("Warn: Failed to clear cache. Please, do it manually by visiting the page <your_host>/sitecore/admin/cache.aspx"), Level.Warning));
        Logging.LogError(ex);
      }

      MessageProxy.WriteMessage(new LogMessage("The assigning of contact lists to the messages ended"));
    }

    /// <summary>
    /// Converts a role at most once per name: null roles and names already in the map are skipped,
    /// so the first conversion of a name wins.
    /// </summary>
    private void ConvertAndCache(Role role, Dictionary<string, ContactList> roleToContactList)
    {
      if (role == null || roleToContactList.ContainsKey(role.Name))
      {
        return;
      }

      ContactList contactList = this.ConvertRoleToList(role);
      roleToContactList.Add(role.Name, contactList);
    }

    private ContactList ConvertRoleToList(Role role)
    {
      // The list is named after the role's display name, while the map key and the user lookup use
      // role.Name.
      ContactList contactList = this.CreateContactList(role.DisplayName);

      // Each user in the role is looked up as a contact by profile email; a user without an email
      // or a matching contact is left out, as the identifier step leaves such users.
      this.listManager.AssociateContacts(contactList, 
        this.roleRepository.GetUsersInRole(role.Name)
          .Select(c => this.contactRepository.LoadContactReadOnly(Factory.GetContactFromName(c).Profile.Email))
          .Where(u => u != null)
          .Select(u => new ContactData() { ContactId = u.ContactId, Identifier = u.Identifiers.Identifier }));

      return contactList;
    }

    /// <summary>
    /// Asserts the name is not null, creates a list of type 'Contact list', and releases any lock
    /// the manager returns for it so the new list is not left locked.
    /// </summary>
    private ContactList CreateContactList(string roleName)
    {
      Sitecore.Diagnostics.Assert.IsNotNull(roleName, "roleName");

      var contactList = new ContactList { Name = roleName, Type = "Contact list"};

      this.listManager.Create(contactList);
      Sitecore.ListManagement.ILockContext lockContext = listManager.GetLock(contactList);
      if (lockContext != null)
      {
        listManager.Unlock(lockContext);
      }

      return contactList;
    }

    #endregion
  }
}
