/*
 * Control that hosts a web-forms validator and reports the given page, or the current page if none
 * was given, as its naming container.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Web.UI;
    using Sitecore.Web;

    internal class BaseValidatorHolder : Control
  {
    public BaseValidatorHolder(Page page)
    {
      this.page = page;
    }

    public override Control NamingContainer
    {
      get
      {
        return this.page ?? WebUtil.CurrentPage;
      }
    }

    private readonly Page page;
  }
}
