/*
 * Checks the JSON helpers: how a Message serializes, two converters applied by attribute to the
 * properties of a private Holder type, and how the ParseJson extension handles input that is not
 * JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Sitecore.Serialization;
using Sitecore.Web.UI;
using Sitecore.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    public class JsonTests
    {
        private class Holder
        {
            [JsonConverter(typeof(KeyValuePairArrayConverter))]
            public IDictionary<string, object> Pairs { get; set; }

            [JsonConverter(typeof(LowerStringEnumConverter))]
            public DialogResult Result { get; set; }
        }

        [Fact]
        public void MessagesWriteLowerCaseTypesAndOnlyAFalseSticky()
        {
            // When Sticky is left unset the key is left out. Set to false, it is written.
            Assert.Equal("{\"text\":\"Saved\",\"type\":\"warning\"}", new Message("Saved") { Type = MessageType.Warning }.ToJson());
            Assert.Equal("{\"text\":\"Saved\",\"type\":\"info\",\"sticky\":false}", new Message("Saved") { Type = MessageType.Info, Sticky = false }.ToJson());
        }

        [Fact]
        public void ConvertersWritePairsAndLowerCaseEnums()
        {
            Assert.Equal("{\"Pairs\":[[\"Title\",5]],\"Result\":\"yes\"}", new Holder { Pairs = new Dictionary<string, object> { { "Title", 5 } }, Result = DialogResult.Yes }.ToJson());
            // An empty dictionary becomes an empty array. The value 9 is not a named DialogResult,
            // so it is written as a number instead of a lower-case name.
            Assert.Equal("{\"Pairs\":[],\"Result\":9}", new Holder { Pairs = new Dictionary<string, object>(), Result = (DialogResult)9 }.ToJson());
        }

        [Fact]
        public void ParseJsonSwallowsErrorsUnlessAsked()
        {
            Assert.Equal(new[] { "a", "b" }, "[\"a\",\"b\"]".ParseJson<string[]>());
            // By default bad input gives null. Passing true lets the JsonReaderException through.
            Assert.Null("not json".ParseJson<string[]>());
            Assert.Throws<JsonReaderException>(() => "not json".ParseJson<string[]>(true));
        }
    }
}
