using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.Tooling;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Salesforce.Stub;
using Xunit;

/// <summary>The Salesforce stand-in with seed.json loaded, started in-process on a free 127.0.0.1 port.</summary>
public class SalesforceFixture : IDisposable
{
    /// <summary>
    /// The server starts during field initialisation, before the constructor loads the seed.
    /// </summary>
    public readonly SalesforceServer Server = new SalesforceServer().Start();
    public readonly string CacheDirectory = Path.Combine(Path.GetTempPath(), "sf-cache-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// seed.json is read from the test output directory. Acme, Globex, the 15000 API limit and the
    /// lookup filters all come from it.
    /// </summary>
    public SalesforceFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose()
    {
        Server.Dispose();
        // The cache directory exists only once a test has written to it.
        if (Directory.Exists(CacheDirectory)) Directory.Delete(CacheDirectory, true);
    }

    public SalesforceServiceConfig Config(string secret = "stand-in-secret") =>
        new SalesforceServiceConfig { ServerUrl = Server.Url, ClientId = "stand-in-key", ClientSecret = secret };
}

/// <summary>
/// One fixture, and so one server, is shared by all tests here. Records created in one test are
/// seen by the others.
/// </summary>
public class SalesforceServiceTests : IClassFixture<SalesforceFixture>
{
    private readonly SalesforceFixture sf;
    private readonly SalesforceService service;

    public SalesforceServiceTests(SalesforceFixture sf)
    {
        this.sf = sf;
        service = new SalesforceService(sf.Config());
    }

    private string Query(ObjectInfo obj, params Filter[] filters)
    {
        var builder = new QueryBuilder(obj.Name, new[] { "Id", "Name" });
        builder.AddFilters(filters);
        return string.Join(",", service.QueryRecords(builder.Build()).Select(r => r["Name"]));
    }

    // Create, query, update and delete a record through the REST API.
    [Fact]
    public void RecordLifeCycle()
    {
        var account = service.GetObjectDetails("Account");
        // A quote and an ampersand check that the name survives escaping on the way into and out
        // of SOQL.
        var id = service.CreateRecord("Account", new Dictionary<string, object> { ["Name"] = "O'Brien & Sons", ["NumberOfEmployees"] = 7 });

        Assert.Equal("O'Brien & Sons", Query(account, new Filter(account.GetIdField(), Filter.Operator.Equals, id)));
        // Setting a field to null clears it. The Equals-null filter below then finds the record.
        service.UpdateRecord("Account", id, new Dictionary<string, object> { ["Name"] = "O'Brien Ltd", ["NumberOfEmployees"] = null });
        Assert.Equal("O'Brien Ltd", Query(account, new Filter(account.GetFieldByName("Name"), Filter.Operator.StartsWith, "O'Brien"),
            new Filter(account.GetFieldByName("NumberOfEmployees"), Filter.Operator.Equals, null)));

        service.DeleteRecord("Account", id);
        Assert.Null(sf.Server.Find("Account", id));
        // Deleting again gives the server's NOT_FOUND error, carried in the exception message.
        var e = Assert.Throws<SalesforceServiceException>(() => service.DeleteRecord("Account", id));
        Assert.Contains("NOT_FOUND", e.Message);
    }

    // Filter texts reach the server as SOQL it can run: comparisons by type, LIKE with wildcards taken literally.
    [Fact]
    public void FiltersSelectByTypeAndOperator()
    {
        var account = service.GetObjectDetails("Account");
        service.CreateRecord("Account", new Dictionary<string, object> { ["Name"] = "100%_Pure", ["NumberOfEmployees"] = 40 });
        var employees = account.GetFieldByName("NumberOfEmployees");

        // From the seed: Acme has more than 40 employees and Globex fewer. 100%_Pure has exactly
        // 40.
        Assert.Equal("Acme", Query(account, new Filter(employees, Filter.Operator.GreaterThan, 40)));
        Assert.Equal("Globex,100%_Pure", Query(account, new Filter(employees, Filter.Operator.LessThanOrEquals, 40)));
        // "%" and "_" are matched literally, so only "100%_Pure" contains "%_".
        Assert.Equal("100%_Pure", Query(account, new Filter(account.GetFieldByName("Name"), Filter.Operator.Contains, "%_")));
        Assert.Equal("Acme,Globex", Query(account, new Filter(account.GetFieldByName("Name"), Filter.Operator.NotContains, "%")));
        // A cut-off one minute ahead of now includes every record created so far.
        Assert.Equal("Acme,Globex,100%_Pure", Query(account, new Filter(account.GetFieldByName("CreatedDate"), Filter.Operator.LessThan, DateTime.UtcNow.AddMinutes(1))));
    }

