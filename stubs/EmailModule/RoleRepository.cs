// Stand-in for the email module's role repository over the host's users and roles.
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.Modules.EmailCampaign
{
    public interface IRoleRepository
    {
        IEnumerable<string> GetUsersInRole(string roleName);
    }

    internal class AspRoleRepository : IRoleRepository
    {
        public IEnumerable<string> GetUsersInRole(string roleName)
        {
            return Configuration.Factory.GetDatabase("master").SelectItems("/sitecore/security//*[@@templatename='User']")
                .Select(user => Security.Accounts.User.FromName(user.Name, true))
                .Where(user => user.IsInRole(roleName))
                .Select(user => user.Name)
                .ToList();
        }
    }
}
