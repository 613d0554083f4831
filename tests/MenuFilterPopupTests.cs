/*
 * Drives menus and actions, the filter builder and its serializers, popups and the A/B test
 * control of the example page, restoring content before each test. Post makes a normal postback
 * with __EVENTARGUMENT set to the given argument, followed by any extra form fields. Filter is a
 * nested JSON predicate. It is posted as the filter builder's value and also parsed straight into
 * Predicate objects to test the round trip.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Sitecore.Serialization;
using Sitecore.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Menus and actions, the filter builder and its serializers, popups and A/B tests, through the
    /// example page.
    /// </summary>
    [Collection("example site")]
    public class MenuFilterPopupTests
    {
        /// <summary>
        /// Terms alternate with clause words, and a nested array is a sub-predicate. Read as: Title
        /// contains "chair", and (Name equals "Armchair" or Category not equal "Tables").
        /// </summary>
        private const string Filter = "[{\"name\":\"Title\",\"values\":[\"chair\"],\"op\":\"contains\"},\"and\",[{\"name\":\"Name\",\"values\":[\"Armchair\"],\"op\":\"equals\"},\"or\",{\"name\":\"Category\",\"values\":[\"Tables\"],\"op\":\"notequals\"}]]";
        private readonly ExampleSite site;

        public MenuFilterPopupTests(ExampleSite site)
        {
            this.site = site;
            site.RestoreContent();
        }

        private string Post(string target, string argument, params string[] fields)
        {
            return site.PostBack(target, false, new[] { "__EVENTARGUMENT", argument }.Concat(fields).ToArray()).Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void MenusRenderAndAnActionRunsItsCommand()
        {
            string page = Post("Save", "");

            Assert.Contains("$(\"#Navigation\").speakmenu({\"data\":{\"Title\":\"Go to\",\"Items\":[{\"state\":1,\"url\":\"/Default.aspx\"", page);
            Assert.Contains("{\"state\":1,\"url\":\"\",\"accessKey\":\"\",\"attr\":[],\"group\":\"\",\"icon\":\"\",\"title\":\"Archive\",\"tooltip\":\"\",\"inlinespinnercontainer\":\"ProductActions\",\"name\":\"ProductActions$archive$\"", page);
            // An argument of "command:" plus an action's name runs that action's command.
            Assert.Contains("<span id=\"ActionResult\">Archived for season</span>", Post("ProductActions", "command:ProductActions$archive$"));
        }

        [Fact]
        public void ContextSwitcherKeepsTheUsersChoice()
        {
            // Picking Tiles changes the switcher's state. A later plain postback must still show
            // Tiles, with state 3.
            Post("Views", "command:Views$tiles$");

            Assert.Contains("{\"state\":3,\"accessKey\":\"\",\"attr\":[],\"group\":\"\",\"icon\":\"\",\"title\":\"Tiles\"", Post("Save", ""));
        }

        [Fact]
        public void FilterPredicateIsWrittenByEachSerializer()
        {
            // The "change" argument makes the filter builder render the posted predicate through
            // each serializer. The output is HTML-encoded.
            string page = Post("ProductFilter", "change", "ProductFilter$filter", Filter);

            Assert.Contains("\"dateFormat\":\"yy-mm-dd\"", page);
            // Name maps to @@name in both query forms. Contains becomes contains() in the query
            // form, = '%chair%' in the fast form and LIKE in the objects form, where not-equal is
            // written as <>.
            Assert.Contains("query: (contains(@Title, &#39;chair&#39;) and ((@@name = &#39;Armchair&#39;) or @Category != &#39;Tables&#39;))", page);
            Assert.Contains("fast: (@Title = &#39;%chair%&#39; and ((@@name = &#39;Armchair&#39;) or @Category != &#39;Tables&#39;))", page);
            Assert.Contains("objects: (Title LIKE &#39;%chair%&#39; and (Name = &#39;Armchair&#39; or Category &lt;&gt; &#39;Tables&#39;))", page);
        }

        [Fact]
        public void SavedUserPredicateComesBackWithTheFilters()
        {
            // "save:0:Chairs" saves the predicate under the title Chairs. An empty argument then
            // returns the columns and saved predicates as JSON.
            Post("ProductFilter", "save:0:Chairs", "ProductFilter$filter", Filter);
            var filters = JObject.Parse(Post("ProductFilter", ""));

            Assert.Equal(new[] { "Title", "Name", "Category" }, filters["columns"].Select(c => (string)c["name"]));
            Assert.Equal("Chairs", (string)filters["predicates"][0]["title"]);
            Assert.Equal(Filter, filters["predicates"][0]["exps"].ToString(Newtonsoft.Json.Formatting.None));
            // "remove:0" deletes the first saved predicate again, leaving the list empty.
            Post("ProductFilter", "remove:0");
            Assert.Empty(JObject.Parse(Post("ProductFilter", ""))["predicates"]);
        }

        [Fact]
        public void PredicatesAndClausesRoundTripThroughJson()
        {
            // Terms[0] is an argument, Terms[1] the "and" clause and Terms[2] the nested
            // predicate. Writing the predicate back must reproduce Filter exactly.
            var predicate = Filter.ParseJson<Predicate>(true);

            Assert.Equal(ClauseType.And, ((Clause)predicate.Terms[1]).Value);
            Assert.Equal("Armchair", ((Argument)((Predicate)predicate.Terms[2]).Terms[0]).Values[0]);
            Assert.Equal(Filter, predicate.ToJson());
            // An empty predicate serializes to an empty query string.
            Assert.Equal("", new SitecoreQueryPredicateSerializer().Serialize("[]".ParseJson<Predicate>()));
        }

        [Fact]
        public void PopupLinksToItsPageThatRendersInTheMasterPage()
        {
            string page = Post("Save", "");
            // Requested on its own, the popup page renders inside the master page, hence the
            // ctl00_ prefixes.
            string popup = site.Get("/PopupExample.aspx");

            Assert.Contains("<a id=\"DetailsPopup\" class=\"popup\" href=\"/PopupExample.aspx\" name=\"DetailsPopup\">Details</a>", page);
            Assert.Contains("$(\"#DetailsPopup\").popupdialog();", page);
            Assert.Contains("<span id=\"ctl00_BackLabel\">Back</span>", popup);
            Assert.Contains("Product details", popup);
            Assert.Contains("<div id=\"ctl00_PopupContent\" class=\"popup-content\">", popup);
        }

        [Fact]
        public void PopupOpensWithItsParametersAndItsAnswerComesBack()
        {
            string asked = Post("Pick", "");
            // Takes the handle from the popup link in the Pick response. Opening the popup with
            // that handle shows the passed product, Armchair.
            string handle = System.Text.RegularExpressions.Regex.Match(asked, "PopupExample.aspx\\?hdl=(\\w+)").Groups[1].Value;
            string popupPath = "/PopupExample.aspx?hdl=" + handle;
            string popup = site.Get(popupPath);

            Assert.Contains(".prependTo($('form')).popupdialog().bind(\"popupdialogclose\",function(e,a){", asked);
            Assert.Contains("<span id=\"ctl00_content_Product\">Armchair</span>", popup);
            // Pressing Choose in the popup as a JSON request returns the popup's markup and a
            // script that triggers popupdialogclose with the result.
            var chosen = JObject.Parse(site.PostBack(ExampleSite.Root + popupPath, popup, "ctl00$buttons$Choose", true).Content.ReadAsStringAsync().Result);
            Assert.StartsWith("<div id=\"ctl00_Popup\" class=\"popup\">", (string)chosen["controls"]["ctl00_Popup"]);
            Assert.Contains("$(\"#ctl00_popupForm\").trigger(\"popupdialogclose\",{\"result\":\"Oak\",\"updated\":false});", chosen["scripts"].Values<string>());
            // The opener gets the result back in __POPUPRESULT and shows it in the status.
            Assert.Contains("<span id=\"Status\">Picked Oak</span>", Post("Pick", "", "__POPUPRESULT", "Oak"));
        }

        [Fact]
        public void AbTestShowsAVariantPerTestValue()
        {
            string page = Post("Save", "");

            // The test shows one fieldset per variant, numbered by display-index, each followed by
            // its variant's value.
            Assert.Contains("sc_itemid={E0000000-0000-0000-0000-000000000011}", page);
            Assert.Contains("<fieldset class='abn-item' display-index='0'><legend><span class='p-title'><span></span></span></legend><div>", page);
            Assert.Contains("</fieldset><span class=\"variant\">Seating</span><fieldset class='abn-item' display-index='1'>", page);
            Assert.Contains("<span class=\"variant\">Tables</span>", page);
        }
    }
}
