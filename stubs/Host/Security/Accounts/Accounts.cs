// Stand-in for the CMS host's users and roles, kept as items under /sitecore/security of the
// master database: a "User" item has Email and Roles ('|'-separated role names) fields, a "Role"
// item a Display Name field.
using System.Linq;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Text;

namespace Sitecore.Security.Accounts
{
    public class User
    {
        private User(string name, string email)
        {
            Name = name;
            Profile = new UserProfile { Email = email };
        }

        public string Name { get; private set; }

        public UserProfile Profile { get; private set; }

        public static User FromName(string userName, bool isAuthenticated)
        {
            Item item = Account("User", userName);
            return item == null ? null : new User(userName, item["Email"]);
        }

        public bool IsInRole(string roleName)
        {
            return new ListString(Account("User", Name)["Roles"]).Contains(roleName);
        }

        internal static Item Account(string template, string name)
        {
            return Factory.GetDatabase("master").SelectItems("/sitecore/security//*[@@templatename='" + template + "']").FirstOrDefault(i => i.Name == name);
        }
    }

    public class UserProfile
    {
        public string Email { get; set; }
    }

    public class Role
    {
        private Role(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// The role named, or null where no such role exists.
        /// </summary>
        public static Role FromName(string roleName)
        {
            Item item = User.Account("Role", roleName);
            return item == null ? null : new Role(roleName, item["Display Name"]);
        }
    }
}
