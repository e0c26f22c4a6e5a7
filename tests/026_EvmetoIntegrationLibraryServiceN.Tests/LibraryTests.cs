/*
 * Tests the ServiceNow integration library: query building, REST authentication, payload checks,
 * import sets, file-mask matching and value types. The collection attribute shares one
 * ServiceNowFixture and its server with the other test classes, and the static import brings in
 * its Inputs helper. Tests that call the server build their RestClient from the fixture's config,
 * while the query, mask and value tests run offline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationPack.ServiceNow.Rest.Activities;
using FieldInfo = Evmeto.IntegrationLibrary.ServiceNow.Data.FieldInfo;
using ServiceNowConfig = Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig;
using Orchestrator.Host;
using Xunit;
using static ServiceNowFixture;

/// <summary>Library 026's rules that the jobs rest on: queries, authentication, errors, file masks and values.</summary>
[Collection("ServiceNow")]
public class LibraryTests
{
    private readonly ServiceNowFixture sn;

    public LibraryTests(ServiceNowFixture sn) { this.sn = sn; }

    /// <summary>
    /// Each operator token is written directly between the element name and the value, with no
    /// spaces. A null value adds nothing after the token, and a bool is written in lowercase.
    /// </summary>
    [Theory]
    [InlineData(FilterOperator.EqualTo, "Hardware", "category=Hardware")]
    [InlineData(FilterOperator.NotEqualTo, true, "category!=true")]
    [InlineData(FilterOperator.Before, "x", "category<x")]
    [InlineData(FilterOperator.GreaterThanOrEqualTo, 3, "category>=3")]
    [InlineData(FilterOperator.DoesNotContain, "a", "categoryNOT LIKEa")]
    [InlineData(FilterOperator.EndsWith, null, "categoryENDSWITH")]
    public void QueryBuilder_WritesEachOperatorAndNamesFieldsByElement(FilterOperator op, object value, string expected)
    {
        var builder = new QueryBuilder(new[] { new FieldInfo("category") { Label = "Category" } });
        // The criterion names the field by its label; BuildQuery writes the element name,
        // "category".
        builder.AddCriteria("Category", op, value);
        Assert.Equal(expected, builder.BuildQuery());
    }

    [Fact]
    public void QueryBuilder_ExcludesNewRecordsLast_AndRefusesUnknownFieldsAndOperators()
    {
        var builder = new QueryBuilder(new[] { new FieldInfo("active") }) { ExcludeNewRecords = true };
        builder.AddCriteria("active", FilterOperator.EqualTo, new DateTime(2024, 5, 6, 7, 8, 9));
        // Dates are written as "yyyy-MM-dd HH:mm:ss". The ExcludeNewRecords condition is joined
        // with "^" after all criteria, so it comes last.
        Assert.Equal("active=2024-05-06 07:08:09^sys_mod_count!=0", builder.BuildQuery());
        builder.AddCriteria("missing", FilterOperator.EqualTo, 1);
        // An unknown field is accepted by AddCriteria and refused only when the query is built.
        Assert.Throws<ArgumentException>(() => builder.BuildQuery());
        var unsupported = new QueryBuilder();
        unsupported.AddCriteria("active", FilterOperator.Matches, "x");
        // Matches has no query form, and it too is refused at build time.
        Assert.Throws<ArgumentException>(() => unsupported.BuildQuery());
    }

    [Fact]
    public void Authentication_BasicRefusedWithWrongPassword_ClientCredentialsGranted()
    {
        var wrong = sn.Config();
        wrong.Password = "wrong";
        // An empty query counts the whole table, so the only thing that can fail here is the
        // login.
        var error = Assert.Throws<ServiceNowClientException>(() => new ServiceNowTableClient("incident", new RestClient(wrong)).GetRecordCount(""));
        Assert.Contains("User Not Authenticated", error.Message);

        // Client-credentials OAuth: the config has a token URL, a client id and a secret, but no
        // user name or password.
        var oauth = new ServiceNowConfig
        {
            ServiceNowUrl = sn.Server.Url, AuthorizationUrl = sn.Server.Url + "/oauth_token.do", ClientId = "client", ClientSecret = "client-secret"
        };
        Assert.True(new ServiceNowTableClient("incident", new RestClient(oauth)).GetRecordCount("") > 0);
        oauth.ClientSecret = "wrong";
        // The wrong secret must fail, though the exception type is not pinned.
        Assert.ThrowsAny<Exception>(() => { new ServiceNowTableClient("incident", new RestClient(oauth)).GetRecordCount(""); });
    }

    [Fact]
    public void GetRefreshTokenActivity_GeneratesATokenBehindItsLicenceCheck()
    {
        var inputs = Inputs("Authorization URL=" + sn.Server.Url + "/oauth_token.do", "Client ID=client", "Client Secret=client-secret",
            "Username=admin", "Password=secret");
        // Run passes through the licence validator, which throws, and the stack trace is used to
        // prove the refusal came from there.
        var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(typeof(GetRefreshTokenActivity), null, inputs, null));
        Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        // Create and Fill set the activity up without Run, which avoids the licence check, and the
        // private factory method is then reached by reflection.
        var activity = (GetRefreshTokenActivity)ActivityHost.Create(typeof(GetRefreshTokenActivity), null);
        ActivityHost.Fill(activity, inputs);
        var generator = (TokenGenerator)typeof(GetRefreshTokenActivity).GetMethod("CreateTokenGenerator", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, null);
        // The generated token is 32 lowercase hex digits.
        Assert.Matches("^[0-9a-f]{32}$", generator.Generate());
    }

    [Fact]
    public void IdentifyAndReconcile_RefusesEmptyOrMalformedPayloadsBeforeSending()
    {
        var client = new RestClient(sn.Config());
        // An empty payload is refused with ArgumentNullException before any request.
        Assert.Throws<ArgumentNullException>(() => client.IdentifyAndReconcile(""));
        Assert.Throws<ServiceNowClientException>(() => client.IdentifyAndReconcile("{\"items\":["));
        // A class the server does not know is reported by name.
        var unknownClass = Assert.Throws<ServiceNowClientException>(() => client.IdentifyAndReconcile("{\"items\":[{\"className\":\"cmdb_ci_toaster\",\"values\":{}}]}"));
        Assert.Contains("cmdb_ci_toaster", unknownClass.Message);
    }

    [Fact]
    public void ImportSet_UnknownStagingTableIsAnError()
    {
        var error = Assert.Throws<ServiceNowClientException>(() =>
            new ImportSetService(new RestClient(sn.Config())).InsertImportSet("u_missing", new Dictionary<string, object> { ["u_number"] = "1" }));
        // The error names the missing staging table.
        Assert.Contains("u_missing", error.Message);
    }

    [Theory]
    [InlineData("*.txt", "Report.TXT", true)]
    [InlineData("*.txt", "report.txt.bak", false)]
    [InlineData("log?.csv", "log1.csv", true)]
    [InlineData("log?.csv", "log12.csv", false)]
    [InlineData("a+b(1).txt", "a+b(1).txt", true)]
    public void FindFilesPatternToRegex_MatchesWholeNamesLikeWindows(string mask, string name, bool matches)
    {
        // A mask must match the whole name, ignoring case. "?" stands for exactly one character,
        // and regex symbols such as "+" and "(" are literal.
        Assert.Equal(matches, FindFilesPatternToRegex.Convert(mask).IsMatch(name));
    }

    [Fact]
    public void Values_TableNamesDurationsAndTimes()
    {
        // "Label [name]" yields the name inside the brackets, and a bare name is returned
        // unchanged.
        Assert.Equal("incident", "Incident [incident]".ParseTableName());
        Assert.Equal("incident", "incident".ParseTableName());
        // A duration is stored as a date-time past the epoch, so one day and one hour after it
        // reads as 25 hours.
        Assert.True(GlideDuration.TryParse("1970-01-02 01:00:00", out var duration));
        Assert.Equal(TimeSpan.FromHours(25), (TimeSpan)duration);
        // A GlideTime adds to a DateTime as its time of day.
        Assert.Equal(new DateTime(2024, 1, 1, 10, 30, 0), new DateTime(2024, 1, 1).Add(new GlideTime(new TimeSpan(10, 30, 0))));
    }

    [Fact]
    public void ActualValues_DatesAreReadInTheSystemFormat_WhateverTheUserDateFormat()
    {
        var config = sn.Config();
        // The user format is day-first, so reading in it would give a different or invalid date.
        config.UserDateFormat = "dd/MM/yyyy";
        var record = new ServiceNowTableClient("incident", new RestClient(config)).GetRecords("", 0, 1, "sys_id", true, false).Single();
        // GetDateTimeValue must agree with parsing the raw value in Formats.SystemDateTime.
        Assert.Equal(DateTime.ParseExact(record.GetValue("sys_created_on"), Formats.SystemDateTime, null), record.GetDateTimeValue("sys_created_on"));
    }

    [Fact]
    public void Values_AnEmptyDateReadsAsTheDefault_AndIsPublishedAsNull()
    {
        var record = new DataTransferObject(new Dictionary<string, string> { ["sys_updated_on"] = "", ["due_date"] = "" });
        Assert.Equal(default(DateTime), record.GetDateTimeValue("sys_updated_on"));
        Assert.Null(record.GetValue("due_date", typeof(DateTime)));
    }
}
