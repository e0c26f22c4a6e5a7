using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationPack.RunbookManagement.Activities;
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.Domain.Context;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using OrchestratorWebService;
using Xunit;

/// <summary>Each test runs an activity behind its licence check, as Execute joins it: the configuration's back end
/// (legacy OData context or REST service) against the stand-in, which a fresh server loads from the seed.</summary>
public class ScoFixture : IDisposable
{
    /// <summary>
    /// The server is started in the field initializer, so it is running before the constructor
    /// loads the seed. One server serves every test in a class, and records added by tests stay, so
    /// added records use fresh Guids.
    /// </summary>
    public readonly ScoServer Server = new ScoServer().Start();

    public ScoFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    /// <summary>
    /// A runbook id the seed must contain; the start tests expect its job to complete.
    /// </summary>
    public const string Echo = "3f1c2b8e-7d4a-4e5f-9a6b-1c2d3e4f5a60";

    /// <summary>
    /// Legacy mode uses the OData URL; otherwise the REST URL is used.
    /// </summary>
    public ConfigurationData Config(bool legacy) => new ConfigurationData
    {
        WebService = legacy ? Server.ODataUrl : Server.RestUrl, Username = "runner", Domain = "CONTOSO", Password = "secret", UseLegacyApi = legacy,
    };

    /// <summary>Runs the activity's work with the execution context its Execute builds; returns the activity and what it published.</summary>
    public (T, ActivityResponse) Run<T>(bool legacy, string[] inputs, params IFilterCriteria[] filters) where T : RunbookManagementActivity, new() =>
        Run(legacy, inputs, new T(), filters);

    public (T, ActivityResponse) Run<T>(bool legacy, string[] inputs, T activity, params IFilterCriteria[] filters) where T : RunbookManagementActivity
    {
        activity.Connection = Config(legacy);
        // The key is the text before the first '='; the value is everything after it.
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var response = new ActivityResponse(request.Filters);
        IExecutionContext context;
        OrchestratorService service = null;
        // Picks the back end the way Execute does. Only the REST service is created here, and it
        // is disposed in finally even when Execute throws.
        if (legacy)
            context = new ExecutionContextLegacyApi(request, response, RunbookManagementActivity.CreateOrchestratorContext(activity.Connection));
        else
            context = new ExecutionContextRestApi(request, response, service = new OrchestratorService(activity.Connection.ServiceConfiguration));
        try
        {
            // Execute(IExecutionContext) is non-public and is found by its exact signature.
            typeof(T).GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IExecutionContext) }, null)
                .Invoke(activity, new object[] { context });
        }
        catch (TargetInvocationException e)
        {
            // Unwrapping lets tests match the activity's own exception type and message. The
            // rethrow replaces the stack trace, so stack-trace licence checks go through
            // ActivityHost.Run instead.
            throw e.InnerException;
        }
        finally
        {
            service?.Dispose();
        }
        return (activity, response);
    }

    /// <summary>
    /// Joins the named outputs of each item with '|'. First throws if an item lacks one of them.
    /// </summary>
    public static List<string> Items(ActivityResponse response, params string[] outputs) =>
        response.Items.Select(i => string.Join("|", outputs.Select(o => Convert.ToString(i.First(p => p.Key == o).Value)))).ToList();

    /// <summary>
    /// Single requires the name to be published exactly once.
    /// </summary>
    public static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    public static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);
}

public class RunbookManagementTests : IClassFixture<ScoFixture>
{
    private readonly ScoFixture sco;

