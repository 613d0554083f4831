// Stand-in for the CMS host's translation dictionary; the stand-in has no dictionary entries, so a
// text is its own translation, as in the host for a text that has none.
namespace Sitecore.Globalization
{
    public static class Translate
    {
        public static string Text(string key)
        {
            return key;
        }
    }
}
