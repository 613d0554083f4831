/*
 * Drives the example's FieldEditor over the Armchair product item in read mode, in edit mode and
 * when saving, through the shared example site. The constructor restores the site's content, and
 * xUnit builds a new instance for each test, so every test starts from the same item. SaveEdited
 * opens edit mode, checks that the editable inputs rendered, and posts the save event from that
 * edit page with the given fields. Field then reads the stored value back out of the content XML.
 * ModelBinderTests, in the "upgrade site" collection, checks how a binder is chosen and how
 * binders copy a hashtable of values onto a model.
 */
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Sitecore.ComponentModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The example's FieldEditor over a product item, in read mode, in edit mode, and saving.
    /// </summary>
    [Collection("example site")]
    public class FieldEditorTests
    {
        private readonly ExampleSite site;

        public FieldEditorTests(ExampleSite site)
        {
            this.site = site;
            site.RestoreContent();
        }

        private static string Text(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        private string Field(string name)
        {
            // Picks the one field with this name under the item named Armchair. Single throws if
            // none or several match. The item keeps its name even when its Title field changes.
            return XDocument.Parse(site.Content).Descendants("field").Single(f => (string)f.Attribute("name") == name && f.Parent.Attribute("name").Value == "Armchair").Value;
        }

        private string SaveEdited(params string[] fields)
        {
            // The edit page is requested first and then passed as the page text of the save
            // postback, so the save is posted from that edit page.
            string editing = Text(site.PostBack("EditProduct"));
            Assert.Contains("<input type=\"text\" value=\"Armchair\" name=\"ProductEditor$Title\"", editing);
            Assert.Contains("scClientID = 'ProductEditor_Description_0'", editing);
            return Text(site.PostBack(ExampleSite.Url, editing, "SaveProduct", false, fields));
        }

        [Fact]
        public void EditedFieldsAreSavedToTheItemThroughTheFieldControls()
        {
            string reading = Text(site.PostBack("Save"));
            Assert.Contains("<div class='editor-ro editor-ro-fieldreadtemplate'>Seating</div><span class=\"title\">Category</span>", reading);
            Assert.Contains("<div class='editor-ro editor-ro-fieldreadtemplate'>Matte</div><span class=\"title\">Finish</span>", reading);

            // The posted names follow each field control's inner inputs, such as $ctl00,
            // DropDownList_Name or $tree$selected. Photo is not posted, yet it is listed as saved
            // and keeps its stored image value.
            string saved = SaveEdited(
                "ProductEditor$Title", "Lounge <script>chair</script>",
                "ProductEditor$Description$ctl00", "<p>Deeper</p>",
                "ProductEditor$Available", "04/15/2025",
                "ProductEditor$Category$DropDownList_Name", "Tables",
                "ProductEditor$ctl24$Materials", "{E0000000-0000-0000-0000-000000000022}",
                "ProductEditor$Updated", "04/16/2025 10:15",
                "ProductEditor$Opens", "10:30",
                "ProductEditor$Finish$ctl00", "Gloss",
                "ProductEditor$Section$tree$selected", "{E0000000-0000-0000-0000-000000000005}");

            Assert.Contains("<span id=\"EditorStatus\">Saved Title, Description, Available, Category, Materials, Updated, Opens, Finish, Photo, Section</span>", saved);
            // The read view HTML-encodes the new title, while the item stores the raw text
            // (checked next).
            Assert.Contains("<div class='editor-ro editor-ro-fieldreadtemplate'>Lounge &lt;script&gt;chair&lt;/script&gt;</div><span class=\"title\">Title</span>", site.Get("/Default.aspx"));
            Assert.Equal("Lounge <script>chair</script>", Field("Title"));
            Assert.Equal("<p>Deeper</p>", Field("Description"));
            // Dates are stored in yyyyMMddTHHmmss form, so a date with no time gets a time of all
            // zeros. The time-only Opens field is stored as HH:mm:ss.
            Assert.Equal("20250415T000000", Field("Available"));
            Assert.Equal("Tables", Field("Category"));
            Assert.Equal("{E0000000-0000-0000-0000-000000000022}", Field("Materials"));
            Assert.Equal("20250416T101500", Field("Updated"));
            Assert.Equal("10:30:00", Field("Opens"));
            Assert.Equal("Gloss", Field("Finish"));
            Assert.Equal("{E0000000-0000-0000-0000-000000000005}", Field("Section"));
            Assert.Equal("<image mediaid=\"{E0000000-0000-0000-0000-000000000071}\" />", Field("Photo"));
        }

        [Fact]
        public void EmptyRequiredFieldIsRefusedWithItsMessage()
        {
            // An empty required Title blocks the whole save. The status stays empty and the stored
            // title is unchanged.
            string refused = SaveEdited("ProductEditor$Title", "", "ProductEditor$Available", "03/01/2025");

            // The message is HTML-encoded twice in the attribute, so its quotes come out as
            // &amp;quot;.
            Assert.Contains("data-val-error=\"Field &amp;quot;Title&amp;quot; must contain a value.\"", refused);
            Assert.Contains("<span id=\"EditorStatus\"></span>", refused);
            Assert.Equal("Armchair", Field("Title"));
        }

        [Fact]
        public void SectionOutsideTheTreeRootIsSaved()
        {
            // The chosen section lies outside the tree's root, yet it is stored as posted.
            string saved = SaveEdited("ProductEditor$Title", "Armchair", "ProductEditor$Available", "03/01/2025", "ProductEditor$Section$tree$selected", "{E0000000-0000-0000-0000-000000000021}");

            Assert.Contains("<span id=\"EditorStatus\">Saved ", saved);
            Assert.Equal("{E0000000-0000-0000-0000-000000000021}", Field("Section"));
        }
    }

    [Collection("upgrade site")]
    public class ModelBinderTests
    {
        /// <summary>
        /// Item wrapper with one field-backed value, Title, read through the indexer, and one plain
        /// property, Stock.
        /// </summary>
        private class Product : Sitecore.Data.Items.CustomItem
        {
            public Product(Sitecore.Data.Items.Item item) : base(item)
            {
            }

            public int Stock { get; set; }
        }

        [BindModel(typeof(ItemModelBinder))]
        private class BoundByAttribute
        {
        }

        private class Plain
        {
            public int Count { get; set; }
        }

        /// <summary>
        /// The attribute wins first, then the item type, and any other type gets the default
        /// binder.
        /// </summary>
        [Fact]
        public void BinderIsChosenByAttributeThenByItemTypeElseDefault()
        {
            var factory = Binder.Current.GetModelBinderFactory();

            Assert.IsType<ItemModelBinder>(factory.GetBinder(typeof(BoundByAttribute)));
            Assert.IsType<ItemModelBinder>(factory.GetBinder(typeof(Sitecore.Data.Items.Item)));
            Assert.IsType<DefaultModelBinder>(factory.GetBinder(typeof(Plain)));
        }

        [Fact]
        public void DefaultBinderConvertsValuesToThePropertyTypes()
        {
            var model = new Plain();
            var binder = new DefaultModelBinder();
            // "7" is converted to the int property. "Missing" has no matching property and is
            // passed over without error.
            binder.BindToModel(model, new System.Collections.Hashtable { { "Count", "7" }, { "Missing", "x" } });

            Assert.Equal(7, model.Count);
            Assert.Equal(7, binder.GetValue(model, "Count"));
        }

        [Fact]
        public void TypedItemBindsItsFieldsToTheItemAndTheRestToItsOwnProperties()
        {
            UpgradeSite.ResetData();
            // A minimal tree with one Product item, Chair, whose only field is Title. It replaces
            // the content file after the reset.
            System.IO.File.WriteAllText(UpgradeSite.ContentFile, "<item id='{11111111-0000-0000-0000-000000000001}' name='sitecore' template='Root'><item id='{C0000000-0000-0000-0000-000000000001}' name='Chair' template='Product'><field id='{C0000000-0000-0000-0000-0000000000F1}' name='Title'>Chair</field></item></item>");
            var product = new Product(Sitecore.Configuration.Factory.GetDatabase("master").GetItem("{C0000000-0000-0000-0000-000000000001}"));
            var binder = Binder.Current.GetModelBinderFactory().GetBinder(typeof(Product));
            // Title matches an item field, so it is written to the item and the content file.
            // Stock has no field, so it goes to the object's own property.
            binder.BindToModel(product, new System.Collections.Hashtable { { "Title", "Armchair" }, { "Stock", "3" } });

            Assert.Equal("Armchair", UpgradeSite.Field(XDocument.Load(UpgradeSite.ContentFile), "Chair", "Title"));
            Assert.Equal("Armchair", product["Title"]);
            Assert.Equal(3, product.Stock);
            Assert.Equal(3, binder.GetValue(product, "Stock"));
        }
    }
}
