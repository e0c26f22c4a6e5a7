/*
 * Runs the pack's Spectrum commands against an in-process SpectrumServer loaded from seed.xml,
 * handing each command straight to an ExecuteContext over an XmlWire provider so the activity's
 * licence check is not on the path. Each test class shares one SpectrumFixture through xUnit's
 * IClassFixture, so alarms and models that one test adds or changes stay visible to later tests in
 * that class. Results are read from the response's items and published values, or from the
 * attributes the server has stored. SpectrumHostTests instead goes through ActivityHost, where
 * every run is expected to fail inside the licence validator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.CA.Spectrum.Activities;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Spectrum.Server;
using Xunit;

/// <summary>Each test class gets its own stand-in, loaded from seed.xml.</summary>
public class SpectrumFixture : IDisposable
{
    /// <summary>
    /// Alarm ids that the tests expect seed.xml to contain; tests look them up, change them and
    /// check for them in error messages.
    /// </summary>
    public const string Critical = "5a3f1c20-0001-1000-a001-0000000000a1", Minor = "5a3f1c20-0002-1000-a001-0000000000b2";

    /// <summary>
    /// Started as the field is set, so the server is already running when the constructor loads the
    /// seed; Dispose stops it when the class's tests are done.
    /// </summary>
    public readonly SpectrumServer Server = new SpectrumServer("spectrum", "secret").Start();

    /// <summary>
    /// seed.xml is read from the test output directory; if it is missing, the fixture and every
    /// test in the class fail.
    /// </summary>
    public SpectrumFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml")));

    public void Dispose() => Server.Dispose();

    /// <summary>Runs a command as the activity hands it on after the licence check: through its ExecuteContext.</summary>
    public ActivityResponse Run<T>(T command, string[] inputs = null, IFilterCriteria[] filters = null, string password = "secret") where T : ISpectrumCommand
    {
        // Each input "Name=Value" splits at its first '=', so "A=b=c" gives key "A" and value
        // "b=c"; a repeated name makes ToDictionary throw, and null inputs give an empty request.
        var request = new ActivityRequest((inputs ?? new string[0]).ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        // The response shares the request's filter collection, so published items are matched
        // against the same filters.
        var response = new ActivityResponse(request.Filters);
        // A new XmlWire per run, disposed afterwards; the password parameter lets a test sign in
        // with other credentials.
        using (var provider = new XmlWire(Server.Url, "spectrum", password))
            new ExecuteContext(provider, request, response).Execute(command);
        return response;
    }

    /// <summary>
    /// Wraps the criteria in a throwaway request with no inputs, only to get the filter collection
    /// it builds.
    /// </summary>
    public static IFilterCollection Filters(params IFilterCriteria[] filters) => new ActivityRequest(new Dictionary<string, string>(), filters).Filters;

    /// <summary>
    /// Single throws when the name is absent or repeated, so each assertion that uses these helpers
    /// also checks that the output appears exactly once.
    /// </summary>
    public static object Value(List<KeyValuePair<string, object>> item, string name) => item.Single(p => p.Key == name).Value;

    public static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;
}

public class SpectrumAlarmTests : IClassFixture<SpectrumFixture>
{
    private readonly SpectrumFixture sp;

    public SpectrumAlarmTests(SpectrumFixture sp) { this.sp = sp; }

    [Fact]
    public void GetAlarm_SendsFiltersAndPublishesChoiceLabelsAndHex()
    {
        // The filter goes to the command, and the test expects exactly one seeded alarm to match
        // it.
        var response = sp.Run(new GetAlarmCommand { Filters = SpectrumFixture.Filters(new FilterCriteria("Severity", Relation.EqualTo, "Critical")) });
        var alarm = Assert.Single(response.Items);
        Assert.Equal(SpectrumFixture.Critical, SpectrumFixture.Value(alarm, "Alarm Id"));
        Assert.Equal("Critical", SpectrumFixture.Value(alarm, "Severity"));
        // Cause Code is expected here as hex text; the monitor test expects it as the integer 74.
        Assert.Equal("0x10004", SpectrumFixture.Value(alarm, "Cause Code"));
        Assert.Equal(1, SpectrumFixture.Published(response, "Alarm Count"));
    }
}

public class SpectrumAlarmJobTests : IClassFixture<SpectrumFixture>
{
    private readonly SpectrumFixture sp;

    public SpectrumAlarmJobTests(SpectrumFixture sp) { this.sp = sp; }

    [Fact]
    public void GetAlarm_FollowsNextLinksAcrossPages()
    {
        // 150 alarms is more than one page, so GetAlarm has to follow the next links the server
        // returns.
        for (var i = 0; i < 150; i++)
            sp.Server.AddAlarm("paged-" + i, new Dictionary<string, string> { ["0x11f56"] = "5", ["0x12022"] = "batch" });
        // "bat" matches the "batch" ticket on every added alarm; the count of 150 requires that no
        // seeded alarm has a ticket starting with "bat".
        var response = sp.Run(new GetAlarmCommand { Filters = SpectrumFixture.Filters(new FilterCriteria("Trouble Ticket Id", Relation.StartsWith, "bat")) });
        Assert.Equal(150, response.Items.Count);
        // Each alarm's severity attribute holds "5", and the command is expected to publish the
        // label "Suppressed" instead of the number.
        Assert.All(response.Items, item => Assert.Equal("Suppressed", SpectrumFixture.Value(item, "Severity")));
        Assert.Equal(150, SpectrumFixture.Published(response, "Alarm Count"));
    }

    [Fact]
    public void GetAlarmById_PublishesThatAlarm()
    {
        var response = sp.Run(new GetAlarmByIdCommand { Id = SpectrumFixture.Minor });
        var alarm = Assert.Single(response.Items);
        Assert.Equal("Minor", SpectrumFixture.Value(alarm, "Severity"));
        Assert.Equal("BAD LINK DETECTED", SpectrumFixture.Value(alarm, "Alarm Title"));
    }

    [Fact]
    public void AcknowledgeAlarm_SetsTheAttribute_AndRejectsUnknownOrMissingIds()
    {
        sp.Run(new AcknowledgeAlarmCommand { AlarmId = SpectrumFixture.Minor, Acknowledge = true });
        // The acknowledgement is stored as the lowercase text "true", which is how XmlWire writes
        // the boolean into the query string.
        Assert.Equal("true", sp.Server.Alarm(SpectrumFixture.Minor)["0x11f4d"]);
        Assert.Contains("no-such-alarm", Assert.ThrowsAny<Exception>(() => sp.Run(new AcknowledgeAlarmCommand { AlarmId = "no-such-alarm", Acknowledge = true })).Message);
        // Acknowledge is left at its default; the empty AlarmId must be rejected with a message
        // that names the "Alarm Id" input.
        Assert.Contains("Alarm Id", Assert.ThrowsAny<Exception>(() => sp.Run(new AcknowledgeAlarmCommand { AlarmId = "" })).Message);
    }

    [Fact]
    public void UpdateAlarm_ThroughTheProvidersOwnRequest_SetsEachMappedAttribute()
    {
        // Inputs come from an ActivityRequest, so the command reads them the way it does inside
        // the activity; the "&" checks that the value survives escaping in the request body.
        sp.Run(new UpdateAlarmCommand { AlarmId = SpectrumFixture.Critical, Inputs = new ActivityRequest(new Dictionary<string, string>
        {
            ["Status"] = "Working on it & more", ["Trouble Ticket Id"] = "INC-42", ["Troubleshooter Model Handle"] = "Ops Team (0x1000c3)"
        }).Inputs });
        var alarm = sp.Server.Alarm(SpectrumFixture.Critical);
        Assert.Equal("Working on it & more", alarm["0x11f4f"]);
        Assert.Equal("INC-42", alarm["0x12022"]);
        // The troubleshooter input "Ops Team (0x1000c3)" is expected to be stored as just the
        // handle inside the parentheses.
        Assert.Equal("0x1000c3", alarm["0x11fc6"]);
        Assert.ThrowsAny<Exception>(() => sp.Run(new UpdateAlarmCommand { AlarmId = "no-such-alarm", Inputs = new ActivityRequest(new Dictionary<string, string> { ["Status"] = "x" }).Inputs }));
    }

    [Fact]
    public async System.Threading.Tasks.Task UpdateAlarm_ClosesItsResponse_SoLaterUpdatesToTheHostAreAnswered()
    {
        // Under Mono an unclosed response holds one of the host's two connections only when its body came apart from its head.
        var update = new UpdateAlarmCommand { AlarmId = SpectrumFixture.Minor, Inputs = new ActivityRequest(new Dictionary<string, string> { ["Trouble Ticket Id"] = "INC-7" }).Inputs };
        // Ten updates one after another on a pool thread; if earlier responses stayed open and
        // held the connections, a later update would never be answered.
        var updates = System.Threading.Tasks.Task.Run(() => { for (var i = 0; i < 10; i++) sp.Run(update); });
        // The 30-second delay turns a hang into a failed assertion, because then the delay task
        // wins WhenAny instead of the updates.
        Assert.Same(updates, await System.Threading.Tasks.Task.WhenAny(updates, System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(30))));
        // Awaiting rethrows any exception from the updates, which WhenAny alone would not surface.
        await updates;
    }

    [Fact]
    public void ClearAlarm_RemovesIt_AndReportsNotClearableAndUnknownAlarms()
    {
        // Unlike the seeded Minor alarm, this alarm carries 0x11f9b = "true"; the test expects
        // clearing to succeed here and to fail for Minor.
        sp.Server.AddAlarm("to-clear", new Dictionary<string, string> { ["0x11f9b"] = "true" });
        sp.Run(new ClearAlarmCommand { AlarmId = "to-clear" });
        Assert.Null(sp.Server.Alarm("to-clear"));
        // A second clear of the removed alarm must fail with a message that names its id.
        Assert.Contains("to-clear", Assert.ThrowsAny<Exception>(() => sp.Run(new ClearAlarmCommand { AlarmId = "to-clear" })).Message);
        var notClearable = Assert.ThrowsAny<Exception>(() => sp.Run(new ClearAlarmCommand { AlarmId = SpectrumFixture.Minor }));
        // The failed clear must leave the Minor alarm in place.
        Assert.NotNull(sp.Server.Alarm(SpectrumFixture.Minor));
        Assert.Contains(SpectrumFixture.Minor, notClearable.Message);
    }
}

public class SpectrumModelJobTests : IClassFixture<SpectrumFixture>
{
    private readonly SpectrumFixture sp;

    public SpectrumModelJobTests(SpectrumFixture sp) { this.sp = sp; }

    /// <summary>Puts the support files where the pack reads them (HostSystem), as the pack's installation does.</summary>
    private static void Install()
    {
        var support = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Support");
        // Directories are created first because File.Copy does not create them; overwrite is true,
        // so both tests that need the files can call Install in the same run.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Evmeto.IntegrationPack.CA.Spectrum.Data.HostSystem.GetEventTypesFilePath)));
        File.Copy(Path.Combine(support, "EventTypes.xml"), Evmeto.IntegrationPack.CA.Spectrum.Data.HostSystem.GetEventTypesFilePath, true);
        Directory.CreateDirectory(Evmeto.IntegrationPack.CA.Spectrum.Data.HostSystem.GetModelTypesFolderPath);
        File.Copy(Path.Combine(support, "ModelTypes", "Device.xml"), Path.Combine(Evmeto.IntegrationPack.CA.Spectrum.Data.HostSystem.GetModelTypesFolderPath, "Device.xml"), true);
    }

    [Fact]
    public void SetMaintenanceMode_UnmanagesTheModelOfTheHandle_AndDisablingManagesItAgain()
    {
        // 0x1295d is isManaged: a model in maintenance is not managed.
        sp.Run(new SetMaintenanceModeCommand { ModelHandle = "core-router-1 (0x1000a1)", MaintenanceModeState = MaintenanceModeState.Disable });
        Assert.Equal("true", sp.Server.Model("0x1000a1")["0x1295d"]);
        // A bare handle works as well as "name (handle)"; both forms refer to model 0x1000a1.
        sp.Run(new SetMaintenanceModeCommand { ModelHandle = "0x1000a1", MaintenanceModeState = MaintenanceModeState.Enable });
        Assert.Equal("false", sp.Server.Model("0x1000a1")["0x1295d"]);
        // An empty handle must be rejected with a message that names the "Model Handle" input.
        Assert.Contains("Model Handle", Assert.ThrowsAny<Exception>(() => sp.Run(new SetMaintenanceModeCommand { ModelHandle = "" })).Message);
    }

    [Fact]
    public void CreateEvent_SendsTheVarbindsOfItsEventType_AndPublishesTheEventId()
    {
        Install();
        // Each input name carries a type letter and a varbind id in braces; the test expects the
        // event type file to turn them into varbinds.
        var inputs = new ActivityRequest(new Dictionary<string, string> { ["Message {S 0x10001}"] = "disk full", ["Source {S 0x10002}"] = "runbook" }).Inputs;
        var response = sp.Run(new CreateEventCommand { ModelHandle = "core-router-1 (0x1000a1)", EventCode = "0xfff00000", Inputs = inputs });
        Assert.True(Guid.TryParse((string)SpectrumFixture.Published(response, "Event Id"), out _));
        // Events.Last() is the most recent event the server received; its text must hold the model
        // handle, an input value and a varbind id.
        var sent = sp.Server.Events.Last().ToString();
        Assert.Contains("0x1000a1", sent);
        Assert.Contains("disk full", sent);
        Assert.Contains("0x10002", sent);
    }

    [Fact]
    public void GetModel_FiltersByTheModelTypeFileAttributes()
    {
        Install();
        // GetModel reads its attribute names from Device.xml, so Install must run first; exactly
        // one seeded model name is expected to contain "switch".
        var response = sp.Run(new GetModelCommand { ModelTypeFileName = "Device.xml", Filters = SpectrumFixture.Filters(new FilterCriteria("Name", Relation.Contains, "switch")) });
        var model = Assert.Single(response.Items);
        Assert.Equal("edge-switch-2", SpectrumFixture.Value(model, "Name"));
        Assert.Equal("10.0.0.2", SpectrumFixture.Value(model, "Network Address"));
        // Throws, not ThrowsAny: a missing model type file must raise exactly
        // ApplicationException.
        Assert.Throws<ApplicationException>(() => sp.Run(new GetModelCommand { ModelTypeFileName = "Missing.xml", Filters = SpectrumFixture.Filters() }));
    }
}

public class SpectrumMonitorTests : IClassFixture<SpectrumFixture>
{
    private readonly SpectrumFixture sp;

    public SpectrumMonitorTests(SpectrumFixture sp) { this.sp = sp; }

    /// <summary>
    /// MonitorAlarmCommand blocks until a matching change arrives, so it runs on a background
    /// thread while this thread makes the change.
    /// </summary>
    private ActivityResponse Fire(MonitorType type, IFilterCriteria[] filters, Action change)
    {
        ActivityResponse response = null;
        Exception error = null;
        var run = new System.Threading.Thread(() =>
        {
            try { response = sp.Run(new MonitorAlarmCommand { MonitorInterval = 1, MonitorType = type, Filters = SpectrumFixture.Filters(filters) }); }
            catch (Exception e) { error = e; }
        }) { IsBackground = true };
        // The subscription count is taken before the monitor starts, so any change in it shows
        // that the monitor has subscribed.
        var subscriptions = sp.Server.SubscriptionCount;
        run.Start();
        while (sp.Server.SubscriptionCount == subscriptions && run.IsAlive) System.Threading.Thread.Sleep(100);
        change();
        // A background thread cannot keep the test process alive if the monitor never returns; the
        // 30-second Join bounds the wait.
        Assert.True(run.Join(TimeSpan.FromSeconds(30)), type + " did not fire");
        // An exception caught on the monitor thread only becomes visible here.
        Assert.Null(error);
        return response;
    }

    [Fact]
    public void MonitorAlarm_New_FiresOnAMatchingNewAlarmOnly()
    {
        var response = Fire(MonitorType.New, new IFilterCriteria[] { new FilterCriteria("Severity", Relation.EqualTo, "Major") }, () =>
        {
            // The minor alarm is added first and does not match the filter, so the monitor must
            // skip it and fire only on the major one.
            sp.Server.AddAlarm("new-minor", new Dictionary<string, string> { ["0x11f56"] = "1" });
            sp.Server.AddAlarm("new-major", new Dictionary<string, string> { ["0x11f56"] = "2", ["0x11f50"] = "74" });
        });
        var alarm = Assert.Single(response.Items);
        Assert.Equal("new-major", SpectrumFixture.Value(alarm, "Alarm Id"));
        Assert.Equal(74, SpectrumFixture.Value(alarm, "Cause Code"));
        Assert.Equal(1, SpectrumFixture.Published(response, "Alarm Count"));
    }

    [Fact]
    public void MonitorAlarm_UpdatedAndCleared_FireOnChangesToExistingAlarms()
    {
        // Created before monitoring starts, so later changes are updates to an existing alarm
        // rather than new alarms.
        sp.Server.AddAlarm("watched", new Dictionary<string, string> { ["0x11f56"] = "3", ["0x12022"] = "watch" });
        var updated = Fire(MonitorType.Updated, new IFilterCriteria[] { new FilterCriteria("Trouble Ticket Id", Relation.EqualTo, "watch") },
            () => sp.Server.SetAlarmAttribute("watched", "0x11f4d", "true"));
        Assert.Equal("watched", SpectrumFixture.Value(Assert.Single(updated.Items), "Alarm Id"));

        // Cleared accepts an empty filter list, unlike New and Updated.
        var cleared = Fire(MonitorType.Cleared, new IFilterCriteria[0], () => sp.Server.RemoveAlarm("watched"));
        Assert.Equal("watched", SpectrumFixture.Value(Assert.Single(cleared.Items), "Alarm Id"));
    }

    [Fact]
    public void MonitorAlarm_NewAndUpdatedNeedAFilter()
    {
        Assert.ThrowsAny<Exception>(() => sp.Run(new MonitorAlarmCommand { MonitorInterval = 1, MonitorType = MonitorType.New, Filters = SpectrumFixture.Filters() }));
    }
}

public class SpectrumHostTests
{
    /// <summary>
    /// Nothing listens on port 1; these settings only have to let activities be designed and runs
    /// reach the licence check.
    /// </summary>
    private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
    {
        ["Server URL"] = "http://127.0.0.1:1/spectrum/restful/", ["Server Port"] = "1", ["User Name"] = "spectrum", ["Password"] = "secret"
    };

    [Fact]
    public void Host_RedesignsMonitorAlarmByType_AndEveryRunEndsInLicenceRefusal()
    {
        var monitor = ActivityHost.Find(typeof(SpectrumActivityBase).Assembly, "Monitor Alarm");
        var cleared = ActivityHost.Design(monitor, Settings, new Dictionary<string, string> { ["Monitor Type"] = "Cleared" });
        // After a redesign with Monitor Type "Cleared", the only outputs starting with "Alarm"
        // must be Alarm Id and Alarm Count, in that order.
        Assert.Equal(new[] { "Alarm Id", "Alarm Count" }, cleared.Outputs.Select(o => o.Name).Where(n => n.StartsWith("Alarm")));
        foreach (var activity in ActivityHost.Activities(typeof(SpectrumActivityBase).Assembly))
        {
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, Settings, new Dictionary<string, string>(), null));
            // Each run must fail with a stack trace that passes through the licence validator.
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }
}
