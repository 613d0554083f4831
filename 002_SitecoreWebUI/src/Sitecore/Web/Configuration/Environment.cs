using System.Web;

namespace Sitecore.Web.Configuration
{
  public static class Environment
  {
    /// <summary>
    /// "debug" when the application compiles in debug mode, else "release"; the client script
    /// files are named after it.
    /// </summary>
    public static string ConfigurationMode
    {
      get
      {
        return HttpContext.Current != null && HttpContext.Current.IsDebuggingEnabled ? "debug" : "release";
      }
    }
  }
}
