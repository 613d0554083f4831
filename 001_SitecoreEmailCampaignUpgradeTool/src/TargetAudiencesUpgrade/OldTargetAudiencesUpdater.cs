/*
 * Rewrites the target-audience references stored in one source's items so that they point to the
 * new contact lists. For each item, Update reads the subscribe and unsubscribe parameters. It maps
 * every old target-audience ID through its first opt-in or opt-out role to a ContactList from the
 * supplied map, writes the formatted list IDs to the target parameter names, and records the
 * distinct manager roots of those audiences. The first recorded root's ID is then stored and the
 * parameters are saved. A failing item is logged and the loop moves on to the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.EmailCampaign.UpgradeTool.UI;
using Sitecore.ListManagement.ContentSearch.Model;
using Sitecore.Modules.EmailCampaign;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Text;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public class OldTargetAudiencesUpdater
    {
        /// <summary>
        /// Receives progress lines; every warning and error raised here is also written to the log.
        /// </summary>
        private readonly MessageProxy messageProxy;

        public OldTargetAudiencesUpdater(MessageProxy messageProxy)
        {
            this.messageProxy = messageProxy;
        }

        /// <summary>
        /// Both correction calls share managerRoots, so roots found through the subscribe and
        /// unsubscribe lists are merged and de-duplicated by item ID. Example: subscribe audiences
        /// A and B under roots R1 and R2, plus an unsubscribe audience C under R1, give two roots,
        /// an INFO message, and R1 stored.
        /// </summary>
        public void Update(Dictionary<string, ContactList> roleToContactList, IOldTargetAudienceSource oldTargetAudienceSource)
        {
            this.messageProxy.WriteMessage(new LogMessage("The correction of old target audience links started in " + oldTargetAudienceSource));
            foreach (var oldTargetAudienceItem in oldTargetAudienceSource.Items)
            {
                try
                {
                    this.messageProxy.WriteMessage(new LogMessage("..Processing " + oldTargetAudienceItem));
                    var parameters = oldTargetAudienceItem.Parameters;
                    List<ManagerRoot> managerRoots = new List<ManagerRoot>();
                    string newSubscribeList = CorrectSubscribeList(parameters[oldTargetAudienceSource.SubscribeSourceFieldName], roleToContactList, managerRoots, oldTargetAudienceSource);
                    string newUnsubscribeList = CorrectUnsubscribeList(parameters[oldTargetAudienceSource.UnsubscribeSourceFieldName], roleToContactList, managerRoots, oldTargetAudienceSource);
                    // Values are read under the source field names and written under the target
                    // names; an empty source value makes the target an empty string.
                    parameters[oldTargetAudienceSource.SubscribeTargetFieldName] = newSubscribeList;
                    parameters[oldTargetAudienceSource.UnsubscribeTargetFieldName] = newUnsubscribeList;

                    // When no root is found, the root parameter keeps its old value, but the
                    // rewritten lists are still saved.
                    if (managerRoots.Count == 0)
                    {
                        var message = string.Format("WARN: {0}" + " Can't find manager root." +
                                                    " Possible reasons: manager root was removed," +
                                                    " or you dont have enough access rights", oldTargetAudienceItem);
                        this.messageProxy.WriteMessage(new LogMessage(message, Level.Warning));
                        Logging.LogWarn(message);
                    }
                    else if (managerRoots.Count > 1)
                    {
                        var message = string.Format("INFO: {0}" + " There is {1} manager roots. First will be set to the action", oldTargetAudienceItem, managerRoots.Count);
                        this.messageProxy.WriteMessage(new LogMessage(message, Level.Warning));
                        Logging.LogWarn(message);
                        // First means first found: subscribe audiences are checked before
                        // unsubscribe ones, each in list order.
                        parameters[oldTargetAudienceSource.ManagerRootIdFieldName] = oldTargetAudienceSource.FormatRootId(managerRoots.First().InnerItem.ID);
                    }
                    else
                    {
                        parameters[oldTargetAudienceSource.ManagerRootIdFieldName] = oldTargetAudienceSource.FormatRootId(managerRoots.First().InnerItem.ID);
                    }
                    // Saving happens only after every parameter is set, so an exception earlier in
                    // the item leaves it unsaved.
                    oldTargetAudienceItem.SaveParameters(parameters);
                }
                catch (Exception ex)
                {
                    this.messageProxy.WriteMessage(new LogMessage(string.Format("ERROR: {0} Error text: {1}", oldTargetAudienceItem, ex.Message), Level.Error));
                    Logging.LogError(ex);
                }
            }

            this.messageProxy.WriteMessage(new LogMessage("The correction of old target audience links actions ended in " + oldTargetAudienceSource));
        }

        /// <summary>
        /// Parses the pipe-separated ID list, keeps one formatted contact-list ID for each audience
        /// that resolves, and joins them again. Example: 'A|B' where B no longer exists returns
        /// only A's list ID, with a warning for B.
        /// </summary>
        private string CorrectSubscribeList(string subscStr, Dictionary<string, ContactList> roleToContactList, List<ManagerRoot> managerRoots, IOldTargetAudienceSource oldTargetAudienceSource)
        {

            if (string.IsNullOrEmpty(subscStr))
            {
                return string.Empty;
            }

            var ids = new ListString(subscStr);
            // An input that parses to no entries also yields an empty string.
            if (ids.Count == 0)
            {
                return string.Empty;
            }

            var correctSubscrList = new ListString();
            foreach (var targetAudienceId in ids)
            {
                // Each ID is fetched from the target audience repository; missing, role-less or
                // unmapped audiences are reported and skipped, adding neither a list nor a root.
                var targetAudience = Factory.Instance.GetTargetAudienceRepository().GetTargetAudience(targetAudienceId);
                if (targetAudience == null)
                {
                    var message = string.Format("WARN: TargetAudience ID: {0} Can't create or find target audience" +
                                                " with this id. Possible reasons: target audience was removed," +
                                                " or you dont have enough access rights", targetAudienceId);
                    this.messageProxy.WriteMessage(new LogMessage(message, Level.Warning));
                    Logging.LogWarn(message);
                    continue;
                }

                if (targetAudience.OptInList == null || targetAudience.OptInList.Roles.Count == 0)
                {
                    var message = string.Format("WARN: TargetAudience ID: {0} Target" +
                                                " audience doesn't contain opt in list. Can't convert to ContactList." +
                                                " Possible reasons: target audience was created manually and field opt in" +
                                                " list hasn't been set", targetAudience.ID);
                    this.messageProxy.WriteMessage(new LogMessage(message, Level.Warning));
                    Logging.LogWarn(message);
                    continue;
                }

                // Only the first opt-in role counts, the same rule used when messages get their
                // default included list.
                var role = targetAudience.OptInList.Roles.First().Name;
                ContactList contactList;
                if (!roleToContactList.TryGetValue(role, out contactList))
                {
                    var message = string.Format("ERROR: TargetAudience ID: {0}" +
                                                " Can't associate TargetAudience role {1} with the list." +
                                                " Association not found", targetAudience.ID, role);
                    this.messageProxy.WriteMessage(new LogMessage(message, Level.Error));
                    Logging.LogWarn(message);
                    continue;
                }

                correctSubscrList.Add(oldTargetAudienceSource.FormatListId(contactList.Id));
                // A root is added only if no recorded root has the same item ID.
                if (managerRoots.All(m => m.InnerItem.ID != targetAudience.ManagerRoot.InnerItem.ID))
                {
                    managerRoots.Add(targetAudience.ManagerRoot);
                }
            }
             
            // ToString joins the kept IDs with the ListString separator.
            return correctSubscrList.ToString();
        }

        /// <summary>
        /// Follows the same steps as CorrectSubscribeList but uses each audience's opt-out list;
        /// its output goes to the unsubscribe target field.
        /// </summary>
        private string CorrectUnsubscribeList(string subscStr, Dictionary<string, ContactList> roleToContactList, List<ManagerRoot> managerRoots, IOldTargetAudienceSource oldTargetAudienceSource)
        {
            if (string.IsNullOrEmpty(subscStr))
            {
                return string.Empty;
            }

            var ids = new ListString(subscStr);
            if (ids.Count == 0)
            {
                return string.Empty;
            }

            var correctSubscrList = new ListString();
            foreach (var targetAudienceId in ids)
            {
                var targetAudience = Factory.Instance.GetTargetAudienceRepository().GetTargetAudience(targetAudienceId);
                if (targetAudience == null)
                {
                    var message = string.Format("WARN: TargetAudience ID: {0} Can't create or find target audience" +
                                                " with this id.  Possible reasons: target audience was removed," +
                                                " or you dont have enough access rights", targetAudienceId);
                    this.messageProxy.WriteMessage(new LogMessage(message, Level.Warning));
                    Logging.LogWarn(message);
                    continue;
                }

                if (targetAudience.OptOutList == null || targetAudience.OptOutList.Roles.Count == 0)
                {
                    var message = string.Format("WARN: TargetAudience ID: {0} Target audience doesn't contain opt out list." +
                                                " Can't convert to ContactList. Possible reasons: target audience was created" +
                                                " manually and field opt out list hasn't been set", targetAudience.ID);
                    this.messageProxy.WriteMessage(new LogMessage(message, Level.Warning));
                    Logging.LogWarn(message);
                    continue;
                }

                // Only the first opt-out role is used.
                var role = targetAudience.OptOutList.Roles.First().Name;
                ContactList contactList;
                if (!roleToContactList.TryGetValue(role, out contactList))
                {
                    var message = string.Format("ERROR: TargetAudience ID: {0} Can't associate TargetAudience role {1} with the list. Association not found", targetAudience.ID, role);
                    this.messageProxy.WriteMessage(new LogMessage(message, Level.Error));
                    Logging.LogWarn(message);
                    continue;
                }

                correctSubscrList.Add(oldTargetAudienceSource.FormatListId(contactList.Id));
                // Adds to the same shared root list that the subscribe pass filled.
                if (managerRoots.All(m => m.InnerItem.ID != targetAudience.ManagerRoot.InnerItem.ID))
                {
                    managerRoots.Add(targetAudience.ManagerRoot);
                }
            }

            return correctSubscrList.ToString();
        }
    }
}
