using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Common;
using Xunit;

public class CommonTests
{
    /// <summary>
    /// Builds a PSObject from alternating name, value arguments. Each name must be a string, and an
    /// odd count throws when the last value is read.
    /// </summary>
    static PSObject Filter(params object[] pairs)
    {
        var filter = new PSObject();
        for (var i = 0; i < pairs.Length; i += 2) filter.Properties.Add(new PSNoteProperty((string)pairs[i], pairs[i + 1]));
        return filter;
    }

    /// <summary>
    /// Each row holds a filter, then the expected name, operator, value and IgnoreCase flag.
    /// </summary>
    public static IEnumerable<object[]> ParsedFilters => new[]
    {
        new object[] { Filter("id", "Name", "op", "StartsWith", "value", "ab"), "Name", FilterOperator.StartsWith, "ab", false },
        new object[] { Filter("id", "Count", "operator", "GreaterThan", "value", 3, "IgnoreCase", true), "Count", FilterOperator.GreaterThan, 3, true },
        // "op" wins over "operator"; only a real bool turns IgnoreCase on; a wrapped value is unwrapped.
        new object[] { Filter("id", "A", "op", "EqualTo", "operator", "NotEqualTo", "value", new PSObject(7), "IgnoreCase", "true"), "A", FilterOperator.EqualTo, 7, false },
        new object[] { Filter("id", "B", "op", "IsNull", "value", null), "B", FilterOperator.IsNull, null, false },
        // A plain object's own properties serve as well.
        new object[] { new PSObject(new { id = "C", op = "DoesNotStartWith", value = "x" }), "C", FilterOperator.DoesNotStartWith, "x", false },
    };

    [Theory]
    [MemberData(nameof(ParsedFilters))]
    public void ParseFilter_ReadsIdOperatorValueAndIgnoreCase(PSObject filter, string name, FilterOperator op, object value, bool ignoreCase)
    {
        var descriptor = Assert.Single(new FilterDescriptorParser().ParseFilters(new[] { filter }));
        // The value is compared as a boxed object, so the parser must keep its type. For example,
        // 3 must stay an int.
        Assert.Equal((name, op, value, ignoreCase), (descriptor.Name, descriptor.Operator, descriptor.Value, descriptor.IgnoreCase));
    }

    /// <summary>
    /// Operator names are case-sensitive and must match in full, so "equalto" and "Equal" both
    /// fail. An empty id counts as no id.
    /// </summary>
    public static IEnumerable<object[]> BadFilters => new[]
    {
        new object[] { Filter("op", "EqualTo", "value", 1), "Filter id is not defined." },
        new object[] { Filter("id", "", "op", "EqualTo", "value", 1), "Filter id is not defined." },
        new object[] { Filter("id", "A", "value", 1), "Filter operator is not defined." },
        new object[] { Filter("id", "A", "op", "equalto", "value", 1), "Filter operator is not valid." },
        new object[] { Filter("id", "A", "op", "Equal", "value", 1), "Filter operator is not valid." },
        new object[] { Filter("id", "A", "op", "EqualTo"), "Filter value not defined." },
    };

    [Theory]
    [MemberData(nameof(BadFilters))]
    public void ParseFilter_RejectsIncompleteOrUnknownFilters(PSObject filter, string message)
    {
        var error = Assert.Throws<FilterDescriptorException>(() => new FilterDescriptorParser().ParseFilters(new[] { filter }));
        // Only the end of the message is pinned, so the exception may put a prefix in front of it.
        Assert.EndsWith(message, error.Message);
    }

    [Fact]
    public void ParseFilter_ReadsEveryOperatorTheDesignerOffers()
    {
        // This enum is separate from the Common FilterOperator. Every one of its names must parse,
        // and each must map to the same integer, so the two enums must keep both names and numbers
        // aligned.
        foreach (Evmeto.IntegrationModule.Discovery.FilterOperator op in Enum.GetValues(typeof(Evmeto.IntegrationModule.Discovery.FilterOperator)))
        {
            var descriptor = new FilterDescriptorParser().ParseFilter(Filter("id", "A", "op", op.ToString(), "value", 1));
            Assert.Equal((int)op, (int)descriptor.Operator);
        }
    }

    static SecureString Secret(string text)
    {
        var secret = new SecureString();
        foreach (var c in text) secret.AppendChar(c);
        return secret;
    }

