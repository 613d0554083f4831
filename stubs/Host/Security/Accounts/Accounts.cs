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
        internal static readonly User Anonymous = new User("extranet\\Anonymous", string.Empty) { IsAuthenticated = false };

        private User(string name, string email)
        {
            Name = name;
            Profile = new UserProfile { Email = email, Culture = System.Globalization.CultureInfo.CurrentCulture };
            IsAuthenticated = true;
        }

        public string Name { get; private set; }

        public bool IsAuthenticated { get; private set; }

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

        public System.Globalization.CultureInfo Culture { get; set; }
    }

    /// <summary>
    /// Makes the user the context user until the scope is disposed.
    /// </summary>
    public class UserSwitcher : System.IDisposable
    {
        private readonly User previous = Context.User;

        public UserSwitcher(User user)
        {
            Context.User = user ?? User.Anonymous;
        }

        public void Dispose()
        {
            Context.User = previous;
        }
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
