using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xunit;

/// <summary>The monitors poll at their 15 s minimum; each class has its own stand-in so they run side by side. Records are
/// added 8 s in and dated 10 s ahead, so they fall after the monitor's start whatever the start-up takes.</summary>
public abstract class MonitorTestBase : IClassFixture<NagiosFixture>
{
    protected readonly NagiosFixture nx;

    protected MonitorTestBase(NagiosFixture nx) { this.nx = nx; }

    protected static string Now => DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>Starts the monitor, adds records while it waits, and returns what it published when it fired.</summary>
    protected (Orchestrator.Host.ActivityResponse, List<string>) Fire(string command, string[] inputs, Action addRecords, params string[] outputs)
    {
        (Orchestrator.Host.ActivityResponse, List<string>) result = default;
        Exception error = null;
        // The thread runs in the background, so a monitor that never fires cannot keep the test
        // process alive. Its exception is kept and checked on the test thread.
        var run = new Thread(() => { try { result = nx.Run(command, inputs, null, outputs); } catch (Exception e) { error = e; } }) { IsBackground = true };
        run.Start();
        Thread.Sleep(8000);
        addRecords();
        // Sixty seconds leaves room for several 15-second polls.
        Assert.True(run.Join(TimeSpan.FromSeconds(60)), command + " did not fire");
        Assert.Null(error);
        return result;
    }

    /// <summary>
    /// Every entry is stamped 10 s ahead, so it counts as new to a monitor already started.
    /// </summary>
    protected static Dictionary<string, object> LogEntry(int type, string data) =>
        new Dictionary<string, object> { ["instance_id"] = 1, ["entry_time"] = Now, ["logentry_type"] = type, ["logentry_data"] = data };
}

public class MonitorAlertsTests : MonitorTestBase
{
    public MonitorAlertsTests(NagiosFixture nx) : base(nx) { }

    [Fact]
    public void MonitorAlerts_FiresOnNewAlertsOfTheHostGroup()
    {
        var (response, items) = Fire("Monitor Alerts", new[] { "Montior Interval (sec)=15", "Host Group Name=web" }, () =>
        {
            // Only web01's alert is expected to be published; db01's entry must be left out.
            nx.Server.Add("logentries", LogEntry(65536, "SERVICE ALERT: db01;MySQL;CRITICAL;HARD;3;no connection"));
            nx.Server.Add("logentries", LogEntry(8192, "SERVICE ALERT: web01;HTTP;OK;HARD;1;HTTP OK"));
        }, "Alert Type", "Host Name", "Alert Text");
        Assert.Equal(new[] { "SERVICE_OK|web01|HTTP OK" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Alert Count"));
    }
}

public class MonitorLogEntriesTests : MonitorTestBase
{
    public MonitorLogEntriesTests(NagiosFixture nx) : base(nx) { }

    [Fact]
    public void MonitorLogEntries_FiresOnNewEntries()
    {
        var (response, items) = Fire("Monitor Log Entries", new[] { "Montior Interval (sec)=15" },
            () => nx.Server.Add("logentries", LogEntry(512, "EXTERNAL COMMAND: SCHEDULE_HOST_DOWNTIME;web01")), "Entry Type", "Entry Details");
        Assert.Equal(new[] { "EXTERNAL_COMMAND|EXTERNAL COMMAND: SCHEDULE_HOST_DOWNTIME;web01" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Log Entry Count"));
    }
}

public class MonitorHostStatusTests : MonitorTestBase
{
    public MonitorHostStatusTests(NagiosFixture nx) : base(nx) { }

    [Fact]
    public void MonitorHostStatus_FiresOnStateChangesSinceItStarted()
    {
        // Current state 2 is expected to be published as UNREACHABLE.
        var (response, items) = Fire("Monitor Host Status", new[] { "Montior Interval (sec)=15" }, () => nx.Server.Add("hoststatus",
            new Dictionary<string, object> { ["name"] = "app01", ["current_state"] = 2, ["has_been_checked"] = 1, ["last_state_change"] = Now }),
            "Host Name", "Current State");
        Assert.Equal(new[] { "app01|UNREACHABLE" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Host Status Count"));
    }
}

public class MonitorServiceStatusTests : MonitorTestBase
{
    public MonitorServiceStatusTests(NagiosFixture nx) : base(nx) { }

    [Fact]
    public void MonitorServiceStatus_FiresOnChangesInTheServiceGroup()
    {
        var (response, items) = Fire("Monitor Service Status", new[] { "Montior Interval (sec)=15", "Service Group Name=databases" }, () =>
        {
            // Only db01's service is expected to fire for the databases group; web01's change must
            // be ignored.
            nx.Server.Add("servicestatus", new Dictionary<string, object> { ["host_name"] = "web01", ["name"] = "Disk", ["current_state"] = 1, ["last_state_change"] = Now });
            nx.Server.Add("servicestatus", new Dictionary<string, object> { ["host_name"] = "db01", ["name"] = "MySQL", ["current_state"] = 0, ["last_state_change"] = Now });
        }, "Host Name", "Service Name", "Current State");
        Assert.Equal(new[] { "db01|MySQL|OK" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Service Status Count"));
    }
}
