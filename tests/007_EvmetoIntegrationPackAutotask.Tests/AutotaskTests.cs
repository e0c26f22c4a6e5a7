using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autotask.Server;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Evmeto.IntegrationPack.Autotask.Activities;
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Domain;
using Evmeto.IntegrationPack.Autotask.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>A stand-in with seed.json loaded for each test, and the contexts ActivityBase.Execute builds behind its licence check.</summary>
public class AutotaskTests : IDisposable
{
    private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
    private static readonly string ConfigFile = Path.Combine(Folder, AutotaskConfiguration.ConfigFileName);
    /// <summary>
    /// These code, user and secret values match Config and Settings; Config(secret: "wrong") relies
    /// on the server rejecting anything else.
    /// </summary>
    private readonly AutotaskServer server = new AutotaskServer("CODE", "api@example.com", "secret").Start();

    /// <summary>
    /// The seed is reloaded for every test, so records deleted or changed in one test are back for
    /// the next.
    /// </summary>
    public AutotaskTests() => server.Load(File.ReadAllText(Path.Combine(Folder, "seed.json")));

    public void Dispose() => server.Dispose();

    /// <summary>
    /// One-second retry intervals keep Service_RetriesOnlyTooManyRequests within the server's
    /// one-second window.
    /// </summary>
    private AutotaskConfiguration Config(string secret = "secret", int retryCount = 5) => new AutotaskConfiguration
    {
        ServerUrl = server.Url, Username = "api@example.com", Secret = secret, ApiIntegrationCode = "CODE",
        RetryCount = retryCount, RetryIntervalSeconds = 1, HttpRequestTimeoutSeconds = 20, ConfigFilePath = ConfigFile
    };

    private Dictionary<string, string> Settings() => new Dictionary<string, string>
    {
        ["Server URL"] = server.Url, ["Username"] = "api@example.com", ["Secret"] = "secret", ["API Integration Code"] = "CODE",
        ["Configuration File Path"] = ConfigFile
    };

    private ActivityResponse Run(string activity, string[] inputs, IFilterCriteria[] filters = null, AutotaskConfiguration config = null)
    {
        var response = new ActivityResponse();
        // The key is the text before the first '=' and the value everything after it. A pair with
        // no '=' becomes both key and value, e.g. "x" gives "x"="x".
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var logger = new Logger(response, Display.IpName);
        // The service is disposed after each run, so every run starts its own connection.
        using (var service = new AutotaskService((config ?? Config()).ServiceConfig, logger))
        {
            CommandFactory.CreateCommand(activity).Execute(new ExecuteContext(request, response, service, logger, ConfigFile));
        }
        return response;
    }

    private static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    /// <summary>
    /// Single throws if the name is published zero times or more than once.
    /// </summary>
    private static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    /// <summary>
    /// A UDF whose value is JSON null reads back as a null string.
    /// </summary>
    private static string Udf(Newtonsoft.Json.Linq.JObject record, string name) =>
        (string)record["userDefinedFields"].Single(u => (string)u["name"] == name)["value"];

