/*
 * Tests a text-manipulation integration pack in two ways: through an activity host that lists,
 * designs, redesigns, creates and runs the pack's activities by display name, and directly against
 * the pack's helpers and string extensions. Host tests build inputs with Inputs and check which
 * inputs and outputs each designer declares, while running an activity is expected to fail inside
 * the licence validator. Helper tests trace search options, range expressions, regex flags, input
 * conversion and substring spans on fixed strings such as "hello world" and "abcdef".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evmeto.IntegrationPack.TextManipulation.Activities;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

public class TextManipulationTests
{
    static readonly System.Reflection.Assembly Pack = typeof(FindTextActivity).Assembly;

    /// <summary>
    /// Splits each "name=value" at the first '=', so a value may itself hold '=' and "Empty=" gives
    /// an empty string; a pair without '=' makes Substring throw, and a repeated name makes
    /// ToDictionary throw.
    /// </summary>
    static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    [Fact]
    public void Host_ListsAndDesignsEveryActivity()
    {
        var activities = ActivityHost.Activities(Pack).ToList();
        // The count is fixed at 24, so adding or removing an activity in the pack means changing
        // this number.
        Assert.Equal(24, activities.Count);
        foreach (var activity in activities)
        {
            // Even with null for both remaining arguments, every activity must declare at least
            // one input and one output.
            var designer = ActivityHost.Design(activity, null, null);
            Assert.NotEmpty(designer.Inputs);
            Assert.NotEmpty(designer.Outputs);
        }
    }

    [Fact]
    public void Host_RedesignsFindTextKeepingStartingAt()
    {
        // With Search set to "Starting at", redesign keeps the given value 3 as that input's
        // default and declares exactly these four outputs in this order.
        var designer = ActivityHost.Design(ActivityHost.Find(Pack, "Find Text"), null, Inputs("Search=Starting at", "Starting at=3"));
        Assert.Equal("3", designer.Inputs.Single(i => i.Name == "Starting at").Default);
        Assert.Equal(new[] { "Input text", "Find this", "Found", "Found at" }, designer.Outputs.Select(o => o.Name));
    }

    [Theory]
    [InlineData("Extract Text", "Extract from=Middle")]
    [InlineData("Remove Text", "Remove from=Middle")]
    public void Host_RedesignKeepsInputTextOutput(string activity, string from)
    {
        var designer = ActivityHost.Design(ActivityHost.Find(Pack, activity), null, Inputs("Input text=hello", from));
        Assert.Contains("Input text", designer.Outputs.Select(o => o.Name));
    }

    [Theory]
    [InlineData("Remove Text", "Remove from=Middle", "Output text")]
    [InlineData("Compare Text", "Number of inputs=3", "Equivalent")]
    public void DesignAndRedesign_DeclareTheResultOutput(string activity, string input, string output)
    {
        // The cast requires both activities to implement IActivityWithRedesign; Design and
        // Redesign fill separate designers, so each must declare the output on its own.
        var instance = (IActivityWithRedesign)ActivityHost.Create(ActivityHost.Find(Pack, activity), null);
        var designer = new ActivityDesigner();
        var redesigner = new ActivityDesigner();
        instance.Design(designer);
        instance.Redesign(redesigner, new ActivityRequest(Inputs(input)));
        Assert.Contains(output, designer.Outputs.Select(o => o.Name));
        Assert.Contains(output, redesigner.Outputs.Select(o => o.Name));
    }

    [Theory]
    [InlineData("Contains Text")]
    [InlineData("Find Text")]
    [InlineData("Decode Text")]
    public void Run_EndsInLicenceRefusal(string name)
    {
        // Any exception type passes; only the stack trace has to run through the licence
        // validator.
        var error = Assert.ThrowsAny<Exception>(() =>
            ActivityHost.Run(ActivityHost.Find(Pack, name), null, Inputs("Input text=hello", "Find this=ell"), null));
        Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
    }

    [Theory]
    [InlineData("Contains", "o", 0, true, 4)]
    [InlineData("Contains", "O", 0, true, -1)]
    [InlineData("Contains", "O", 0, false, 4)]
    [InlineData("Starts with", "hello", 0, true, 0)]
    [InlineData("Starts with", "world", 0, true, -1)]
    [InlineData("Ends with", "WORLD", 0, false, 6)]
    [InlineData("Ends with", "hello", 0, true, -1)]
    [InlineData("Starting at", "o", 5, true, 7)]
    [InlineData("Starting at", "h", 1, true, -1)]
    public void Find_SearchesAsOptionSays(string search, string value, int startIndex, bool caseSensitive, int expected)
    {
        // Case-insensitive search finds "O" at 4, the first 'o' in "hello world", where ordinal
        // search gives -1; "Starting at" from 5 skips that 'o' and finds the next one at 7.
        var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        Assert.Equal(expected, "hello world".Find(value, search, startIndex, comparison));
    }

    [Theory]
    [InlineData("Starting at", -1, "Starting at")]
    [InlineData("Starting at", 11, "Starting at")]
    [InlineData("Anywhere", 0, "Search")]
    public void Find_RejectsBadSearchInputs(string search, int startIndex, string input)
    {
        // A start of -1 or 11, the length of "hello world", is reported against 'Starting at', and
        // an unknown option such as "Anywhere" against 'Search'.
        var error = Assert.Throws<InvalidActivityException>(() => "hello world".Find("o", search, startIndex, StringComparison.Ordinal));
        Assert.Contains("'" + input + "'", error.Message);
    }

    [Fact]
    public void Options_AreTheValuesTheActivitiesCompare()
    {
        // Every option offered for Search must be accepted by Find without throwing.
        Assert.All(Options.SearchFrom(), search => "abc".Find("a", search, 0, StringComparison.Ordinal));
        Assert.Equal(new[] { "Start", "Middle", "End" }, Options.ExtractFrom());
        Assert.Equal(new[] { "Start", "Middle", "End" }, Options.RemoveFrom());
    }

    [Theory]
    [InlineData("1, 3-5, 8-END", "a,c,d,e,h,i")]
    [InlineData("2,,2", "b")]
    [InlineData("5-3", "")]
    [InlineData("", "")]
    public void RangeParser_SelectsOneBasedPositions(string expression, string expected)
    {
        // Items a to i sit at one-based positions 1 to 9, so "1, 3-5, 8-END" picks 1, 3, 4, 5, 8
        // and 9; "2,,2" yields b once, and a reversed range or an empty expression selects
        // nothing.
        var items = "abcdefghi".Select(c => c.ToString());
        Assert.Equal(expected, string.Join(",", items.SelectRange(RangeParser.Parse(expression))));
    }

    [Theory]
    [InlineData("1-x")]
    [InlineData("3-end")]
    [InlineData("-2")]
    public void RangeParser_RejectsInvalidParts(string expression)
    {
        // Each of a non-numeric bound, a lowercase "end" and a missing start bound must be
        // rejected as an ArgumentException.
        Assert.Throws<ArgumentException>(() => RangeParser.Parse(expression));
    }

    [Fact]
    public void RegexOptionsBuilder_SetsOnlyChosenFlags()
    {
        // The later IgnoreCase(false) clears the flag set earlier, and the builder converts
        // implicitly to RegexOptions.
        RegexOptions options = new RegexOptionsBuilder().IgnoreCase(true).Multiline(false).Singleline(true).CultureInvariant(true).IgnoreCase(false);
        Assert.Equal(RegexOptions.Singleline | RegexOptions.CultureInvariant, options);
        Assert.Equal(RegexOptions.None, new RegexOptionsBuilder().Build());
    }

    [Fact]
    public void InputCollection_ReadsMissingAndEmptyAsDefaults()
    {
        // A missing name reads as 0 through GetInt, while an empty value reads as null through
        // GetOptionalInt and falls back to the given default through GetString.
        var inputs = new InputCollection(Inputs("Count=7", "Empty=", "Flag=True"));
        Assert.Equal(7, inputs.GetInt("Count"));
        Assert.Equal(0, inputs.GetInt("Missing"));
        Assert.Null(inputs.GetOptionalInt("Empty"));
        Assert.Equal(7, inputs.GetOptionalInt("Count"));
        Assert.True(inputs.GetBool("Flag"));
        Assert.Equal("Start", inputs.GetString("Empty", "Start"));
        Assert.False(inputs.TryGetValue("Missing", out int _));
    }

    [Fact]
    public void InputCollection_ReportsUnconvertibleValueAsInvalidInput()
    {
        // "seven" cannot be converted, so both the required and the optional reader throw
        // InvalidActivityException.
        var inputs = new InputCollection(Inputs("Count=seven"));
        var error = Assert.Throws<InvalidActivityException>(() => inputs.GetInt("Count"));
        Assert.StartsWith("The value of the 'Count' property is not valid.", error.Message);
        Assert.Throws<InvalidActivityException>(() => inputs.GetOptionalInt("Count"));
    }

    [Fact]
    public void StringExtensions_TakeAndDropSpans()
    {
        Assert.Equal("ab", "abcdef".ExtractFromStart(2));
        Assert.Equal("ef", "abcdef".ExtractFromEnd(2));
        // Middle operations take a zero-based start, so start 2 with length 2 covers "cd", and a
        // null length runs to the end of the string.
        Assert.Equal("cd", "abcdef".ExtractFromMiddle(2, 2));
        Assert.Equal("cdef", "abcdef".ExtractFromMiddle(2, null));
        Assert.Equal("cdef", "abcdef".RemoveFromStart(2));
        Assert.Equal("abcd", "abcdef".RemoveFromEnd(2));
        Assert.Equal("abef", "abcdef".RemoveFromMiddle(2, 2));
        Assert.Equal("ab", "abcdef".RemoveFromMiddle(2, null));
        Assert.Equal("fedcba", "abcdef".Reverse());
        // "\r\n" counts as one break, and a lone "\n" or "\r" counts as one each, so the gap
        // between "\r\n" and "\n" yields an empty line unless empty entries are removed.
        Assert.Equal(new[] { "a", "", "b", "c" }, "a\r\n\nb\rc".SplitLines(StringSplitOptions.None));
        Assert.Equal(new[] { "a", "b", "c" }, "a\r\n\nb\rc".SplitLines(StringSplitOptions.RemoveEmptyEntries));
    }
}