    [Fact]
    public void FilterLiteralsFollowTheFieldType()
    {
        var field = new Func<string, string, FieldInfo>((name, type) => new FieldInfo { Name = name, Type = type });
        var local = new DateTime(2024, 3, 1, 10, 30, 0, DateTimeKind.Utc);

        // Single quotes and backslashes in a string literal are escaped with a backslash.
        Assert.Equal("Name = 'it\\'s a \\\\ test'", new Filter(field("Name", "string"), Filter.Operator.Equals, "it's a \\ test").ToString());
        // A datetime is written unquoted as ISO UTC with "Z". A date keeps only its date part.
        Assert.Equal("Due = 2024-03-01T10:30:00Z", new Filter(field("Due", "datetime"), Filter.Operator.Equals, local).ToString());
        Assert.Equal("Born >= 2024-03-01", new Filter(field("Born", "date"), Filter.Operator.GreaterThanOrEquals, local).ToString());
        Assert.Equal("Rate != 1.5", new Filter(field("Rate", "double"), Filter.Operator.NotEquals, 1.5).ToString());
        // NotStartWith escapes "_", appends "%", and wraps the clause in NOT.
        Assert.Equal("(NOT Name LIKE 'a\\_b%')", new Filter(field("Name", "string"), Filter.Operator.NotStartWith, "a_b").ToString());
        Assert.Equal("Tags INCLUDES ('x')", new Filter(field("Tags", "multipicklist"), Filter.Operator.Includes, "x").ToString());
    }

    [Fact]
    public void StructuredWhereNumbersFiltersFromOne()
    {
        // Filters are numbered from 1 in the order added, so "1 AND (2 OR 3)" stands for A, B and
        // C. The whole structure is put in parentheses, and true on AddOrderBy gives DESC.
        var builder = new QueryBuilder("Account", new[] { "Id" }) { RecordLimit = 5 };
        foreach (var name in new[] { "A", "B", "C" }) builder.AddFilter(new Filter(new FieldInfo { Name = name, Type = "int" }, Filter.Operator.Equals, 1));
        builder.AddFilterStructure("1 AND (2 OR 3)");
        builder.AddOrderBy("Name", true);

        Assert.Equal("SELECT Id FROM Account WHERE (A = 1 AND (B = 1 OR C = 1)) ORDER BY Name DESC LIMIT 5", builder.Build());
    }

    [Fact]
    public void LimitsAndServerErrorsComeBack()
    {
        var limits = service.GetLimits();
        Assert.Equal(15000, limits.DailyApiRequests.Max);
        // The calls made so far use up part of the daily quota, so Remaining falls below the
        // maximum.
        Assert.InRange(limits.DailyApiRequests.Remaining, 1, 14999);

        var e = Assert.Throws<SalesforceServiceException>(() => service.QueryRecords("SELECT Nope FROM Account").ToList());
        Assert.Contains("INVALID_FIELD", e.Message);
    }

    // Wrong credentials end in the OAuth error; a token the server refuses is forgotten so the next call logs in again.
    [Fact]
    public void LoginErrorsAndRefusedTokens()
    {
        var e = Assert.Throws<SalesforceServiceException>(() => new SalesforceService(sf.Config("wrong")).GetLimits());
        Assert.Equal("Login request error: invalid_client - invalid client credentials.", e.Message);

        var config = sf.Config();
        config.SessionTimeoutMinutes = 30;
        // The token's time is now, in milliseconds since the Unix epoch, so it is well within the
        // 30-minute timeout and is used. The server refuses it; the next service logs in again.
        SessionManager.Instance.SetAccessToken(config, new AccessToken("revoked", (ulong)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds));
        var refused = Assert.Throws<SalesforceServiceException>(() => new SalesforceService(config).GetLimits());
        Assert.Contains("INVALID_SESSION_ID", refused.Message);
        Assert.Equal(15000, new SalesforceService(config).GetLimits().DailyApiRequests.Max);
    }

