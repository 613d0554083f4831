// Stand-in for the email module's old target audiences: items of the "Target Audience" template
// whose role fields hold '|'-separated role names, below their manager root.
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Security.Accounts;
using Sitecore.Text;

namespace Sitecore.Modules.EmailCampaign
{
    public class TargetAudienceRepository
    {
        /// <summary>
        /// The target audience of that ID, or null where there is none.
        /// </summary>
        public TargetAudience GetTargetAudience(string id)
        {
            Item item = ID.IsID(id) ? new ItemUtilExt().GetItem(new ID(id)) : null;
            return item != null && item.TemplateName == "Target Audience" ? new TargetAudience(item) : null;
        }
    }

    public class TargetAudience
    {
        public TargetAudience(Item item)
        {
            InnerItem = item;
        }

        public Item InnerItem { get; private set; }

        public ID ID
        {
            get { return InnerItem.ID; }
        }

        public RoleList OptInList
        {
            get { return new RoleList(InnerItem["Opt-in Role"]); }
        }

        public RoleList OptOutList
        {
            get { return new RoleList(InnerItem["Opt-out Role"]); }
        }

        public RoleList ExtraOptInList
        {
            get { return new RoleList(InnerItem["Extra Opt-in Roles"]); }
        }

        public RoleList ExtraOptOutList
        {
            get { return new RoleList(InnerItem["Extra Opt-out Roles"]); }
        }

        public ManagerRoot ManagerRoot
        {
            get
            {
                Item root = InnerItem.Parent;
                while (root != null && root.TemplateName != "Manager Root")
                    root = root.Parent;
                return root == null ? null : new ManagerRoot(root);
            }
        }
    }

    /// <summary>
    /// The existing roles of those named.
    /// </summary>
    public class RoleList
    {
        public RoleList(string roleNames)
        {
            Roles = new ListString(roleNames).Select(Role.FromName).Where(role => role != null).ToList();
        }

        public List<Role> Roles { get; private set; }
    }

    public class ManagerRoot
    {
        public ManagerRoot(Item item)
        {
            InnerItem = item;
        }

        public Item InnerItem { get; private set; }
    }
}
