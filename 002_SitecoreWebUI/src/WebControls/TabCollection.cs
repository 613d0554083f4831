/*
 * Looks up tabs by Name, returning the first match or null.
 */
using System.Linq;

namespace Sitecore.Web.UI.WebControls
{
	public class TabCollection : ItemCollection<Tab>
	{
		public override Tab this[string name]
		{
			get { return this.FirstOrDefault(t => t.Name == name); }
		}
	}
}