    [Fact]
    public void SessionManagerDropsTokensOlderThanTheTimeout()
    {
        // Port 1 is never contacted: only the session manager's timeout logic is exercised.
        var config = new SalesforceServiceConfig { ServerUrl = "http://127.0.0.1:1/", ClientId = "c", ClientSecret = "s", SessionTimeoutMinutes = 15 };
        // A token 20 minutes old is dropped under a 15-minute timeout and kept under a 30-minute
        // one.
        var ms = (ulong)(DateTime.UtcNow.AddMinutes(-20) - new DateTime(1970, 1, 1)).TotalMilliseconds;
        SessionManager.Instance.SetAccessToken(config, new AccessToken("old", ms));
        Assert.Null(SessionManager.Instance.GetAccessToken(config));

        config.SessionTimeoutMinutes = 30;
        Assert.Equal("old", SessionManager.Instance.GetAccessToken(config).Value);
    }

    // Reference pick-lists honour the field's lookup filter; the schema and pick-lists are then read from the disk cache.
    [Fact]
    public void PicklistsFollowLookupFiltersAndAreCached()
    {
        var storage = new StorageConfig(sf.Config(), sf.CacheDirectory);
        var schema = new SchemaProvider(service, storage, new NullLogger());
        var contact = schema.GetObjectDetails("Contact");
        var account = schema.GetObjectDetails("Account");
        var data = new DataProvider(service, schema, storage, new NullLogger());

        var accounts = data.GetRefFieldPicklist(contact, contact.GetFieldByName("AccountId"));
        Assert.Equal(new[] { "Acme" }, accounts.GetItemDisplayValues());
        Assert.Equal("Acme", sf.Server.Find("Account", accounts.GetItemId("Acme"))["Name"].ToString());
        // A value that is not a display name comes back unchanged as the id.
        Assert.Equal("001x", accounts.GetItemId("001x"));
        Assert.Contains("Globex", data.GetRefFieldPicklist(account, account.GetFieldByName("ParentId")).GetItemDisplayValues());
        // Email is not a reference field, so there is no pick-list.
        Assert.Null(data.GetRefFieldPicklist(contact, contact.GetFieldByName("Email")));

        // The wrong secret makes any login fail. The results below can come only from the disk
        // cache.
        var offline = new SalesforceService(new SalesforceServiceConfig { ServerUrl = sf.Server.Url, ClientId = "stand-in-key", ClientSecret = "x" });
        var cachedSchema = new SchemaProvider(offline, storage, new NullLogger());
        Assert.Equal(contact.Fields.Select(f => f.Name), cachedSchema.GetObjectDetails("Contact").Fields.Select(f => f.Name));
        Assert.Equal(new[] { "Acme" }, new DataProvider(offline, cachedSchema, storage, new NullLogger())
            .GetRefFieldPicklist(contact, contact.GetFieldByName("AccountId")).GetItemDisplayValues());
    }

    // Unsupported lookup filter items keep their number as an always-true condition.
    [Fact]
    public void LookupQueryKeepsTheFilterNumbering()
    {
        var account = service.GetObjectDetails("Account");
        var filters = new LookupFilters
        {
            Active = true,
            Metadata = new LookupFilters.LookupFilterMetadata
            {
                BooleanFilter = "1 OR (2 AND 3)",
                FilterItems = new List<LookupFilters.FilterItem>
                {
                    new LookupFilters.FilterItem { Field = "Account.Type", Operation = "equals", Value = "Customer" },
                    new LookupFilters.FilterItem { Field = "$Source.Name", Operation = "equals", Value = "x" },
                    new LookupFilters.FilterItem { Field = "Account.NumberOfEmployees", Operation = "lessThan", Value = "50" }
                }
            }
        };

        // The "Account." prefix is stripped. The numeric value 50 is written unquoted, and the
        // results are ordered by Name.
        Assert.Equal("SELECT Id,Name FROM Account WHERE (Type = 'Customer' OR (Id != null AND NumberOfEmployees < 50)) ORDER BY Name",
            new LookupQueryBuilder(account, filters).Build());
        // An inactive lookup filter yields no query at all.
        Assert.Null(new LookupQueryBuilder(account, new LookupFilters { Active = false, Metadata = filters.Metadata }).Build());
    }
}
