using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using Evmeto.Common.Integration.Activity.Context1;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.Integration.Exception;
using Evmeto.Common.Integration.Verify;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Request = Evmeto.Common.Integration.Activity.Request;
using OlderRuntimeValue = Evmeto.IntegrationPack.Common.Data.RuntimeValue;
using Xunit;

public class CommonIntegrationTests
{
    /// <summary>
    /// Medium carries the description "Mid". The newer matching and conversion accept that
    /// description in any case, while the older value accepts the member name.
    /// </summary>
    public enum Priority { Low, [Description("Mid")] Medium }

    public class Ticket
    {
        /// <summary>
        /// Filter names map to these properties when a FilterCollection filters items.
        /// </summary>
        [ActivityFilter("Id")] public int Id { get; set; }
        [ActivityFilter("Title")] public string Title { get; set; }
    }

    class Design : DesignContextBase { public Design(IActivityDesigner d, IRedesignRequest r) : base(d, r) { } }
    class Execute : ExecuteContextBase { public Execute(IActivityRequest q, IActivityResponse r) : base(q, r) { } }

    /// <summary>
    /// Port has a value, Name is present but empty, and Host is absent, so each test can cover all
    /// three cases.
    /// </summary>
    static ActivityRequest Request(params IFilterCriteria[] filters) =>
        new ActivityRequest(new Dictionary<string, string> { ["Port"] = "8080", ["Name"] = "" }, filters);

    /// <summary>
    /// The published value's type decides the comparison: 5L is compared as a number, an enum by
    /// its description in any case, dates as dates. StartsWith is case-sensitive, so "He" does not
    /// start "hello". Before means the published value is earlier than the given one.
    /// </summary>
    public static TheoryData<Relation, object, string, bool> Criteria => new TheoryData<Relation, object, string, bool>
    {
        { Relation.EqualTo, 5, "5", true },
        { Relation.EqualTo, 5, "6", false },
        { Relation.EqualTo, Priority.Medium, "mid", true },
        { Relation.NotEqualTo, "abc", "abd", true },
        { Relation.LessThan, 4, "5", true },
        { Relation.LessThanOrEqualTo, 5, "5", true },
        { Relation.GreaterThan, 5, "5", false },
        { Relation.GreaterThanOrEqualTo, 5L, "5", true },
        { Relation.Before, new DateTime(2020, 1, 1), "2020-01-31T13:05:00", true },
        { Relation.After, new DateTime(2020, 1, 1), "2020-01-31T13:05:00", false },
        { Relation.Contains, "hello world", "lo w", true },
        { Relation.DoesNotContain, "hello", "x", true },
        { Relation.StartsWith, "hello", "He", false },
        { Relation.EndsWith, "hello", "lo", true },
        { Relation.MatchesPattern, "INC0012", @"^INC\d+$", true },
        { Relation.DoesNotMatchPattern, "INC0012", "^INC", false },
    };

    [Theory, MemberData(nameof(Criteria))]
    public void FilterCriteria_ComparesPublishedValueAsItsType(Relation relation, object published, string value, bool expected)
    {
        IFilterCriteria criteria = new Request.FilterCriteria("X", relation, value);
        Assert.Equal(expected, criteria.Matches(published));
    }

    [Fact]
    public void FilterCollection_KeepsItemsMatchingEveryFilteredProperty()
    {
        // Every filtered property must match: only id 3 is above 1 and has a title starting with
        // "b".
        var filters = new Request.FilterCollection().With("Id").GreaterThan(1).With("Title").StartsWith("b");
        var items = new[] { new Ticket { Id = 1, Title = "bug" }, new Ticket { Id = 2, Title = "ask" }, new Ticket { Id = 3, Title = "bad" } };
        Assert.Equal(new[] { 3 }, filters.Filter(items).Select(t => t.Id));
    }

    [Fact]
    public void FilteredPublisher_PublishesOnlyMatchingItemsAndCountsThem()
    {
        var response = new ActivityResponse();
        var ctx = new BasicExecuteContext(Request(new FilterCriteria("Count", Relation.GreaterThan, "1")), response);
        var table = new DataTable();
        table.Columns.Add("Count", typeof(int));
        foreach (var i in new[] { 1, 2, 3 }) table.Rows.Add(i);

        // Count > 1 keeps rows 2 and 3 of three, and of 0 and 5 only 5 passes. Table rows become
        // items, while single values become published pairs.
        Assert.Equal(2, ctx.WithFiltering().PublishTable(table));
        Assert.Equal(1, ctx.WithFiltering().PublishValues("Count", new[] { 0, 5 }));
        Assert.Equal(new object[] { 2, 3 }, response.Items.Select(item => item.Single().Value));
        Assert.Equal(new object[] { 5 }, response.Published.Select(p => p.Value));
    }

