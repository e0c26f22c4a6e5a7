using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.IntegrationPack.Salesforce.Activities;
using Evmeto.IntegrationPack.Salesforce.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Salesforce.Stub;
using Xunit;

/// <summary>
/// Pack 001 (with library 057) behind its licence check: the contexts ActivityBase.Execute builds, against the
/// Salesforce stand-in started in-process on a free 127.0.0.1 port; the schema cache in a folder of its own.
/// </summary>
public class SalesforcePackTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own started server, seed
    /// data and cache folder.
    /// </summary>
    readonly SalesforceServer _server = new SalesforceServer().Start();
    readonly string _cache = Path.Combine(Path.GetTempPath(), "sf-pack-" + Guid.NewGuid().ToString("N"));
    readonly SalesforceConfiguration _config;

    public SalesforcePackTests()
    {
        // The two accounts, Acme and Globex, that the tests below count and name come from this
        // seed.
        _server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        var serviceConfig = new SalesforceServiceConfig { SessionTimeoutMinutes = 15 };
        _config = new SalesforceConfiguration(serviceConfig, new StorageConfig(serviceConfig, _cache))
        {
            ServerUrl = _server.Url, ClientId = "stand-in-key", ClientSecret = "stand-in-secret"
        };
    }

    public void Dispose()
    {
        _server.Dispose();
        // The host's activities keep their cache in the machine's application data folder, one folder a server.
        foreach (var cache in new[] { _cache, new StorageConfig(_config.ServiceConfig, SalesforceConfiguration.AppDataDirectory).OrgDirectory })
            if (Directory.Exists(cache)) Directory.Delete(cache, true);
    }

    Dictionary<string, string> Settings => new Dictionary<string, string>
    {
        ["Server URL"] = _config.ServerUrl, ["Consumer Key"] = _config.ClientId, ["Consumer Secret"] = _config.ClientSecret
    };

    (ActivityResponse, IExecuteContext) Context(string[] inputs, params IFilterCriteria[] filters)
    {
        var response = new ActivityResponse();
        var logger = new Logger(response, "Evmeto.Salesforce.IP");
        var service = new SalesforceService(_config.ServiceConfig, logger);
        var schema = new SchemaProvider(service, _config.StorageConfig, logger);
        var data = new DataProvider(service, schema, _config.StorageConfig, logger);
        // An input is split at its first '=' only, so a value may hold '=' ("A=b=c" gives key "A",
        // value "b=c"); a repeated name throws in ToDictionary.
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        return (response, new ExecuteContext(request, response, logger, service, schema, data));
    }

    ActivityResponse Run(string activity, string[] inputs, params IFilterCriteria[] filters)
    {
        var (response, ctx) = Context(inputs, filters);
        CommandFactory.CreateCommand(activity).Execute(ctx);
        return response;
    }

    static object Value(List<KeyValuePair<string, object>> item, string name) => item.Single(o => o.Key == name).Value;

    ActivityDesigner Design(ActivityBase activity, params string[] inputs)
    {
        var designer = new ActivityDesigner();
        activity.Config = _config;
        if (inputs.Length == 0) activity.Design(designer);
        else activity.Redesign(designer, new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1))));
        return designer;
    }

    // Every activity is designed from the stand-in's schema; a run from the host ends in the licence refusal.
    [Fact]
    public void HostDesignsEveryActivityAndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(ActivityBase).Assembly))
        {
            Assert.NotEmpty(ActivityHost.Design(activity, Settings, null).Lines());
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, Settings, new Dictionary<string, string> { ["Object Type"] = "Account" }, null));
            // The refusal is recognised by where it was thrown, not by its message.
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
        // Run builds the command context directly and skips the host, so the same query succeeds
        // and finds both seeded accounts.
        Assert.Equal(2, Run("Get Record", new[] { "Object Type=Account", "Publish All Fields=false" }).Items.Count);
    }

    // Create Record: a reference given by its display name is sent as the record id; the new id is published.
    [Fact]
    public void CreateRecordResolvesReferences()
    {
        var published = Run("Create Record", new[] { "Object Type=Contact [Contact]", "Last Name=Curie", "Account=Acme", "Birthdate=1867-11-07" }).Published;

        var contact = _server.Find("Contact", (string)Value(published, "Contact ID"));
        var acme = Run("Get Record", new[] { "Object Type=Account", "Publish All Fields=false" }, new FilterCriteria("Account Name", Relation.EqualTo, "Acme")).Items.Single();
        Assert.Equal(Value(acme, "Account ID"), (string)contact["AccountId"]);
        // Only the first ten characters of Birthdate are compared, because the stored value may
        // carry a time after the date.
        Assert.Equal("Curie 1867-11-07", $"{contact["LastName"]} {((string)contact["Birthdate"]).Substring(0, 10)}");
    }

    [Fact]
    public void CreateRecordRequiresMandatoryFields()
    {
        var e = Assert.Throws<RunbookException>(() => Run("Create Record", new[] { "Object Type=Contact [Contact]", "Email=x@example.com" }));

        Assert.Equal("Command 'Create Record' requires 'Last Name' to be specified.", e.Message);
    }

    // Get Record: filters by relation (> keeps out the equal value), order and limit; references published with their names.
    [Fact]
    public void GetRecordFiltersOrdersAndNamesReferences()
    {
        var ids = Run("Get Record", new[] { "Object Type=Account", "Publish All Fields=false", "Order By=Account Name" }).Items.Select(i => (string)Value(i, "Account ID")).ToList();
        // Ordered by name, ids[0] is Acme, so Acme gets Globex as parent; Globex keeps none, hence
        // the null below.
        Run("Update Record", new[] { "Object Type=Account", "Account ID=" + ids[0], "Parent Account=Globex" });

        // Descending by employees puts Acme before Globex; the "z" filter keeps both names.
        var response = Run("Get Record", new[] { "Object Type=Account [Account]", "Publish All Fields=true", "Order By=Employees", "Descending=true", "Record Limit=5" },
            new FilterCriteria("Employees", Relation.GreaterThanOrEqualTo, "40"), new FilterCriteria("Account Name", Relation.DoesNotContain, "z"));
        // With >= 40 Globex is listed and with > 40 it is not, so Globex has exactly 40 employees.
        var greater = Run("Get Record", new[] { "Object Type=Account", "Publish All Fields=false" }, new FilterCriteria("Employees", Relation.GreaterThan, "40"));

        Assert.Equal(new object[] { "Acme", "Globex" }, response.Items.Select(i => Value(i, "Account Name")));
        Assert.Equal(new object[] { "Globex", null }, response.Items.Select(i => Value(i, "Parent Account (Account Name)")));
        Assert.Equal("Customer - Direct", Value(response.Items[0], "Account Type"));
        Assert.Equal(2, Value(response.Published, "Number of Records"));
        Assert.Equal(new object[] { "Acme" }, greater.Items.Select(i => Value(i, "Account Name")));
        // EndsWith is refused before any query is sent.
        var e = Assert.Throws<RunbookException>(() => Run("Get Record", new[] { "Object Type=Account", "Publish All Fields=false" }, new FilterCriteria("Account Name", Relation.EndsWith, "e")));
        Assert.Matches("^Filter relation '\\w+' not supported\\.$", e.Message);
    }

    // Update Record sets and clears ("$null") fields; Delete Record removes the record.
    [Fact]
    public void UpdateAndDeleteRecord()
    {
        var id = _server.Insert("Account", new JObject { ["Name"] = "Initech", ["NumberOfEmployees"] = 9, ["Description"] = "old" });

        Run("Update Record", new[] { "Object Type=Account", "Account ID=" + id, "Employees=12", "Account Description=$null", "Account Type=Prospect" });
        // Read before the delete, so the asserts below see the updated record.
        var record = _server.Find("Account", id);
        Run("Delete Record", new[] { "Object Type=Account", "Account ID=" + id });

        // "$null" leaves the field present as a JSON null, not removed.
        Assert.Equal("12 Prospect True", $"{record["NumberOfEmployees"]} {record["Type"]} {record["Description"].Type == JTokenType.Null}");
        Assert.Null(_server.Find("Account", id));
        // Deleting an id that is already gone fails in the service, not in the command.
        Assert.Throws<SalesforceServiceException>(() => Run("Delete Record", new[] { "Object Type=Account", "Account ID=" + id }));
    }

    [Fact]
    public void GetLimitsPublishesTheDesignedOutputs()
    {
        var published = Run("Get Limits", new string[0]).Published;

        Assert.Equal(Display.Limits.List, published.Select(p => p.Key));
        Assert.Equal(15000, Value(published, "Daily API Requests Max"));
    }

    // Monitor Record: waits for a record created after it started, then publishes it once.
    [Fact]
    public void MonitorRecordPublishesANewRecord()
    {
        // The 15-second interval must exceed the 3-second delay below, so the insert lands within
        // the first wait.
        var (response, ctx) = Context(new[] { "Object Type=Account", "Publish All Fields=false", "Monitor New Records=true", "Monitor Updated Records=false", "Monitor Interval (seconds)=15" });
        var monitor = CommandFactory.CreateCommand("Monitor Record");
        var insert = new Thread(() => { Thread.Sleep(3000); _server.Insert("Account", new JObject { ["Name"] = "Newco" }); });
        insert.Start();
        // SOQL datetimes have whole seconds, so the seeded records must be a second older than the monitor's start.
        Thread.Sleep(1100);

        monitor.Execute(ctx);

        Assert.Equal(new object[] { "Newco" }, response.Items.Select(i => Value(i, "Account Name")));
        // Monitoring both new and updated records in one activity is refused.
        Assert.Throws<RunbookException>(() => monitor.Execute(Context(new[] { "Object Type=Account", "Publish All Fields=false",
            "Monitor New Records=true", "Monitor Updated Records=true", "Monitor Interval (seconds)=5" }).Item2));
    }

    // Updated-only monitoring skips records never changed, and a record already reported is not reported again.
    [Fact]
    public void MonitorProcessorExcludesAndRemembers()
    {
        var (_, ctx) = Context(new string[0]);
        var processor = new MonitorRecordProcessor();
        // Set up for updated records only, as the test name says.
        processor.Initialize(ctx.SchemaProvider.GetObjectDetails("Account"), null, null, false, true);
        IDictionary<string, object> Rec(string id, string created, string modified) =>
            new Dictionary<string, object> { ["Id"] = id, ["CreatedDate"] = created, ["LastModifiedDate"] = modified };

        // "a" has equal created and modified times, so it is dropped as never changed; "b" was
        // modified after it was created and is kept.
        var first = processor.ProcessResults(new[] { Rec("a", "2024-01-01T10:00:00.000+0000", "2024-01-01T10:00:00.000+0000"), Rec("b", "2024-01-01T09:00:00.000+0000", "2024-01-01T10:00:05.000+0000") });
        // The first "b" matches what was already reported and is dropped; the second has a later
        // modified time and is reported again.
        var second = processor.ProcessResults(new[] { Rec("b", "2024-01-01T09:00:00.000+0000", "2024-01-01T10:00:05.000+0000"), Rec("b", "2024-01-01T09:00:00.000+0000", "2024-01-01T10:00:09.000+0000") });

        Assert.Equal(new object[] { "b" }, first.Select(r => r["Id"]));
        Assert.Equal(new object[] { "2024-01-01T10:00:09.000+0000" }, second.Select(r => r["LastModifiedDate"]));
    }

    // Design and redesign follow the chosen object; reference inputs list the records the lookup filter allows; a monitor gets no timestamp filters.
    [Fact]
    public void DesignFollowsTheObjectAndItsLookupFilters()
    {
        var create = Design(new CreateRecord(), "Object Type=Contact [Contact]").Lines().ToList();
        var get = Design(new GetRecord()).Lines().ToList();
        var monitor = Design(new MonitorRecord()).Lines().ToList();

        // Design lines read "kind name (optional) [list: choices] = default"; Account offers only
        // Acme because of the lookup filter.
        Assert.Contains("input  Account (optional) [list: Acme] = Acme", create);
        Assert.Contains("input  Last Name", create);
        Assert.Contains("filter Parent Account [EqualTo, NotEqualTo] [list: Acme, Globex]", get);
        Assert.Contains(get, l => l.StartsWith("filter Created Date"));
        // Creation and modification times are driven by the monitor itself, so it offers no filter
        // on them.
        Assert.DoesNotContain(monitor, l => l.StartsWith("filter Created Date") || l.StartsWith("filter Last Modified Date"));
        Assert.Contains("output Number of Records (number)", monitor);
    }
}
