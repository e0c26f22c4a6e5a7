using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using Evmeto.Common;
using Evmeto.Common.Extensions;
using Evmeto.Common.Helpers;
using Xunit;

namespace Evmeto.Common.Tests
{
    public class EvmetoCommonTests
    {
        private enum State
        {
            [Description("In Progress")] InProgress,
            Closed
        }

        // Route-table style outputs (part 058): empty entries are dropped unless IncludeEmpty keeps their slot;
        // only values holding a quote are quoted.
        [Theory]
        [InlineData(CsvOptions.None, "a,b")]
        [InlineData(CsvOptions.IncludeEmpty, "a,,,b")]
        public void ToCsv_DropsOrKeepsEmptyEntries(CsvOptions options, string expected)
        {
            // Null and "" both count as empty; IncludeEmpty keeps both slots, giving four fields.
            Assert.Equal(expected, new object[] { "a", null, "", "b" }.ToCsv(options));
        }

        [Fact]
        public void ToCsv_QuotesOnlyValuesHoldingQuotes()
        {
            // The comma in "x,y" stays unquoted; only the inner quotes trigger quoting, and they
            // are doubled.
            Assert.Equal("\"say \"\"hi\"\"\",x,y,5", new object[] { "say \"hi\"", "x,y", 5 }.ToCsv());
        }

        [Fact]
        public void FormatWith_UsesInvariantCulture_AndLeavesTextWithoutArgumentsAsIs()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the decimal separator is a comma, so 1.5 would come out as "1,5" if the
            // current culture were used.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("Value 1.5 of x", "Value {0} of {1}".FormatWith(1.5, "x"));
                // A message already formatted (RunbookException formats again with no arguments).
                Assert.Equal("{\"a\": 1}", "{\"a\": 1}".FormatWith());
            }
            finally
            {
                // Restored in finally so later tests on this thread don't run under de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EnumHelper_MapsDescriptionsOrNames()
        {
            Assert.Equal(new[] { "In Progress", "Closed" }, EnumHelper.GetEnumDescriptions(typeof(State)));
            Assert.Equal(State.InProgress, EnumHelper.ParseDescription(typeof(State), "in progress", true));
            // Closed has no Description, so its name is used, case-sensitive here.
            Assert.Equal(State.Closed, EnumHelper.ParseDescription(typeof(State), "Closed", false));
            Assert.Throws<ArgumentException>(() => EnumHelper.ParseDescription(typeof(State), "closed", false));
            // A member with a Description is matched only by it, so its name "InProgress" is
            // rejected even ignoring case.
            Assert.Throws<ArgumentException>(() => EnumHelper.ParseDescription(typeof(State), "InProgress", true));
        }

        // RuntimeValue.As (part 019): blank text gives the type's default, nullable types go through their underlying type.
        [Theory]
        [InlineData(typeof(int), 0, false)]
        [InlineData(typeof(int?), null, true)]
        [InlineData(typeof(string), null, false)]
        public void TypeRules(Type type, object expectedDefault, bool nullable)
        {
            Assert.Equal(expectedDefault, type.GetDefault());
            Assert.Equal(nullable, type.IsNullable());
        }

        [Fact]
        public void RowAndXmlHelpers()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Count", typeof(int));
            var values = table.Rows.Add("x", 3).ToDictionary();
            Assert.Equal("x", values["Name"]);
            // The value keeps the column's type: int 3, not "3".
            Assert.Equal(3, values["Count"]);

            // Ten seconds after the Unix epoch gives 10.
            Assert.Equal(10, new DateTime(1970, 1, 1, 0, 0, 10, DateTimeKind.Utc).ToUnixTime());

            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "<Root><Lists><List Name=\"L\"/></Lists></Root>");
                Assert.Equal("L", XmlUtils.LoadFile(path).SelectSingleNode("Root/Lists/List").Attributes["Name"].Value);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