    public static TheoryData<bool, string, Type, object> Conversions => new TheoryData<bool, string, Type, object>
    {
        { false, "42", typeof(int), 42 },
        { false, "true", typeof(bool), true },
        { false, "2020-01-31T13:05:00", typeof(DateTime), new DateTime(2020, 1, 31, 13, 5, 0) },
        { false, "mid", typeof(Priority), Priority.Medium },
        { false, "Low", typeof(Priority), Priority.Low },
        { false, "", typeof(int), 0 },
        { false, "7", typeof(int?), 7 },
        { false, "", typeof(int?), null },
        { true, "42", typeof(int), 42 },
        { true, "2020-01-31T13:05:00", typeof(DateTime), new DateTime(2020, 1, 31, 13, 5, 0) },
        { true, "Medium", typeof(Priority), Priority.Medium },
        { true, "7", typeof(int?), 7 },
        { true, "", typeof(int?), null },
    };

    static IRuntimeValue Value(bool older, string text) =>
        older ? (IRuntimeValue)new OlderRuntimeValue(text) : new Request.RuntimeValue(text);

    [Theory, MemberData(nameof(Conversions))]
    public void RuntimeValue_ConvertsTextToType(bool older, string text, Type type, object expected)
    {
        Assert.Equal(expected, Value(older, text).As(type));
    }

    [Theory]
    [InlineData(false, "abc", typeof(int), typeof(FormatException))]
    [InlineData(false, "High", typeof(Priority), typeof(ArgumentException))]
    [InlineData(false, "x", typeof(Guid), typeof(ArgumentException))]
    [InlineData(true, "abc", typeof(int), typeof(TargetInvocationException))]
    [InlineData(true, "x", typeof(Guid), typeof(ArgumentException))]
    public void RuntimeValue_RejectsTextItCannotConvert(bool older, string text, Type type, Type error)
    {
        Assert.IsType(error, Record.Exception(() => Value(older, text).As(type)));
    }

    [Fact]
    public void DesignContext_KeepsEnteredValueOverDefault()
    {
        var designer = new ActivityDesigner();
        var ctx = new Design(designer, Request());
        ctx.DesignInput("Port").AsInt32().WithDefaultValue(443);
        ctx.DesignInput("Host").AsString().WithDefaultValue("localhost");
        // With no redesign request the default stays.
        new Design(designer, null).DesignInput("Port").AsInt32().WithDefaultValue(443);

        // The entered "8080" replaces the default and is converted to int, while Host keeps its
        // default.
        Assert.Equal(new object[] { 8080, "localhost", 443 }, designer.Inputs.Select(i => i.Default));
        Assert.True(ctx.IsNullOrEmpty("Name") && ctx.IsNullOrEmpty("Host") && !ctx.IsNullOrEmpty("Port"));
    }

    [Fact]
    public void ExecuteContext_ReadsInputsAndMissingOnesAsEmpty()
    {
        var ctx = new Execute(Request(), new ActivityResponse());
        Assert.Equal(8080, ctx["Port"].AsInt32());
        // A missing input yields the shared NullRuntimeValue rather than null, so reading from it
        // does not throw.
        Assert.Same(NullRuntimeValue.Instance, ctx["Host"]);
        Assert.True(ctx.IsNullOrEmpty("Host") && ctx.IsNullOrEmpty("Name"));
    }

    [Fact]
    public void ExecuteContext_RejectsMissingOrOutOfRangeRequiredInputs()
    {
        var response = new ActivityResponse();
        var ctx = new BasicExecuteContext(Request(), response) { LogName = "Sync" };

        // The exact message text is asserted, spacing included.
        Assert.Equal("The supplied value cannot be null  or an empty string.",
            Assert.Throws<RunbookException>(() => ctx.VerifyThat("Name").IsNotNullOrEmpty()).Message);
        Assert.Throws<RunbookException>(() => ctx.VerifyThat("Host").IsNotNullOrWhitespace());
        Assert.Equal("The supplied value of \"8080\" must be greater than \"9000\".",
            Assert.Throws<RunbookException>(() => ctx.VerifyThat("Port").IsInteger().IsGreaterThan(9000)).Message);
        Assert.Equal("The value \"8080\" must be greater than or equal to \"1\" and less than or equal to \"1024\".",
            Assert.Throws<RunbookException>(() => ctx.VerifyThat("Port").IsInteger().IsBetween(1, 1024)).Message);

        ctx.LogInfo("Port {0} checked", 8080);
        // Log lines take the form "info: [LogName] message", with the arguments formatted in.
        Assert.Equal("info: [Sync] Port 8080 checked", response.Log.Single());
    }
}
