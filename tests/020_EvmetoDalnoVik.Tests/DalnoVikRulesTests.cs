/*
 * Checks the DalnoVik rules against one inline metadata document and one service config, both
 * shared read-only by every test. Search clauses are built the way a job builds them: a filter is
 * looked up in the metadata by label, wrapped with the config's user format, and rendered through
 * GetParams. The filter builder, metadata lookups, value mappers in both directions and the
 * connection settings factory are each driven with good and bad input, and the exceptions they
 * throw are part of what is pinned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.DalnoVik.Commands;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Xunit;

/// <summary>
/// The rules the jobs rest on: search clauses, server-side filter choice, metadata, value mapping and connection settings.
/// </summary>
public class DalnoVikRulesTests
{
    /// <summary>
    /// The metadata declares one list, Status, whose second item has no Label. Get-X has eight
    /// outputs covering every filter type, including an unknown one (Bogus) and a prefixed field
    /// (NAME under OWNER). New-X has one input bound to the Status list.
    /// </summary>
    const string Xml = @"<DalnoVik><Lists><List Name='Status'><Item Value='1' Label='Open' /><Item Value='3' /></List></Lists><Activities>
        <Activity Name='Get-X'>
          <Output Name='TITLE' Label='Title' Type='string' FilterType='Server' />
          <Output Name='STATUS_ID' Label='Status' Type='string' List='Status' FilterType='List' />
          <Output Name='CREATED' Label='Created' Type='DateTime' FilterType='Server' />
          <Output Name='DUE' Label='Due' Type='DateTime' FilterType='Both' />
          <Output Name='DAY' Label='Day' Type='Date' FilterType='Server' />
          <Output Name='SIZE' Label='Size' Type='int64' FilterType='Server' />
          <Output Name='NAME' Label='Owner' Type='string' Prefix='OWNER' FilterType='Server' />
          <Output Name='NOTE' Label='Note' Type='string' FilterType='Bogus' />
        </Activity>
        <Activity Name='New-X'><Input Name='STATUS_ID' Label='Status' Type='string' List='Status' /></Activity>
      </Activities></DalnoVik>";

    /// <summary>
    /// The null first argument with XML text as the second builds the metadata from the string; the
    /// single-argument form at the end of MetadataReadsAndRefuses takes a file path instead.
    /// </summary>
    static readonly DalnoVikMetadata Metadata = new DalnoVikMetadata(null, Xml);
    /// <summary>
    /// Lowercase mm is read as the month: the connection test shows "dd.mm.yyyy" becoming
    /// "dd.MM.yyyy HH:mm:ss", and the clauses below print month first.
    /// </summary>
    static readonly DalnoVikServiceConfig Config = new DalnoVikServiceConfig { UserDateFormat = "mm/dd/yyyy" };

    /// <summary>
    /// Runs the whole clause path for one filter: the metadata lookup by label, the Filter with the
    /// user format, then GetParams.Search.
    /// </summary>
    static string Search(string field, Filter.Operator op, object value) =>
        new GetParams { Filters = new[] { new Filter(Config.UserFormatConfig, Metadata.GetFilter("Get-X", field)) { Op = op, Value = value } } }.Search;

    // Each operator's clause: the token, wildcard patterns, and the day intervals that stand for date comparisons.
    [Theory]
    [InlineData("Title", Filter.Operator.Eq, "a", "TITLE:\"a\"")]
    [InlineData("Title", Filter.Operator.NotEq, "a", "TITLE!\"a\"")]
    [InlineData("Title", Filter.Operator.Contains, "a", "TITLE~\"*a*\"")]
    [InlineData("Title", Filter.Operator.DoesNotContain, "a", "TITLE!~\"*a*\"")]
    [InlineData("Title", Filter.Operator.StartsWith, "a", "TITLE~\"a*\"")]
    [InlineData("Title", Filter.Operator.EndsWith, "a", "TITLE~\"*a\"")]
    [InlineData("Owner", Filter.Operator.Eq, "x", "OWNER.NAME:\"x\"")]
    [InlineData("Created", Filter.Operator.Eq, "03/05/2026 10:00:00", "CREATED:(03/05/2026;03/06/2026)")]
    [InlineData("Created", Filter.Operator.Gt, "03/05/2026 10:00:00", "CREATED:(03/06/2026;12/31/9999)")]
    [InlineData("Created", Filter.Operator.Lte, "03/05/2026 10:00:00", "CREATED:(01/01/0001;03/06/2026)")]
    [InlineData("Due", Filter.Operator.Gt, "03/05/2026 10:00:00", "DUE:(03/05/2026;12/31/9999)")]
    [InlineData("Day", Filter.Operator.Eq, "03/05/2026 00:00:00", "DAY:(03/04/2026;03/05/2026)")]
    [InlineData("Day", Filter.Operator.Lt, "03/05/2026 00:00:00", "DAY:(01/01/0001;03/04/2026)")]
    public void SearchClauses(string field, Filter.Operator op, string value, string expected) => Assert.Equal(expected, Search(field, op, value));

    [Fact]
    public void DateFiltersRefuseInequalityAndBadValues()
    {
        // A date filter turns every comparison into a day interval, and NotEq has no interval, so
        // it is refused.
        Assert.Throws<DalnoVikServiceException>(() => Search("Created", Filter.Operator.NotEq, "03/05/2026 10:00:00"));
        // Values must parse in the user format, so an ISO-style date fails at parse time with
        // FormatException rather than a service exception.
        Assert.Throws<FormatException>(() => Search("Day", Filter.Operator.Eq, "2026-03-05"));
        // With no filters, Search is null rather than an empty string.
        Assert.Null(new GetParams().Search);
        // Sort is the field name followed by " desc" when Descending is set.
        Assert.Equal("SIZE desc", new GetParams { SortField = "SIZE", Descending = true }.Sort);
    }

    // The filter builder keeps what the server can apply: equality anywhere, wildcards on strings, any comparison on dates;
    // it drops list fields and orderings on others, and refuses operators it has no clause for.
    [Fact]
    public void FilterBuilderKeepsServerFilters()
    {
        var builder = new DalnoVikFilterBuilder(Config, Metadata, "Get-X");
        // The anonymous object's properties become the id, op and value properties that the
        // builder reads from each filter object.
        PSObject F(string id, string op, object value) => new PSObject(new { id, op, value });

        // Of the six filters, three survive: a wildcard on a string, NotEqualTo on a number and
        // GreaterThan on a date. Size GreaterThan, Title LessThan and the Status list filter are
        // dropped.
        var kept = builder.BuildServerSideFilters(new[]
        {
            F("Title", "Contains", "a"), F("Size", "NotEqualTo", 3), F("Created", "GreaterThan", new DateTime(2026, 3, 5)),
            F("Size", "GreaterThan", 3), F("Title", "LessThan", "b"), F("Status", "EqualTo", "Open")
        });

        // Kept filters stay in input order and are joined by commas. The number 3 is written as
        // quoted text. GreaterThan on a DateTime field starts its interval on the following day.
        Assert.Equal("TITLE~\"*a*\",SIZE!\"3\",CREATED:(03/06/2026;12/31/9999)", new GetParams { Filters = kept }.Search);
        // An operator with no clause (Matches) is an error, not a silent drop.
        Assert.Throws<RuntimeException>(() => builder.BuildServerSideFilters(new[] { F("Title", "Matches", "a") }));
        // An id that names no output in the activity is refused rather than skipped.
        Assert.Throws<DalnoVikServiceException>(() => builder.BuildServerSideFilters(new[] { F("Nope", "EqualTo", "a") }));
    }

    // Metadata: lookups by name or label, list labels default to values, an unknown FilterType means no filter, and gaps throw.
    [Fact]
    public void MetadataReadsAndRefuses()
    {
        // An item without a Label takes its Value as its label, so the second item reads "3".
        Assert.Equal(new[] { "Open", "3" }, Metadata.GetList("Status").Select(i => i.Label));
        // An output is found both by its label and by its prefix-qualified name, and both lookups
        // return the same object.
        Assert.Same(Metadata.GetOutput("Get-X", "Owner"), Metadata.GetOutput("Get-X", "OWNER.NAME"));
        Assert.Equal(FilterInfo.FilterTypeEnum.None, Metadata.GetOutput("Get-X", "Note").FilterInfo.FilterType);
        // Seven of the eight outputs are filters; only Note, whose FilterType is unknown, is left
        // out.
        Assert.Equal(7, Metadata.GetFilters("Get-X").Count);
        // Get-X declares no inputs, and asking for them throws instead of returning an empty set.
        Assert.Throws<DalnoVikServiceException>(() => Metadata.GetInputs("Get-X"));
        Assert.Throws<DalnoVikServiceException>(() => Metadata.GetInput("New-X", "Nope"));
        // Metadata without a Lists section fails only when a list is asked for.
        Assert.Throws<ApplicationException>(() => new DalnoVikMetadata(null, "<D><Activities /></D>").GetList("Status"));
        // An input that points at an undeclared list is caught when the inputs are read, not when
        // the metadata is built.
        Assert.Throws<DalnoVikServiceException>(() => new DalnoVikMetadata(null, Xml.Replace("List='Status' /></Activity>", "List='Other' /></Activity>")).GetInputs("New-X"));
        Assert.Throws<ArgumentException>(() => new DalnoVikMetadata("no-such-file.xml"));
    }

    // Values to the server: lists by label, bools as numbers, dates in the user's format, null as NULL, bad values refused.
    [Fact]
    public void InputValuesMap()
    {
        var inputs = Metadata.GetInputs("New-X");
        var mapper = new DalnoVikInputValueMapperIm(Config.UserDateTimeFormat);
        InputInfo Field(string type) => new InputInfo { Name = "F", Type = type };

        // The PSObject is unwrapped, and the label "Open" is sent as its list value "1".
        Assert.Equal(new Dictionary<string, object> { ["STATUS_ID"] = "1" }, new Hashtable { ["STATUS_ID"] = new PSObject("Open") }.ToDalnoVikValues(mapper, inputs));
        // A text that matches no label in the list passes through unchanged.
        Assert.Equal("Gone", mapper.ToDalnoVikValue(inputs[0], "Gone"));
        // The first three fields are bool and the last two int64: "true" gives 1, false gives 0, a
        // numeric "5" stays 5, null gives the text NULL and 7L is kept as is.
        Assert.Equal(new object[] { 1, 0, 5, "NULL", 7L }, new object[] { "true", false, "5", null, 7L }.Select((v, i) => mapper.ToDalnoVikValue(Field(i < 3 ? "bool" : "int64"), v)));
        // An ISO input is rewritten in the user's date-time format, with the time kept.
        Assert.Equal("03/05/2026 10:00:00", mapper.ToDalnoVikValue(Field("DateTime"), "2026-03-05T10:00:00"));
        Assert.Throws<DalnoVikServiceException>(() => mapper.ToDalnoVikValue(Field("bool"), "maybe"));
        Assert.Throws<DalnoVikServiceException>(() => mapper.ToDalnoVikValue(Field("DateTime"), "soon"));
        // A type the mapper does not know is refused.
        Assert.Throws<DalnoVikServiceException>(() => mapper.ToDalnoVikValue(Field("guid"), "x"));
        // A key that is not among the activity's inputs throws ApplicationException from the
        // extension, not a service exception.
        Assert.Throws<ApplicationException>(() => new Hashtable { ["NOPE"] = 1 }.ToDalnoVikValues(mapper, inputs));
    }

    // Values from the server: text typed by the output, list values as labels, prefixed fields from their object.
    [Fact]
    public void OutputValuesMap()
    {
        // The helper maps one raw value through an output named N, optionally under a prefix.
        object Map(string type, object value, string prefix = null) => DalnoVikOutputValueMapper.FromDalnoVik(value, new OutputInfo { Name = "N", Type = type, Prefix = prefix });

        // Decimal and double text is read with a comma as the decimal separator and a dot as the
        // grouping separator, so "1.234,5" gives 1234.5. Empty text becomes null for int32 but
        // stays "" for string.
        Assert.Equal(new object[] { true, false, 12L, 1234.5m, 2.5d, null, "" },
            new[] { ("bool", "1"), ("bool", "0"), ("int64", "12"), ("decimal", "1.234,5"), ("double", "2,5"), ("int32", ""), ("string", "") }.Select(p => Map(p.Item1, p.Item2)));
        // A DateTime output becomes a DateTimeOffset, keeping the UTC offset of the text.
        Assert.Equal(new DateTimeOffset(2026, 3, 5, 10, 0, 0, TimeSpan.Zero), Map("DateTime", "2026-03-05T10:00:00Z"));
        // For a prefixed output, the raw value is the nested object, and the output's Name is
        // looked up inside it.
        Assert.Equal("x", Map("string", new Dictionary<string, object> { ["N"] = "x" }, "P"));
        // A flat value for a prefixed output yields null.
        Assert.Null(Map("string", "flat", "P"));
        // A list value becomes its label, and a value outside the list, such as "9", is returned
        // as it came.
        Assert.Equal(new object[] { "Open", "9" }, new[] { "1", "9" }.Select(v => DalnoVikOutputValueMapper.FromDalnoVik(v, Metadata.GetOutput("Get-X", "Status"))));
        Assert.Throws<DalnoVikServiceException>(() => Map("int32", "many"));
        // Properties are named by output labels and follow the record's fields. Outputs absent
        // from the record add no property, and the owner name is read from the nested OWNER
        // object.
        var record = RuntimeValueConverter.ToPsObject(new Dictionary<string, object> { ["TITLE"] = "t", ["OWNER"] = new Dictionary<string, object> { ["NAME"] = "o" } }, Metadata.GetOutputs("Get-X"));
        Assert.Equal(new[] { "Title=t", "Owner=o" }, record.Properties.Select(p => p.Name + "=" + p.Value));
    }

    // Connection settings: the four required keys, typed options parsed, and bad values named.
    [Fact]
    public void ConnectionSettings()
    {
        var connection = new Hashtable { ["ServerUrl"] = "http://h/", ["Account"] = "a", ["User"] = "u", ["Password"] = "p", ["RequestTimeoutSeconds"] = "5", ["SkipCertificateValidation"] = "true", ["UserDateFormat"] = "dd.mm.yyyy" };

        var config = ServiceConfigFactory.CreateDalnoVikServiceConfig(connection);

        // The timeout text "5" becomes an int and "true" a bool. The date format's lowercase mm
        // becomes MM, with " HH:mm:ss" appended.
        Assert.Equal((5, true, "dd.MM.yyyy HH:mm:ss"), (config.RequestTimeoutSeconds, config.SkipCertificateValidation, config.UserDateTimeFormat));
        // An unparsable boolean option stops config creation.
        Assert.Throws<RuntimeException>(() => ServiceConfigFactory.CreateDalnoVikServiceConfig(new Hashtable(connection) { ["SkipCertificateValidation"] = "sometimes" }));
        // An empty Account counts as missing, and the error message names the key.
        var missing = Assert.ThrowsAny<Exception>(() => ServiceConfigFactory.CreateDalnoVikServiceConfig(new Hashtable(connection) { ["Account"] = "" }));
        Assert.Contains("Account", missing.Message);
        // A config with no password is refused when the service is constructed.
        Assert.Throws<DalnoVikServiceException>(() => new DalnoVikService(new DalnoVikServiceConfig { ServerUrl = "http://h", Account = "a", UserName = "u" }));
    }
}