    [Fact]
    public void Host_ListsDesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        var activities = ActivityHost.Activities(typeof(ActivityBase).Assembly).ToList();
        Assert.Equal(new[] { "Create Resource", "Delete Resource", "Get Resource", "Update Resource" }, activities.Select(ActivityHost.NameOf).OrderBy(n => n));
        foreach (var activity in activities)
        {
            Assert.Contains(ActivityHost.Design(activity, Settings(), new Dictionary<string, string> { ["Entity"] = "Contact" }).Outputs, o => o.Name == "id");
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, Settings(), new Dictionary<string, string> { ["Entity"] = "Contact" }, null));
            // Run through the host, every activity must fail inside the licence validator, so the
            // commands are driven directly everywhere else.
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void Design_OffersWritableFieldsPicklistsAndQueryableFilters()
    {
        var create = ActivityHost.Design(typeof(CreateResource), Settings(), new Dictionary<string, string> { ["Entity"] = "Ticket" });
        // Read-only fields such as the id and ticket number are not offered as create inputs.
        Assert.DoesNotContain(create.Inputs, i => i.Name == "ticketNumber" || i.Name == "id");
        Assert.Equal(new[] { "New", "Complete", "In Progress" }, create.Inputs.Single(i => i.Name == "status").Options);
        // Picklist options and defaults are shown as labels, not stored values.
        Assert.Equal("Administration", create.Inputs.Single(i => i.Name == "queueID").Default);
        // UDFs are optional inputs, while required fields such as title are not.
        Assert.True(create.Inputs.Single(i => i.Name == "Customer Reference").Optional);
        Assert.False(create.Inputs.Single(i => i.Name == "title").Optional);

        var update = ActivityHost.Design(typeof(UpdateResource), Settings(), new Dictionary<string, string> { ["Entity"] = "Configuration Item" });
        Assert.Contains(update.Inputs, i => i.Name == "companyID");

        var get = ActivityHost.Design(typeof(GetResource), Settings(), new Dictionary<string, string> { ["Entity"] = "Ticket" });
        // A field that cannot be queried is still an output, but it is not offered as a filter.
        Assert.DoesNotContain(get.Filters, f => f.Name == "description");
        Assert.Contains(get.Outputs, o => o.Name == "description");
        Assert.Equal(500, get.Inputs.Single(i => i.Name == "Limit").Default);

        var delete = ActivityHost.Design(typeof(DeleteResource), Settings(), new Dictionary<string, string>());
        // With no Entity chosen, the Entity input lists the entities the configuration offers.
        Assert.Equal(new[] { "Contact", "Ticket", "Configuration Item" }, delete.Inputs.Single(i => i.Name == "Entity").Options);
    }

    [Fact]
    public void CreateResource_SendsPicklistValuesUdfsAndUtcDates()
    {
        var response = Run("Create Resource", new[] { "Entity=Ticket", "title=Broken screen", "companyID=2", "status=New", "priority=High",
            "queueID=Administration", "dueDateTime=2025-04-01 09:30:00", "estimatedHours=2.5", "Customer Reference=PO-9" });
        var record = server.Record("Tickets", (long)Published(response, "id"));
        Assert.Equal("Broken screen", (string)record["title"]);
        // Labels go out as stored values: "New" becomes "1" and "Administration" becomes "5".
        Assert.Equal("1", (string)record["status"]);
        Assert.Equal("5", (string)record["queueID"]);
        Assert.Equal(2.5m, (decimal)record["estimatedHours"]);
        // Local time goes out as UTC with a Z suffix; at UTC+2, 09:30 would be sent as 07:30Z.
        Assert.Equal(DateTime.Parse("2025-04-01 09:30:00").ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"), (string)record["dueDateTime"]);
        Assert.Equal("PO-9", Udf(record, "Customer Reference"));
    }

    [Fact]
    public void UpdateResource_ChangesOnlyTheInputsGiven()
    {
        // "$NULL" clears the UDF. Fields not given, such as title, keep their seeded values.
        var response = Run("Update Resource", new[] { "Entity=Ticket", "id=100", "status=Complete", "Customer Reference=$NULL" });
        Assert.Equal(100L, Published(response, "id"));
        var record = server.Record("Tickets", 100);
        Assert.Equal("5", (string)record["status"]);
        Assert.Equal("Printer offline", (string)record["title"]);
        Assert.Null(Udf(record, "Customer Reference"));
    }

    [Fact]
    public void GetResource_FiltersAndPublishesLabelsDatesAndUdfs()
    {
        var response = Run("Get Resource", new[] { "Entity=Ticket", "Limit=500" }, new[] { Filter("status", Relation.Equal_To, "New") });
        var item = response.Items.Single().ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal(100L, item["id"]);
        Assert.Equal("New", item["status"]);
        Assert.Equal("Medium", item["priority"]);
        Assert.Equal(new DateTime(2025, 3, 5, 17, 0, 0), item["dueDateTime"]);
        // Reads publish dates as DateTime, numbers as double and picklists as labels, and a field
        // with no value is published as null.
        Assert.Equal(1.5, item["estimatedHours"]);
        Assert.Null(item["description"]);
        Assert.Equal("PO-7", item["Customer Reference"]);
        Assert.Equal(1, Published(response, "Resource Count"));
    }

    [Fact]
    public void DeleteResource_RemovesTheRecord()
    {
        var response = Run("Delete Resource", new[] { "Entity=Contact", "id=10" });
        // Delete publishes the id as an int while Update publishes a long. Assert.Equal on object
        // values compares the boxed types too.
        Assert.Equal(10, Published(response, "id"));
        Assert.Null(server.Record("Contacts", 10));
        // Deleting the same id a second time fails as a service error.
        var error = Assert.Throws<AutotaskServiceException>(() => Run("Delete Resource", new[] { "Entity=Contact", "id=10" }));
        Assert.Contains("Contact 10 does not exist.", error.Message);
    }

    [Theory]
    [InlineData("title", Relation.Begins_With, "print", "100")]
    [InlineData("title", Relation.Contains, "LAPTOP", "102")]
    [InlineData("title", Relation.Not_Contain, "AI", "100,102")]
    [InlineData("id", Relation.Not_Equal, "101", "100,102")]
    [InlineData("estimatedHours", Relation.Greater_Than, "1.5", "102")]
    [InlineData("estimatedHours", Relation.Greater_Than_or_Equal_To, "1.5", "100,102")]
    [InlineData("companyID", Relation.Less_Than, "2", "100,101")]
    [InlineData("dueDateTime", Relation.Less_Than_or_Equal_To, "2025-03-10 17:00:00", "100,101")]
    [InlineData("priority", Relation.Equal_To, "Low", "101")]
    [InlineData("Customer Reference", Relation.Equal_To, "$NULL", "101,102")]
    public void GetResource_MapsEachRelationToAQueryFilter(string name, Relation relation, string value, string ids)
    {
        var response = Run("Get Resource", new[] { "Entity=Ticket", "Limit=500" }, new[] { Filter(name, relation, value) });
        Assert.Equal(ids, string.Join(",", response.Items.Select(i => i.Single(p => p.Key == "id").Value)));
    }

    [Fact]
    public void GetResource_RejectsUnsupportedRelationsAndLimitsAbove500()
    {
        // Relations with no query counterpart are refused before any request is made.
        var error = Assert.Throws<AutotaskDomainException>(() => Run("Get Resource", new[] { "Entity=Ticket", "Limit=5" }, new[] { Filter("title", Relation.EndsWith, "x") }));
        Assert.Contains("is not supported", error.Message);
        error = Assert.Throws<AutotaskDomainException>(() => Run("Get Resource", new[] { "Entity=Ticket", "Limit=501" }));
        Assert.Equal("Maximum allowed value for property 'Limit' is 500.", error.Message);
    }

    [Fact]
    public void GetResource_LimitZeroFollowsEveryPage_OtherLimitsReadOnePage()
    {
        server.PageSize = 2;
        // With pages of 2, a limit of 0 follows every page. Any other limit reads one page only,
        // so a limit of 5 still returns 2.
        Assert.Equal(3, Published(Run("Get Resource", new[] { "Entity=Ticket", "Limit=0" }), "Resource Count"));
        Assert.Equal(2, Published(Run("Get Resource", new[] { "Entity=Ticket", "Limit=5" }), "Resource Count"));
        Assert.Equal(1, Published(Run("Get Resource", new[] { "Entity=Ticket", "Limit=1" }), "Resource Count"));
    }

    [Fact]
    public void CreateResource_ChecksRequiredInputsAndPicklistLabels()
    {
        var error = Assert.Throws<AutotaskDomainException>(() => Run("Create Resource", new[] { "Entity=Contact", "companyID=1", "firstName=Grace" }));
        Assert.Equal("A 'lastName' is required for the Create Resource activity.", error.Message);
        // An unknown picklist label fails as a service exception, not a domain one.
        var invalid = Assert.Throws<AutotaskServiceException>(() => Run("Create Resource", new[] { "Entity=Company", "companyName=Initech", "companyType=Partner", "phone=1" }));
        Assert.Contains("Invalid value 'Partner' for picklist field 'companyType'", invalid.Message);
    }

    [Fact]
    public void Metadata_NeedsItsConfigurationFileAndAKnownEntity()
    {
        using (var service = new AutotaskService(Config().ServiceConfig))
        {
            Assert.Contains("Could not locate configuration file", Assert.Throws<AutotaskServiceException>(() => AutotaskMetadata.Instance(service, ConfigFile + ".missing")).Message);
            Assert.Equal("Could not locate entity: Invoice", Assert.Throws<AutotaskServiceException>(() => AutotaskMetadata.Instance(service, ConfigFile).GetEntity("Invoice")).Message);
        }
    }

    [Fact]
    public void Service_RetriesOnlyTooManyRequests()
    {
        // At most 2 requests per one-second window: the default retries must get this run through
        // the throttling.
        server.RequestLimit = 2;
        server.Window = TimeSpan.FromSeconds(1);
        Assert.Equal(1, Published(Run("Get Resource", new[] { "Entity=Company", "Limit=500" }, new[] { Filter("companyName", Relation.Equal_To, "Globex") }), "Resource Count"));

        // Waiting past the window lets the retry-less run start with a fresh allowance; it must
        // still be refused once it passes the limit.
        System.Threading.Thread.Sleep(1100);
        var throttled = Assert.Throws<AutotaskServiceException>(() => Run("Get Resource", new[] { "Entity=Company", "Limit=500" }, null, Config(retryCount: 0)));
        Assert.Contains("The request threshold has been exceeded.", throttled.Message);

        // With RequestLimit 0 the refusal must come from the bad secret, surfacing as the inner
        // 401.
        server.RequestLimit = 0;
        var denied = Assert.Throws<AutotaskServiceException>(() => Run("Get Resource", new[] { "Entity=Company", "Limit=500" }, null, Config(secret: "wrong")));
        Assert.Contains("The integration code, user name or secret is not valid.", denied.Message);
        Assert.Equal(401, ((Flurl.Http.FlurlHttpException)denied.InnerException).StatusCode);
    }
}
