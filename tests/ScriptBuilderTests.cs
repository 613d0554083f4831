/*
 * Checks the fluent ScriptBuilder: the jQuery-style text built from selector, method, argument and
 * option calls, arrays of objects, wrapping in required modules, and the InvalidOperationException
 * thrown for calls made in the wrong state.
 */
using System;
using Sitecore.Web.UI;
using Xunit;

namespace Tests
{
    public class ScriptBuilderTests
    {
        [Fact]
        public void ChainsSelectorMethodsArgumentsAndOptions()
        {
            var script = new ScriptBuilder()
                .Selector("#{0}", "grid")
                .Method("grid")
                .Option("page", 2, v => v != 1)
                .Option("sord", "asc", v => v != "asc")
                .Option("data", "[1,2]", null, true)
                .Method("send", "notification")
                .Argument("{\"text\":\"hi\"}", false)
                .Method("bind")
                .Argument("close")
                .FunctionArgument("go(a)", "e", "a");

            Assert.Equal("$(\"#grid\").grid({\"page\":2,\"data\":[1,2]}).notification(\"send\",{\"text\":\"hi\"}).bind(\"close\",function(e,a){go(a)})", script.ToString());
        }

        [Fact]
        public void ArraysHoldOneObjectPerElement()
        {
            // With a null selector the output starts straight at the array. Each element gets an
            // object holding its name option.
            var script = new ScriptBuilder(null).StartArray()
                .ForEach(new[] { "a", "b" }, (b, s) => b.Argument(null, false).Option("name", s))
                .EndArray();

            Assert.Equal("[{\"name\":\"a\"},{\"name\":\"b\"}]", script.ToString());
        }

        [Fact]
        public void RequiredModulesWrapTheScript()
        {
            // Selector() with no arguments gives a bare $. Require wraps the whole script in a
            // require callback.
            string script = new ScriptBuilder().Require("sc.popupdialog").Selector().Method("confirm").Argument("Sure?").ToString();

            Assert.Equal("require([\"sc.popupdialog\"],function(){$.confirm(\"Sure?\")})", script);
        }

        [Fact]
        public void CallsOutOfStateAreRefused()
        {
            // An option before any method, an argument right after a selector, and a method with
            // no selector each throw.
            Assert.Throws<InvalidOperationException>(() => new ScriptBuilder().Option("a", 1));
            Assert.Throws<InvalidOperationException>(() => new ScriptBuilder().Selector("#x").Argument(1));
            Assert.Throws<InvalidOperationException>(() => new ScriptBuilder().Method("x"));
        }
    }
}