    public RunbookManagementTests(ScoFixture sco) { this.sco = sco; }

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        // Every activity must design with outputs, and a run with empty inputs must still end in
        // the licence check.
        foreach (var activity in ActivityHost.Activities(typeof(RunbookManagementActivity).Assembly))
        {
            Assert.NotEmpty(ActivityHost.Design(activity, null, null).Outputs);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, null, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StartRunbook_WaitsForTheJob_AndPublishesItsServerStatusAndReturnData(bool legacy)
    {
        // The value holds XML special characters and must round-trip unchanged through both back
        // ends.
        var (activity, response) = sco.Run<StartRunbookActivity>(legacy, new[]
        {
            "Runbook ID=" + ScoFixture.Echo, "Parameter Count=1", "Parameter Name 1=Message", "Parameter Value 1=<hello & bye>", "Wait for Completion=true",
        });
        // Job ids are compared in "D" form, lowercase with hyphens, so stored ids must use that
        // form.
        var job = sco.Server["Jobs"].Single(j => (string)j["Id"] == activity.JobId.ToString("D"));
        Assert.Equal(ScoFixture.Echo, (string)job["RunbookId"]);
        Assert.Equal("RBS01", ScoFixture.Published(response, "Runbook Server"));
        Assert.Equal("Completed", ScoFixture.Published(response, "Status"));
        var returned = JArray.Parse((string)ScoFixture.Published(response, "Return Data"));
        var parameter = returned.Single()["Parameters"].Single();
        Assert.Equal("Message", (string)parameter["Name"]);
        Assert.Equal("<hello & bye>", (string)parameter["Value"]);
    }

    [Fact]
    public void StartRunbook_RefusesARunbookParameterGivenNoValue()
    {
        // The supplied name "Service" does not match the runbook's 'Service Name' parameter, so
        // that parameter is left without a value.
        var error = Assert.ThrowsAny<Exception>(() => sco.Run<StartRunbookActivity>(true, new[]
        {
            "Runbook ID=8a9b0c1d-2e3f-4a5b-8c7d-9e0f1a2b3c4d", "Parameter Count=1", "Parameter Name 1=Service", "Parameter Value 1=spooler", "Wait for Completion=false",
        }));
        Assert.Equal("You must provide a value for the 'Service Name' runbook parameter.", error.Message);
    }

    [Fact]
    public void StartRunbook_PublishesTheIdOfTheRunbookItStarted()
    {
        var inputs = new[] { "Runbook ID=" + ScoFixture.Echo, "Parameter Count=0", "Wait for Completion=false" };
        var activity = new StartRunbookActivity();
        // Fill sets the activity's properties from the same inputs the run uses, so RunbookId can
        // be read afterwards.
        ActivityHost.Fill(activity, inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)));
        sco.Run(false, inputs, activity);
        Assert.Equal(ScoFixture.Echo, activity.RunbookId.ToString("D"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StopRunbook_CancelsTheJob(bool legacy)
    {
        var id = Guid.NewGuid().ToString("D");
        // A fresh Guid keeps this job apart from the seeded ones in the shared server. It starts
        // as Running so there is something to cancel.
        sco.Server["Jobs"].Add(new JObject { ["Id"] = id, ["RunbookId"] = ScoFixture.Echo, ["RunbookServerId"] = null, ["Status"] = "Running", ["Parameters"] = "", ["CreationTime"] = "2026-12-03T08:00:00Z", ["LastModifiedTime"] = "2026-12-03T08:00:00Z" });
        sco.Run<StopRunbookActivity>(legacy, new[] { "Job ID=" + id });
        Assert.Equal("Canceled", (string)sco.Server["Jobs"].Single(j => (string)j["Id"] == id)["Status"]);
        // The legacy context asks for the job by its key, which the service answers with 404.
        var error = Assert.ThrowsAny<Exception>(() => sco.Run<StopRunbookActivity>(legacy, new[] { "Job ID=" + Guid.NewGuid() }));
        Assert.Contains(legacy ? "Resource not found" : "Could not find job", legacy ? error.InnerException?.Message : error.Message);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GetRunbooks_ByFolderPathAndName(bool legacy)
    {
        // NotEqualTo removes Watch Disk, and RunbookCount must count only the runbook that
        // remains.
        var (activity, response) = sco.Run<GetRunbooksActivity>(legacy, new[] { "Folder Path=\\Operations\\Maintenance" },
            ScoFixture.Filter("Runbook Name", Relation.NotEqualTo, "Watch Disk"));
        Assert.Equal(new[] { "Restart Service|\\Operations\\Maintenance\\Restart Service" }, ScoFixture.Items(response, "Runbook Name", "Path"));
        Assert.Equal(1, activity.RunbookCount);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GetJobs_ByStatus(bool legacy)
    {
        var (_, response) = sco.Run<GetJobsActivity>(legacy, new string[0], ScoFixture.Filter("Status", Relation.EqualTo, "Failed"));
        Assert.Equal(new[] { "a1b2c3d4-e5f6-4a7b-8c9d-0e1f2a3b4c5d|8a9b0c1d-2e3f-4a5b-8c7d-9e0f1a2b3c4d" }, ScoFixture.Items(response, "Job ID", "Runbook ID"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GetEvents_ByType(bool legacy)
    {
        var (_, response) = sco.Run<GetEventsActivity>(legacy, new string[0], ScoFixture.Filter("Event Type", Relation.EqualTo, "Warning"));
        Assert.Equal(new[] { "RBS01|Runbook Restart Service failed" }, ScoFixture.Items(response, "Source Name", "Summary"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Queries_PublishServiceTimesWithAnOffsetInLocalTime(bool legacy)
    {
        var id = Guid.NewGuid().ToString("D");
        // 10:00 at +02:00 is 08:00 UTC. The expected value is that instant in the machine's local
        // time, so the test holds in any time zone.
        const string created = "2026-12-03T10:00:00+02:00";
        var local = new DateTimeOffset(2026, 12, 3, 8, 0, 0, TimeSpan.Zero).LocalDateTime;
        sco.Server["Events"].Add(new JObject { ["Id"] = id, ["Type"] = "Information", ["SourceName"] = "RBS01", ["SourceId"] = "5e6f7a8b-9c0d-4e1f-a2b3-c4d5e6f7a8b9", ["CreationTime"] = created, ["Summary"] = "s", ["Description"] = "d" });
        sco.Server["Runbooks"].Add(new JObject { ["Id"] = id, ["FolderId"] = "0b7a6f43-1c51-4a39-9b2a-2a1f7c0f2a10", ["Name"] = "Offset " + id, ["Description"] = "", ["Path"] = "\\Operations\\Offset " + id, ["IsMonitor"] = false, ["CreationTime"] = created, ["LastModifiedTime"] = created });
        sco.Server["Jobs"].Add(new JObject { ["Id"] = id, ["RunbookId"] = id, ["RunbookServerId"] = null, ["Status"] = "Completed", ["Parameters"] = "", ["CreationTime"] = created, ["LastModifiedTime"] = created });
        var (_, events) = sco.Run<GetEventsActivity>(legacy, new string[0], ScoFixture.Filter("Event ID", Relation.EqualTo, id));
        var (_, runbooks) = sco.Run<GetRunbooksActivity>(legacy, new string[0], ScoFixture.Filter("Runbook ID", Relation.EqualTo, id));
        var (_, jobs) = sco.Run<GetJobsActivity>(legacy, new string[0], ScoFixture.Filter("Job ID", Relation.EqualTo, id));
        Assert.Equal(local, events.Items.Single().First(p => p.Key == "Created").Value);
        Assert.Equal(new object[] { local, local }, runbooks.Items.Single().Where(p => p.Key == "Created" || p.Key == "Last Modified Time").Select(p => p.Value));
        Assert.Equal(new object[] { local, local }, jobs.Items.Single().Where(p => p.Key == "Start Time" || p.Key == "Last Modified Time").Select(p => p.Value));
    }

    [Fact]
    public void RestFilters_SendTheDesignersRelationsAsODataOperators()
    {
        // Both filters go to the REST service as OData operators; only Restart Service satisfies
        // both.
        var (_, response) = sco.Run<GetRunbooksActivity>(false, new string[0], ScoFixture.Filter("Runbook Name", Relation.StartsWith, "Re"),
            ScoFixture.Filter("Created", Relation.GreaterThanOrEqualTo, "2026-11-04T00:00:00"));
        Assert.Equal(new[] { "Restart Service" }, ScoFixture.Items(response, "Runbook Name"));
    }
}

public class MonitorEventsTests : IClassFixture<ScoFixture>
{
    private readonly ScoFixture sco;

    public MonitorEventsTests(ScoFixture sco) { this.sco = sco; }

    [Fact]
    public void MonitorEvents_FiresOnEventsLoggedAfterItStarted_AtTheMinimumInterval()
    {
        // A fresh activity with no interval set ends in ApplicationException.
        Assert.Throws<ApplicationException>(() => sco.Run<MonitorEventsActivity>(true, new string[0]));

        (MonitorEventsActivity, ActivityResponse) result = default;
        Exception error = null;
        var activity = new MonitorEventsActivity { PollingInterval = 15 };
        // A background thread keeps a monitor that never fires from holding the process open. Its
        // exception is captured here, since it would otherwise not reach the assertion.
        var run = new System.Threading.Thread(() => { try { result = sco.Run<MonitorEventsActivity>(true, new string[0], activity); } catch (Exception e) { error = e; } }) { IsBackground = true };
        run.Start();
        // The pause lets the monitor start before the event is added. CreationTime is set 5 s
        // ahead so it falls after the start.
        System.Threading.Thread.Sleep(5000);
        sco.Server["Events"].Add(new JObject
        {
            ["Id"] = Guid.NewGuid().ToString("D"), ["Type"] = "Error", ["SourceName"] = "RBS02", ["SourceId"] = "9f8e7d6c-5b4a-4392-8180-7f6e5d4c3b2a",
            ["CreationTime"] = DateTime.UtcNow.AddSeconds(5).ToString("o"), ["Summary"] = "Runbook server stopped", ["Description"] = "RBS02 stopped.",
        });
        // 60 s leaves room for several polls at the 15 s interval.
        Assert.True(run.Join(TimeSpan.FromSeconds(60)), "the monitor did not fire");
        Assert.Null(error);
        Assert.Equal(new[] { "Error|Runbook server stopped" }, ScoFixture.Items(result.Item2, "Event Type", "Summary"));
        Assert.Equal(1, result.Item1.EventCount);
    }
}

public class FilterTests
{
    [Fact]
    public void Filter_WritesODataOperatorsFunctionsAndLiterals()
    {
        // A single quote inside a string literal is doubled.
        Assert.Equal("Name eq 'O''Brien'", new Filter("Name", Filter.Operator.Eq, Filter.Type.String, "O'Brien").ToString());
        // DoesNotContain becomes a negated Contains call.
        Assert.Equal("not Contains(Summary,'disk')", new Filter("Summary", Filter.Operator.DoesNotContain, Filter.Type.String, "disk").ToString());
        // Guid literals lose their braces and case, and carry no quotes.
        Assert.Equal("Id ne 3f1c2b8e-7d4a-4e5f-9a6b-1c2d3e4f5a60", new Filter("Id", Filter.Operator.Ne, Filter.Type.Guid, "{3F1C2B8E-7D4A-4E5F-9A6B-1C2D3E4F5A60}").ToString());
        // UTC times are written with milliseconds and a Z suffix.
        Assert.Equal("CreationTime lt 2026-12-01T12:00:00.000Z", new Filter("CreationTime", Filter.Operator.Before, Filter.Type.DateTime, new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc)).ToString());
        // An unsupported operator or an unparsable guid throws only when the text is built, not at
        // construction.
        Assert.Throws<OrchestratorServiceException>(() => new Filter("Name", Filter.Operator.MatchesPattern, Filter.Type.String, "x").ToString());
        Assert.Throws<OrchestratorServiceException>(() => new Filter("Id", Filter.Operator.Eq, Filter.Type.Guid, "not-a-guid").ToString());
    }
}
