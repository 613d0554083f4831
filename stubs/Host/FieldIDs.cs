// Stand-in for the IDs of the CMS host's standard fields.
using Sitecore.Data;

namespace Sitecore
{
    public static class FieldIDs
    {
        public static readonly ID Updated = new ID("{D9CF14B1-FA16-4BA6-9288-E8A174D4D522}");
        public static readonly ID LayoutField = new ID("{F1A1FE9E-A60C-4DDB-A3A0-BB5B29FE732E}");
    }
}