    /// <summary>
    /// A null value stays null for int?, and DBNull passes through even for int. A switch comes
    /// back as the bool true, not as text. A date with "Z" or "GMT" is Utc and one without a zone
    /// is Unspecified, while a DateTimeOffset without a zone gets offset zero.
    /// </summary>
    public static IEnumerable<object[]> Conversions => new[]
    {
        new object[] { null, typeof(int?), null },
        new object[] { "5", typeof(int?), 5 },
        new object[] { DBNull.Value, typeof(int), DBNull.Value },
        new object[] { new SwitchParameter(true), typeof(string), true },
        new object[] { new PSObject("7"), typeof(int), 7 },
        new object[] { "2020-01-02T03:04:05.0000000Z", typeof(DateTime), new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc) },
        new object[] { "Thu, 02 Jan 2020 03:04:05 GMT", typeof(DateTime), new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc) },
        new object[] { "2020-01-02 03:04:05Z", typeof(DateTime), new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc) },
        new object[] { "2020-01-02T03:04:05", typeof(DateTime), new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Unspecified) },
        new object[] { "2020-01-02T03:04:05", typeof(DateTimeOffset), new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.Zero) },
        new object[] { "1.02:00:00", typeof(TimeSpan), new TimeSpan(1, 2, 0, 0) },
        new object[] { "0f8fad5b-d9cb-469f-a165-70867728950e", typeof(Guid), new Guid("0f8fad5b-d9cb-469f-a165-70867728950e") },
        new object[] { Secret("pa'ss"), typeof(string), "pa'ss" },
        new object[] { "12", typeof(long), 12L },
    };

    [Theory]
    [MemberData(nameof(Conversions))]
    public void Convert_TakesEachBranch(object value, Type type, object expected)
    {
        var result = new ValueConverter().Convert(value, type);
        // DateTime equality ignores Kind, so Kind is checked on its own below.
        Assert.Equal(expected, result);
        if (result is DateTime dateTime) Assert.Equal(((DateTime)expected).Kind, dateTime.Kind);
    }

    [Fact]
    public void Convert_MakesSecureStringsOnlyFromText()
    {
        var converter = new ValueConverter();
        Assert.Equal("s3cret", converter.Convert<string>(converter.Convert<SecureString>("s3cret")));
        // A non-text input gives an empty SecureString instead of an error.
        Assert.Equal(0, converter.Convert<SecureString>(42).Length);
    }

    [Theory]
    [InlineData(null, typeof(int), typeof(InvalidCastException))]
    [InlineData(12, typeof(Guid), typeof(FormatException))]
    [InlineData("not a date", typeof(DateTime), typeof(FormatException))]
    [InlineData("abc", typeof(int), typeof(FormatException))]
    public void Convert_FailsAndTryConvertGivesDefault(object value, Type type, Type error)
    {
        var converter = new ValueConverter();
        Assert.Throws(error, () => converter.Convert(value, type));
        Assert.False(converter.TryConvert(value, type, out var result));
        // On failure the out value is default(type), which is what Activator.CreateInstance gives
        // for a value type. For example, it is 0 for int and Guid.Empty for Guid.
        Assert.Equal(Activator.CreateInstance(type), result);
    }

    [Fact]
    public void Convert_ReadsADeserializedDateTimeOffsetAndTheGivenCulture()
    {
        var converter = new ValueConverter();
        // A deserialized DateTimeOffset arrives as a bag of Ticks and Offset. These values rebuild
        // 2020-01-02 03:04:05+02:00.
        var deserialized = Filter("Ticks", new DateTime(2020, 1, 2, 3, 4, 5).Ticks, "Offset", TimeSpan.FromHours(2));
        var german = CultureInfo.GetCultureInfo("de-DE");

        Assert.Equal(new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)), converter.Convert(deserialized, typeof(DateTimeOffset)));
        // The given culture decides parsing, so "1,5" reads as 1.5 under de-DE. A wrapped value is
        // unwrapped first.
        Assert.Equal(1.5, converter.Convert<double>("1,5", german));
        Assert.Equal(1.5, converter.Convert<double?>(new PSObject("1,5"), german));
    }

    /// <summary>
    /// Strings and chars are single-quoted with inner quotes doubled. A long gets an L suffix,
    /// while int and double stay bare.
    /// </summary>
    [Theory]
    [InlineData(true, "$true")]
    [InlineData(null, "$null")]
    [InlineData("it's", "'it''s'")]
    [InlineData('c', "'c'")]
    [InlineData(10L, "10L")]
    [InlineData(7, "7")]
    [InlineData(0.1, "0.1")]
    public void PowerShellFormat_WritesLiterals(object value, string expected)
    {
        Assert.Equal(expected, string.Format(new PowerShellFormatProvider(), "{0}", value));
    }

    [Fact]
    public void PowerShellFormat_WritesDecimalsDatesAndSpans()
    {
        var provider = new PowerShellFormatProvider();
        // Decimal gets a D suffix. Dates use the round-trip form, with Z for Utc or the offset,
        // and spans use the constant form, all quoted.
        Assert.Equal("1.5D '2020-01-02T03:04:05.0000000Z' '2020-01-02T03:04:05.0000000+02:00' '1.02:00:00'", string.Format(provider,
            "{0} {1} {2} {3}", 1.5m, new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc),
            new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)), new TimeSpan(1, 2, 0, 0)));
    }

    [Fact]
    public void PowerShellFormat_WritesNumbersInvariantlyAndEscapesQuotedChars()
    {
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE, 0.25 would print as "0,25", so this proves the output ignores the current
        // culture.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        try
        {
            // A float prints with no suffix. The lone quote char becomes a quote, a doubled quote,
            // and a closing quote.
            Assert.Equal("1.5D 0.25 0.5 ''''", string.Format(new PowerShellFormatProvider(), "{0} {1} {2} {3}", 1.5m, 0.25, 0.5f, '\''));
        }
        finally
        {
            // CurrentCulture belongs to the thread, so it is put back for whatever runs next on
            // it.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
