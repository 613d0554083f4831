/*
 * Tests the library's example page end to end through the shared ExampleSite fixture, posting back
 * to a named event target and reading the raw response. A second argument of true makes a
 * partial-page request, which is answered as JSON with updated control markup under "controls" and
 * startup scripts under "scripts". Without it, the full HTML page comes back. The tests cover
 * status updates, redirects, messages, confirm dialogs, validation attributes, the grid's paged
 * JSON, the rendered data controls and the tree's child-node JSON. All tests share one site
 * instance within the "example site" collection, and xUnit does not run tests of one collection in
 * parallel.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library's partial pages, notifications and message box, through its example page.
    /// </summary>
    [Collection("example site")]
    public class ExampleSiteTests
    {
        /// <summary>
        /// Shared fixture injected by xUnit for the collection, so every test posts to the same
        /// running site.
        /// </summary>
        private readonly ExampleSite site;

        public ExampleSiteTests(ExampleSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// The JSON reply must carry fresh hidden-field values, or the next ordinary postback would
        /// lose the page state.
        /// </summary>
        [Fact]
        public void PartialPageRequestGetsTheUpdatedControlsAndStartupScriptsAsJson()
        {
            var response = site.PostBack("Save", true);
            var json = JObject.Parse(response.Content.ReadAsStringAsync().Result);

            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("<span id=\"Status\">Saved</span>", (string)json["controls"]["Status"]);
            // Event validation travels back as the markup of its hidden input, just like any other
            // updated control.
            Assert.StartsWith("<input value=", (string)json["controls"]["__EVENTVALIDATION"]);
            // At least one startup script must set up the notifications area; other scripts may
            // come before or after it.
            Assert.Contains(json["scripts"], s => ((string)s).StartsWith("$(\"#Notifications\").notification("));

            // Takes the value attribute out of an input's markup. A failed match yields an empty
            // string rather than an exception.
            string Hidden(string id) => Regex.Match((string)json["controls"][id], "value=\"([^\"]*)\"").Groups[1].Value;
            // This posts with no page text and no event target, sending only the two hidden values
            // taken from the JSON reply. The Saved status can only show again if those refreshed
            // values restore the page state.
            string next = site.PostBack(ExampleSite.Url, "", "", false, "__VIEWSTATE", Hidden("__VIEWSTATE"), "__EVENTVALIDATION", Hidden("__EVENTVALIDATION")).Content.ReadAsStringAsync().Result;
            Assert.Contains("<span id=\"Status\">Saved</span>", next);
        }

        [Fact]
        public void NormalPostBackRendersThePage()
        {
            string html = site.PostBack("Save").Content.ReadAsStringAsync().Result;

            Assert.Contains("<span id=\"Status\">Saved</span>", html);
            // A "controls" key in the HTML would mean the normal postback had been answered in the
            // JSON form.
            Assert.DoesNotContain("\"controls\"", html);
        }

        /// <summary>
        /// The same Leave event redirects in two ways, depending on the kind of request.
        /// </summary>
        [Fact]
        public void RedirectDuringJsonRequestComesBackAsScript()
        {
            var response = site.PostBack("Leave", true);

            // A partial-page request cannot follow an HTTP redirect, so it gets 200 and a script
            // that sets window.location instead.
            Assert.Equal(200, (int)response.StatusCode);
            Assert.Equal("{\"scripts\":[\"window.location.href='/Default.aspx?left=1'\"]}", response.Content.ReadAsStringAsync().Result);
            // The same event in a normal postback is a real 302 redirect.
            Assert.Equal(302, (int)site.PostBack("Leave").StatusCode);
        }

        [Fact]
        public void MessagesAreSentToTheFormWithTheirTypes()
        {
            string html = site.PostBack("Notify").Content.ReadAsStringAsync().Result;

            // Each message becomes a triggerHandler call on the form, with its text and its type
            // in lower case, "info" or "warning".
            Assert.Contains("$(\"#MainForm\").triggerHandler(\"messagesend\",{\"text\":\"The list was saved.\",\"type\":\"info\"});", html);
            Assert.Contains("$(\"#MainForm\").triggerHandler(\"messagesend\",{\"text\":\"Two items have no title.\",\"type\":\"warning\"});", html);
            Assert.Contains("alert(\"Messages sent\");", html);
        }

        [Fact]
        public void ConfirmAsksFirstAndActsOnTheAnswer()
        {
            // The first postback only asks. The status stays "Nothing done yet", and the confirm
            // callback posts back to Delete again.
            string asked = site.PostBack("Delete").Content.ReadAsStringAsync().Result;

            Assert.Contains("require([\"sc.popupdialog\"],function(){$.confirm(\"Delete the item?\",{\"yes\":\"Yes\",\"no\":\"No\"}).done(function(v){", asked);
            Assert.Contains("__doPostBack('Delete', '')", asked);
            Assert.Contains("<span id=\"Status\">Nothing done yet</span>", asked);
            // The answer returns in the __CONFIRM field. "Yes" performs the delete, and any other
            // value, even an unrecognised one, keeps the item.
            Assert.Contains("<span id=\"Status\">Deleted</span>", site.PostBack("Delete", false, "__CONFIRM", "Yes").Content.ReadAsStringAsync().Result);
            Assert.Contains("<span id=\"Status\">Kept</span>", site.PostBack("Delete", false, "__CONFIRM", "garbled").Content.ReadAsStringAsync().Result);
        }
    
        [Fact]
        public void FieldsCarryTheirClientRulesAndPostbacksCheckTheValues()
        {
            // An empty title and a quantity of 500 break two rules, so both messages appear,
            // joined by "; " with title first and quantity second.
            string page = site.PostBack("Check", false, "ProductTitle", "", "Quantity", "500").Content.ReadAsStringAsync().Result;

            Assert.Contains("data-val-required=\"Title is required\"", page);
            Assert.Contains("data-val-length=\"Title is at most 20 characters long\" ", page);
            Assert.Contains("data-val-regex-pattern=\"^[A-Z].*\"", page);
            Assert.Contains("data-val-notequal=\"Give the product a name\"", page);
            Assert.Contains("data-val-custom-fn=\"noDigits\"", page);
            Assert.Contains("data-val-range-max=\"100\"", page);
            Assert.Contains("<span id=\"CheckResult\">Title is required; Quantity is between 1 and 100</span>", page);
            // These three cases use a quantity of 5, inside 1 to 100, so only the title decides.
            // "New product" breaks the not-equal rule and "Chair5" breaks the noDigits custom
            // rule. "Chair" passes all of them.
            Assert.Contains("<span id=\"CheckResult\">Give the product a name</span>", site.PostBack("Check", false, "ProductTitle", "New product", "Quantity", "5").Content.ReadAsStringAsync().Result);
            Assert.Contains("<span id=\"CheckResult\">No digits</span>", site.PostBack("Check", false, "ProductTitle", "Chair5", "Quantity", "5").Content.ReadAsStringAsync().Result);
            Assert.Contains("<span id=\"CheckResult\">Valid</span>", site.PostBack("Check", false, "ProductTitle", "Chair", "Quantity", "5").Content.ReadAsStringAsync().Result);
        }
    
        /// <summary>
        /// Asks the Products grid for one page. It sends the page number, the rows per page, the
        /// sort column and the sort order as form fields, then parses the JSON reply.
        /// </summary>
        private JObject GridPage(int page, int rows, string sortColumn, string sortOrder)
        {
            var response = site.PostBack("Products", false, "page", page.ToString(), "rows", rows.ToString(), "sidx", sortColumn, "sord", sortOrder);
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void GridSendsSortedPagesOfSanitisedCells()
        {
            // Sorted descending by Name, two rows per page, so page 1 holds the last two names in
            // ascending order.
            var first = GridPage(1, 2, "Name", "desc");

            Assert.Equal(new[] { "Table", "Shelf" }, first["rows"].Select(r => (string)r["cell"][0]));
            Assert.Equal("<b>Walnut</b>", (string)first["rows"][0]["cell"][1]);
            Assert.Equal("320.00 EUR", (string)first["rows"][0]["cell"][2]);
            // cellclasses lists one CSS class per column. Here the second column of the first row
            // is marked "expensive".
            Assert.Equal("expensive", (string)first["rows"][0]["cellclasses"][1]);
            Assert.Equal(2, (int)first["total"]);
            var second = GridPage(2, 2, "Name", "asc");
            Assert.Equal(new[] { "Lamp", "Shelf" }, second["rows"].Select(r => (string)r["cell"][0]));
            // A row with no cell classes leaves the key out rather than sending an empty list.
            Assert.Null(second["rows"][0]["cellclasses"]);
            // Products_selected is a comma-separated state value. The rendered grid options show
            // only its last part, "Chair", as the selection, with page 0.
            string selected = site.PostBack("Save", false, "Products_selected", "1,,asc,,Chair").Content.ReadAsStringAsync().Result;
            Assert.Contains("\"name\":\"Products\",\"page\":0,\"selected\":\"Chair\",\"rowNum\"", selected);
        }

        /// <summary>
        /// In ascending order the five names are split two per page, so page 3 holds only the
        /// fifth.
        /// </summary>
        [Fact]
        public void GridPagingStopsAtTheLastRecords()
        {
            var last = GridPage(3, 2, "Name", "asc");

            Assert.Equal(new[] { "Table" }, last["rows"].Select(r => (string)r["cell"][0]));
            Assert.Equal(3, (int)last["total"]);
            // A page past the end gives an empty rows array, not an error.
            Assert.Empty(GridPage(4, 2, "Name", "asc")["rows"]);
        }

        [Fact]
        public void DataControlsRenderTheirItems()
        {
            // A plain postback renders the set-up script or markup for each data control: grid,
            // list items, tab strip, progress bar, spinner, image list, fieldset and choice list.
            string page = site.PostBack("Save").Content.ReadAsStringAsync().Result;

            Assert.Contains("$(\"#Products\").grid({\"headertitles\":true,\"name\":\"Products\"", page);
            Assert.Contains("\"colModel\":[{\"name\":\"Name\",\"index\":\"Name\",\"sortable\":true}", page);
            Assert.Contains("{\"Url\":\"\",\"Title\":\"Bench\",\"Icon\":\"\",\"Index\":5}", page);
            Assert.Contains("<li><a href='#'><span>Details</span></a></li><li><a href='#'><span>Stock</span></a></li>", page);
            Assert.Contains("$(\"#Sections\").tabstrip({\"active\":1})", page);
            Assert.Contains("$(\"#Import\").progressbar({\"value\":40,\"showLabel\":true", page);
            Assert.Contains("<span>Catalog</span>", page);
            Assert.Contains("$(\"#Save\").spinner({\"text\":\"Saving\",\"type\":\"global\"", page);
            Assert.Contains("{\"id\":\"Chair\",\"name\":\"Chair\",\"image\":\"/sitecore/shell/themes/standard/Applications/48x48/chair.png\"", page);
            Assert.Contains("<legend><span>More about the catalog</span></legend><div>Prices include tax.</div>", page);
            Assert.Contains("value=\"Bench\" /><label for=\"Choice_4\">Bench</label>", page);
        }
    
        [Fact]
        public void TreeSendsTheChildrenOfANodeWithTheSelectedPathOpen()
        {
            // nodeid names the node whose children are wanted. CatalogTree$selected names the
            // selected node, whose path is opened in the reply.
            string json = site.PostBack("CatalogTree", false, "nodeid", "{E0000000-0000-0000-0000-000000000002}", "CatalogTree$selected", "{E0000000-0000-0000-0000-000000000004}").Content.ReadAsStringAsync().Result;
            var nodes = JArray.Parse(json);

            Assert.Equal(new[] { "Furniture", "Lighting" }, nodes.Select(n => (string)n["data"]["title"]));
            // The first child is open because the selected node lies below it, and that child is
            // marked with the "selected" class.
            Assert.Equal("open", (string)nodes[0]["state"]);
            Assert.Equal("selected", (string)nodes[0]["children"][0]["attr"]["class"]);
            // "none" marks a node sent without children to expand.
            Assert.Equal("none", (string)nodes[1]["state"]);
        }
    }
}
