using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.NagiosXi;
using Evmeto.IntegrationPack.NagiosXi.Activities;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using NagiosXi.Server;
using Orchestrator.Host;
using Xunit;

/// <summary>The stand-in with seed.json loaded, and the contexts ActivityBase.Execute builds, behind its licence check.</summary>
public class NagiosFixture : IDisposable
{
    /// <summary>
    /// The server starts as soon as the fixture is built, with the user, password and key that
    /// Config uses by default; passing another key or password to Config is how tests get a refused
    /// request.
    /// </summary>
    public readonly NagiosXiServer Server = new NagiosXiServer("nagiosadmin", "secret", "api-key").Start();

    /// <summary>
    /// seed.json is read from the test output directory, so it must be copied next to the test
    /// assembly; hosts such as web01 and db01 in the expected strings come from it.
    /// </summary>
    public NagiosFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    /// <summary>
    /// TimeoutSeconds bounds each HTTP call the service makes.
    /// </summary>
    public ServiceConfiguration Config(string key = "api-key", string password = "secret") =>
        new NagiosXiConfiguration { ServerUrl = Server.Url, UserName = "nagiosadmin", Password = password, Key = key, TimeoutSeconds = 10 }.ServiceConfig;

    public (ActivityResponse, ExecuteContext) Context(string[] inputs, IFilterCriteria[] filters = null, ServiceConfiguration config = null, INagiosApiService service = null)
    {
        // Split and IndexOf both stop at the first '=', so "Comment=a=b" gives key "Comment" and
        // value "a=b"; a repeated key makes ToDictionary throw.
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var response = new ActivityResponse(request.Filters);
        var logger = new ActivityLogger(Strings.EvmetoNagiosXiIp, response);
        // A service passed in replaces the real NagiosApiService, as CommandsNotCarriedOut does;
        // otherwise one is built from config, or from the default Config() when config is null.
        return (response, new ExecuteContext(request, response, logger, service ?? new NagiosApiService(config ?? Config())));
    }

    /// <summary>Runs a command and returns the response with one "output|output" line an item, of the outputs asked for.</summary>
    public (ActivityResponse, List<string>) Run(string command, string[] inputs, IFilterCriteria[] filters = null, params string[] outputs)
    {
        var (response, ctx) = Context(inputs, filters);
        CommandFactory.CreateCommand(command).Execute(ctx);
        // Each output is found with First, so naming an output the item lacks throws;
        // Convert.ToString turns a bool into "True", formats a DateTime in the current culture and
        // turns null into "". Outputs "Host ID" and "Host Name" on the web01 item give "1|web01".
        // With no outputs, each item gives "", so the list still counts items.
        return (response, response.Items.Select(i => string.Join("|", outputs.Select(o => Convert.ToString(i.First(p => p.Key == o).Value)))).ToList());
    }

    /// <summary>
    /// Single throws unless the name was published exactly once, so this also checks that it is not
    /// repeated.
    /// </summary>
    public static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    public static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    /// <summary>
    /// A one-day window for the log, alert and state history commands; the Start Time string is
    /// also expected back as a published value.
    /// </summary>
    public static readonly string[] Window = { "Start Time=2024-05-01T00:00:00", "End Time=2024-05-02T00:00:00" };
}

public class NagiosXiJobTests : IClassFixture<NagiosFixture>
{
    private readonly NagiosFixture nx;

    public NagiosXiJobTests(NagiosFixture nx) { this.nx = nx; }

