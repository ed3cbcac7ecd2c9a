/*
 * Checks the text that DirectBuildBlock.ToString writes. Each block sits between $begin 'name' and
 * $end 'name', with one extra tab of indent for each level of nesting. Strings are single-quoted
 * with quotes and backslashes escaped, while numbers and booleans are written bare. Lists,
 * dictionaries and nested blocks each have their own form, and null values, verbatim multi-line
 * values and MarshalUtil's string-list block are covered too.
 */
using System;
using System.Collections.Generic;
using Melmedex.Prireza.CoreDotNet.IO;
using Melmedex.Prireza.CoreDotNet.Util;
using Xunit;

namespace Melmedex.Prireza.CoreDotNet.Tests
{
    /// <summary>
    /// One test installs a RecordingLogger into the static Logger, so this class shares a
    /// collection with the other tests that do so and does not run alongside them.
    /// </summary>
    [Collection("Static services")]
    public class BlockTests
    {
        /// <summary>
        /// The expected text puts Environment.NewLine after every line, the last one included, so
        /// the comparison holds on any platform.
        /// </summary>
        private static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        [Fact]
        public void WritesBlockText()
        {
            var inner = new DirectBuildBlock("inner");
            inner.Add("u", 5u);
            inner.AddStringList("names", new[] { "a", "b" });
            var item = new DirectBuildBlock("item");
            item.Add("n", 2);
            var root = new DirectBuildBlock("root");
            // The value is it's a\b, and the expected output escapes both the quote and the
            // backslash, giving 'it\'s a\\b'.
            root.Add("s", "it's a\\b");
            root.Add("flag", true);
            root.Add("x", 1.5);
            root.Add(inner);
            root.AddDictionary("map", new Dictionary<string, double> { { "k", 0.5 } });
            // The list holds a null entry, but only "item" appears inside the "items" block.
            root.AddList("items", new List<DirectBuildBlock> { item, null });
            root.AddObjectList("mixed", new object[] { 1, "t" });

            Assert.Equal(Lines(
                "$begin 'root'",
                "\ts='it\\'s a\\\\b'",
                "\tflag=true",
                "\tx=1.5",
                "\t$begin 'inner'",
                "\t\tu=5",
                "\t\tnames('a','b')",
                "\t$end 'inner'",
                "\tmap('k'='0.5')",
                "\t$begin 'items'",
                "\t\t$begin 'item'",
                "\t\t\tn=2",
                "\t\t$end 'item'",
                "\t$end 'items'",
                "\tmixed(1,'t')",
                "$end 'root'"), root.ToString());
        }

        [Fact]
        public void NullValueIsWrittenEmptyAndLogged()
        {
            using (var log = RecordingLogger.Install())
            {
                var block = new DirectBuildBlock("b");
                // The null is written as '' and yields exactly one log entry, at level 2.
                block.Add("empty", null);
                Assert.Equal(Lines("$begin 'b'", "\tempty=''", "$end 'b'"), block.ToString());
                Assert.Equal(2, Assert.Single(log.Entries).Level);
            }
        }

        [Fact]
        public void MultiLineValueIsWrittenVerbatim()
        {
            // The input mixes CRLF and a bare LF. The result turns every line break into CRLF and
            // adds a space inside each marker.
            string text = BlockUtil.ModifyStrWith_LF_toVerbatimStr("a\r\nb\nc");
            Assert.Equal("$begin_cdata$ a\r\nb\r\nc $end_cdata$", text);
            var block = new DirectBuildBlock("b");
            block.Add("text", text);
            // A verbatim value goes after the = with no quotes around it.
            Assert.Equal(Lines("$begin 'b'", "\ttext=" + text, "$end 'b'"), block.ToString());

            bool wasModified;
            // A lone CR is left untouched and wasModified stays false, so only a bare LF counts as
            // a change.
            Assert.Equal("a\rb", BlockUtil.ChangeLFtoCRLF("a\rb", out wasModified));
            Assert.False(wasModified);
        }

        [Fact]
        public void StringListAsBlockText()
        {
            // The strings are written under key "strings" inside a block named "block".
            Assert.Equal(Lines("$begin 'block'", "\tstrings('one','two')", "$end 'block'"),
                         MarshalUtil.ToCBlockString(new[] { "one", "two" }));
        }
    }
}