    [Fact]
    public void GetHosts_SendsFiltersToTheServer()
    {
        // Only the seeded host whose name starts with "web" is expected, with its notification
        // flag printed as "True".
        var (response, items) = nx.Run("Get Hosts", new string[0], new[] { NagiosFixture.Filter("Host Name", Relation.StartsWith, "web") }, "Host ID", "Host Name", "Host Address", "Notifications Enabled");
        Assert.Equal(new[] { "1|web01|10.0.0.11|True" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Host Count"));
    }
}

public class NagiosXiReadTests : IClassFixture<NagiosFixture>
{
    private readonly NagiosFixture nx;

    public NagiosXiReadTests(NagiosFixture nx) { this.nx = nx; }

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        // Each activity type in the pack assembly must design with outputs and no inputs, and
        // running it must fail inside the licence validator, which the stack trace shows.
        foreach (var activity in ActivityHost.Activities(typeof(ActivityBase).Assembly))
        {
            Assert.NotEmpty(ActivityHost.Design(activity, null, null).Outputs);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, null, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void GetServices_ByHostName()
    {
        var (response, items) = nx.Run("Get Services", new string[0], new[] { NagiosFixture.Filter("Host Name", Relation.EqualTo, "web01") }, "Service ID", "Service Description");
        Assert.Equal(new[] { "21|HTTP", "22|Disk" }, items);
        Assert.Equal(2, NagiosFixture.Published(response, "Service Count"));
    }

    [Fact]
    public void GetHostStatus_MapsStateNamesAndPostFiltersCheckAttempt()
    {
        var (response, items) = nx.Run("Get Host Status", new string[0],
            new[] { NagiosFixture.Filter("Current State", Relation.NotEqualTo, "UP"), NagiosFixture.Filter("Is Pending", Relation.EqualTo, "false"),
                    NagiosFixture.Filter("Current Check Attempt", Relation.GreaterThanOrEqualTo, "3") },
            "Host Name", "Current State", "State Type", "Last State Change");
        // The expected time is concatenated as a DateTime, so it is formatted in the same culture
        // that Run uses.
        Assert.Equal(new[] { "db01|DOWN|HARD|" + new DateTime(2024, 5, 1, 10, 0, 0) }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Host Status Count"));
        // With no outputs asked for, an empty list means no item passed the check-attempt filter.
        Assert.Empty(nx.Run("Get Host Status", new string[0], new[] { NagiosFixture.Filter("Current Check Attempt", Relation.LessThan, "1") }).Item2);
    }

    [Fact]
    public void GetServiceStatus_ByHostAndState()
    {
        var (_, items) = nx.Run("Get Service Status", new string[0],
            new[] { NagiosFixture.Filter("Host Name", Relation.EqualTo, "web01"), NagiosFixture.Filter("Current State", Relation.EqualTo, "WARNING") },
            "Host Name", "Service Name", "Current State", "Status Text");
        Assert.Equal(new[] { "web01|HTTP|WARNING|HTTP WARNING: slow" }, items);
    }

    [Fact]
    public void GetAlerts_KeepsAlertTypesOnly_AndSplitsEntryData()
    {
        var (response, items) = nx.Run("Get Alerts", NagiosFixture.Window, null, "Alert Type", "Host Name", "Service Description", "State Type", "Alert Text");
        // Only alert entries are kept, in this order; a host alert has an empty service
        // description.
        Assert.Equal(new[] { "SERVICE_WARNING|web01|HTTP|HARD|HTTP WARNING: slow", "HOST_DOWN|db01||HARD|CRITICAL - Host Unreachable" }, items);
        Assert.Equal(2, NagiosFixture.Published(response, "Alert Count"));
        Assert.Equal("2024-05-01T00:00:00", NagiosFixture.Published(response, "Start Time"));
    }

    [Theory]
    [InlineData(Relation.EqualTo, "HOST_DOWN", "HOST_DOWN")]
    [InlineData(Relation.GreaterThanOrEqualTo, "SERVICE_OK", "SERVICE_WARNING")]
    [InlineData(Relation.LessThan, "HOST_UNREACHABLE", "HOST_DOWN")]
    public void GetAlerts_AlertTypeRelationsBecomeTypeLists(Relation relation, string value, string expected)
    {
        // Each relation on Alert Type is expected to leave exactly one alert from the window.
        var (_, items) = nx.Run("Get Alerts", NagiosFixture.Window, new[] { NagiosFixture.Filter("Alert Type", relation, value) }, "Alert Type");
        Assert.Equal(new[] { expected }, items);
    }

    [Fact]
    public void GetLogEntries_ByEntryType()
    {
        var (response, items) = nx.Run("Get Log Entries", NagiosFixture.Window, new[] { NagiosFixture.Filter("Entry Type", Relation.EqualTo, "HOST_NOTIFICATION") }, "Entry Type", "Entry Details");
        Assert.Equal(new[] { "HOST_NOTIFICATION|HOST NOTIFICATION: nagiosadmin;db01;DOWN;notify-host-by-email;CRITICAL - Host Unreachable" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Log Entry Count"));
    }

    [Fact]
    public void GetStateHistory_ReadsServiceStatesWithOffset()
    {
        // With Object Type SERVICE, only the service warning matches the combined state value, and
        // its previous state is published as Last State.
        var (response, items) = nx.Run("Get State History", NagiosFixture.Window,
            new[] { NagiosFixture.Filter("Object Type", Relation.EqualTo, "SERVICE"), NagiosFixture.Filter("State", Relation.EqualTo, "HOST_DOWN/SERVICE_WARNING") },
            "Host Name", "Service Description", "Object Type", "State", "Last State");
        Assert.Equal(new[] { "web01|HTTP|SERVICE|SERVICE_WARNING|SERVICE_OK" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "State Entry Count"));
    }

    [Fact]
    public void GetScheduledDowntime_PostFiltersDowntimeType()
    {
        // Two db01 downtimes differ only in fixed and duration; the fixed=0 row is expected as
        // FLEXIBLE with 3600, so the fixed=1 row must be dropped by the Downtime Type filter.
        nx.Server.Add("downtime", new Dictionary<string, object> { ["host_name"] = "db01", ["objecttype_id"] = 1, ["comment_data"] = "patching", ["fixed"] = 0, ["duration"] = 3600 });
        nx.Server.Add("downtime", new Dictionary<string, object> { ["host_name"] = "db01", ["objecttype_id"] = 1, ["comment_data"] = "patching", ["fixed"] = 1, ["duration"] = 600 });
        var (response, items) = nx.Run("Get Scheduled Downtime", new string[0],
            new[] { NagiosFixture.Filter("Comment", Relation.Contains, "patch"), NagiosFixture.Filter("Downtime Type", Relation.EqualTo, "FLEXIBLE") },
            "Host Name", "Object Type", "Downtime Type", "Duration (sec)");
        Assert.Equal(new[] { "db01|HOST|FLEXIBLE|3600" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Scheduled Downtime Count"));
    }

    [Theory]
    [InlineData("Host Name", Relation.EqualTo, "web<01>", "invalid characters:  < >")]
    [InlineData("Host Name", Relation.Contains, "a\\b", "invalid characters:  \\")]
    [InlineData("Host Name", Relation.Matches, "web.*", "Invalid filter relation specified: ")]
    public void RestFilters_RejectWhatTheApiCannotTake(string name, Relation relation, string value, string message)
    {
        // Each bad filter must fail before any result is returned, with the message named in the
        // case.
        var error = Assert.ThrowsAny<Exception>(() => nx.Run("Get Hosts", new string[0], new[] { NagiosFixture.Filter(name, relation, value) }));
        Assert.Contains(message, error.Message);
    }

    [Fact]
    public void RestFilters_WildcardEscapesAreSentAsLiterals()
    {
        nx.Server.Add("host", new Dictionary<string, object> { ["host_name"] = "load_100%", ["address"] = "10.0.0.99" });
        // The backslash-escaped _ and % are expected to match literally, so only the added
        // "load_100%" host is returned.
        var (_, items) = nx.Run("Get Hosts", new string[0], new[] { NagiosFixture.Filter("Host Name", Relation.EndsWith, "\\_100\\%") }, "Host Address");
        Assert.Equal(new[] { "10.0.0.99" }, items);
    }

    [Fact]
    public void ReversedWindow_AndWrongApiKey_Fail()
    {
        // A Start Time after End Time is rejected.
        var reversed = Assert.ThrowsAny<Exception>(() => nx.Run("Get State History", new[] { "Start Time=2024-05-02T00:00:00", "End Time=2024-05-01T00:00:00" }));
        Assert.Contains("Start Time must be less than or equal to End Time", reversed.Message);
        // A context built with a wrong API key makes the real request fail with
        // NagiosServiceException.
        var (_, ctx) = nx.Context(new string[0], null, nx.Config(key: "wrong"));
        var denied = Assert.Throws<NagiosServiceException>(() => CommandFactory.CreateCommand("Get Hosts").Execute(ctx));
        Assert.Contains("Nagios HTTP request error", denied.Message);
    }
}

public class NagiosXiCommandTests : IClassFixture<NagiosFixture>
{
    private readonly NagiosFixture nx;

    public NagiosXiCommandTests(NagiosFixture nx) { this.nx = nx; }

    [Fact]
    public void AcknowledgeProblem_WaitsUntilStatusShowsIt()
    {
        // Wait To Complete with a 20 second timeout returns only once status shows the
        // acknowledgement; Is Sticky=true is read back as STICKY.
        var (response, _) = nx.Run("Acknowledge Problem", new[] { "Object Type=HOST", "Host Name=db01", "Is Sticky=true", "Send Notification=false",
            "Persistent Comment=false", "Comment=on it", "Wait To Complete=true", "Wait Timeout (sec)=20" });
        Assert.Equal(true, NagiosFixture.Published(response, "Problem Acknowledged"));
        var (_, items) = nx.Run("Get Host Status", new string[0], new[] { NagiosFixture.Filter("Host Name", Relation.EqualTo, "db01") }, "Problem Acknowledged", "Acknowledgement Type");
        Assert.Equal(new[] { "True|STICKY" }, items);
    }

    [Fact]
    public void RemoveAcknowledgement_OfService_WaitsUntilRemoved()
    {
        // The service name is published back alongside the result.
        var (response, _) = nx.Run("Remove Acknowledgement", new[] { "Object Type=SERVICE", "Host Name=db01", "Service Name=MySQL", "Wait To Complete=true", "Wait Timeout (sec)=20" });
        Assert.Equal(true, NagiosFixture.Published(response, "Acknowledgement Removed"));
        Assert.Equal("MySQL", NagiosFixture.Published(response, "Service Name"));
    }

    [Theory]
    [InlineData("Acknowledge Problem", "Problem Acknowledged", new[] { "Object Type=HOST", "Host Name=db02", "Is Sticky=true", "Send Notification=false", "Persistent Comment=false", "Comment=x" })]
    [InlineData("Remove Acknowledgement", "Acknowledgement Removed", new[] { "Object Type=SERVICE", "Host Name=db02", "Service Name=Backup" })]
    public void WaitWithoutTimeout_EndsAfterOneCheck_WhenTheStatusNeverChanges(string command, string output, string[] inputs)
    {
        // db02 is down and unacknowledged, while its Backup service is critical and already
        // acknowledged, so neither command's target state is ever reached once commands are
        // swallowed.
        nx.Server.Add("hoststatus", new Dictionary<string, object> { ["name"] = "db02", ["current_state"] = 1, ["problem_acknowledged"] = 0 });
        nx.Server.Add("servicestatus", new Dictionary<string, object> { ["host_name"] = "db02", ["name"] = "Backup", ["current_state"] = 2, ["problem_acknowledged"] = 1 });
        // No Wait Timeout input is given, and CommandsNotCarriedOut keeps the status unchanged.
        var (response, ctx) = nx.Context(inputs.Concat(new[] { "Wait To Complete=true" }).ToArray(), service: new CommandsNotCarriedOut(nx.Config()));
        // The 20 second bound makes a wait loop that never ends fail the test instead of hanging
        // it; the output must then be false after a single status check.
        Assert.True(Task.Run(() => CommandFactory.CreateCommand(command).Execute(ctx)).Wait(TimeSpan.FromSeconds(20)));
        Assert.Equal(false, NagiosFixture.Published(response, output));
    }

    [Fact]
    public void ScheduleDowntime_ForHostGroupServices()
    {
        var (response, _) = nx.Run("Schedule Downtime", new[] { "Downtime Scope=HOSTGROUP_SERVICE", "Host Group Name=web", "Comment=release",
            "Start Time=2024-06-01T22:00:00", "End Time=2024-06-02T02:00:00", "Downtime Type=FLEXIBLE", "Duration Hours=1", "Duration Minutes=30", "Triggered By=7" });
        Assert.Equal("web", NagiosFixture.Published(response, "Host Group Name"));
        var (_, items) = nx.Run("Get Scheduled Downtime", new string[0], new[] { NagiosFixture.Filter("Comment", Relation.EqualTo, "release") },
            "Host Name", "Service Description", "Downtime Type", "Duration (sec)", "Triggered By", "Scheduled Start Time");
        // Scheduling for the services of host group "web" gives one downtime row for each web01
        // service, HTTP and Disk, each carrying Triggered By 7.
        Assert.Equal(new[] { "web01|HTTP|FLEXIBLE|5400|7|" + new DateTime(2024, 6, 1, 22, 0, 0), "web01|Disk|FLEXIBLE|5400|7|" + new DateTime(2024, 6, 1, 22, 0, 0) }, items);
    }

    [Fact]
    public void Commands_ReportTheServersErrorPage_AndRefusedCredentials()
    {
        // web01 is not in a problem state, so the server's error page text must reach the
        // exception message.
        var notAProblem = Assert.Throws<NagiosServiceException>(() => nx.Run("Acknowledge Problem", new[] { "Object Type=HOST", "Host Name=web01",
            "Is Sticky=false", "Send Notification=false", "Persistent Comment=false", "Comment=x", "Wait To Complete=false" }));
        Assert.Contains("not in a problem state", notAProblem.Message);
        // A wrong password must surface as an HTTP 401 error.
        var (_, ctx) = nx.Context(new[] { "Object Type=HOST", "Host Name=db01", "Wait To Complete=false" }, null, nx.Config(password: "wrong"));
        var refused = Assert.Throws<NagiosServiceException>(() => CommandFactory.CreateCommand("Remove Acknowledgement").Execute(ctx));
        Assert.Contains("401", refused.Message);
    }

    /// <summary>
    /// Input names such as "Montior Interval (sec)" must match the commands' input names exactly as
    /// written.
    /// </summary>
    [Theory]
    [InlineData("Schedule Downtime", new[] { "Downtime Scope=SERVICEGROUP_HOST", "Service Group Name=databases", "Comment=c", "Start Time=2024-06-01T22:00:00",
        "End Time=2024-06-02T02:00:00", "Downtime Type=FLEXIBLE" }, "requires 'Duration Hours'")]
    [InlineData("Acknowledge Problem", new[] { "Object Type=SERVICE", "Host Name=db01", "Comment=c" }, "requires 'Service Name'")]
    [InlineData("Monitor Log Entries", new[] { "Montior Interval (sec)=5" }, "at least 15 seconds")]
    [InlineData("Monitor Alerts", new[] { "Montior Interval (sec)=15", "Host Group Name=nosuch" }, "host group 'nosuch' does not exist")]
    [InlineData("Monitor Service Status", new[] { "Montior Interval (sec)=15", "Service Group Name=nosuch" }, "service group 'nosuch' does not exist")]
    public void Commands_CheckInputsBeforeSending(string command, string[] inputs, string message)
    {
        // Each check fails before any command is sent, with the message listed for its case.
        var error = Assert.ThrowsAny<Exception>(() => nx.Run(command, inputs));
        Assert.Contains(message, error.Message);
    }
}

/// <summary>A server that takes each command but never carries it out, so no status changes.</summary>
public class CommandsNotCarriedOut : NagiosApiService, INagiosApiService
{
    /// <summary>
    /// Queries still reach the real server through the base class.
    /// </summary>
    public CommandsNotCarriedOut(ServiceConfiguration configuration) : base(configuration) { }

    /// <summary>
    /// Because the class lists INagiosApiService again, this hiding method takes over the
    /// interface's ExecuteCommand, so commands sent through the interface do nothing.
    /// </summary>
    public new void ExecuteCommand(NagiosCommand command, IFilterBuilder filterBuilder) { }
}
