using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Evmeto.IntegrationPack.SolarWinds;
using Evmeto.IntegrationPack.SolarWinds.Activities;
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using SolarWindsOrion.Server;
using Xunit;

/// <summary>A stand-in loaded with seed.json for each test, and the contexts ActivityBase.Execute builds, behind its licence check.</summary>
public class Orion : IDisposable
{
    public static readonly string ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.xml");
    /// <summary>
    /// The user name and password must match those in Config and Settings.
    /// </summary>
    public readonly SwisServer Server = new SwisServer("orion", "secret").Start();

    /// <summary>
    /// xUnit creates a class instance per test, so each test starts from freshly seeded data.
    /// </summary>
    public Orion() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    public SolarWindsConfig Config(string password = "secret") =>
        new SolarWindsConfig { ServerUrl = Server.ServerUrl, UserName = "orion", Password = password, ConfigFilePath = ConfigFile };

    public Dictionary<string, string> Settings => new Dictionary<string, string>
    {
        ["Server URL"] = Server.ServerUrl, ["User Name"] = "orion", ["Password"] = "secret", ["Configuration File Path"] = ConfigFile
    };

    /// <summary>Runs the activity's command as ActivityBase.Execute does after the licence check.</summary>
    public ActivityResponse Run(string command, string[] inputs, params IFilterCriteria[] filters) => Run(CommandFactory.CreateCommand(command), inputs, filters);

    /// <summary>
    /// Each input is "Name=Value", split at the first '=' so values such as URIs can contain '='. A
    /// repeated name throws in ToDictionary.
    /// </summary>
    public ActivityResponse Run(IActivityCmd command, string[] inputs, params IFilterCriteria[] filters)
    {
        var response = new ActivityResponse();
        var logger = new Logger(response, "Evmeto.IntegrationPack.SolarWinds");
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        using (var service = new SolarWindsService(Config().ServiceConfig, logger))
            command.Execute(new ExecuteContext(request, response, logger, service, ConfigFile));
        return response;
    }

    public static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    /// <summary>
    /// Single throws if the output is missing or published twice.
    /// </summary>
    public static object Value(List<KeyValuePair<string, object>> item, string name) => item.Single(o => o.Key == name).Value;

    public static List<object> Column(ActivityResponse response, string name) => response.Items.Select(i => Value(i, name)).ToList();

    /// <summary>
    /// The id is boxed as a long, so it matches only rows that hold long keys.
    /// </summary>
    public Dictionary<string, object> Row(string entity, string key, long id) => Server.Rows(entity).Single(r => Equals(r[key], id));
}

public class PackJobTests : IDisposable
{
    private readonly Orion orion = new Orion();

    public void Dispose() => orion.Dispose();

    /// <summary>
    /// Every activity must design with at least one input or output. Each run must get as far as
    /// the licence validator, shown by its presence in the stack trace.
    /// </summary>
    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(ActivityBase).Assembly))
        {
            var design = ActivityHost.Design(activity, orion.Settings, null);
            Assert.NotEmpty(design.Inputs.Concat<object>(design.Outputs));
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, orion.Settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void GetAlert_FiltersByTextAndMappedSeverity_PublishesDisplayValues()
    {
        // Severity is filtered by its display name, which the pack maps to the server's value.
        // Descending order by triggered time puts 901 first.
        var response = orion.Run("Get Alert", new[] { "Order By=Triggered Date Time", "Descending=true", "Record Limit=10" },
            Orion.Filter("Message", Relation.Contains, "down"), Orion.Filter("Severity", Relation.NotEqualTo, "Informational"));
        Assert.Equal(new object[] { 901L, 900L }, Orion.Column(response, "Active Alert ID"));
        Assert.Equal(new object[] { "Warning", "Critical" }, Orion.Column(response, "Severity"));
        Assert.Equal(new object[] { true, false }, Orion.Column(response, "Multi Object Alert"));
        // The value is converted to UTC before comparing, since it may come back in local time.
        Assert.Equal(new DateTime(2026, 12, 13, 7, 30, 0, DateTimeKind.Utc), ((DateTime)Orion.Column(response, "Triggered Date Time")[0]).ToUniversalTime());
        Assert.Contains(new KeyValuePair<string, object>("Record Count", 2L), response.Published);
    }

    [Fact]
    public void GetAlertHistory_FiltersByMappedEventType_OrdersByTimeStamp()
    {
        var response = orion.Run("Get Alert History", new[] { "Order By=Time Stamp", "Descending=false", "Record Limit=5" },
            Orion.Filter("Event Type", Relation.EqualTo, "Triggered"));
        Assert.Equal(new object[] { 1L, 2L }, Orion.Column(response, "Alert History ID"));
        Assert.Equal(new object[] { "Triggered", "Triggered" }, Orion.Column(response, "Event Type"));
    }

    [Fact]
    public void GetNode_StartsWithEscapesWildcards_AndNotEqualKeepsNulls()
    {
        // In StartsWith the '_' is literal rather than a LIKE single-character wildcard. Likewise
        // '%' is escaped, so "web%" matches nothing.
        var starts = orion.Run("Get Node", new[] { "Order By=Caption" }, Orion.Filter("Caption", Relation.StartsWith, "web_"));
        Assert.Equal(new object[] { "web_01" }, Orion.Column(starts, "Caption"));
        Assert.Empty(orion.Run("Get Node", new string[0], Orion.Filter("Caption", Relation.StartsWith, "web%")).Items);

        var notDown = orion.Run("Get Node", new[] { "Order By=Node ID", "Descending=false" }, Orion.Filter("Status", Relation.NotEqualTo, "Down"));
        Assert.Equal(new object[] { 1L, 3L }, Orion.Column(notDown, "Node ID"));
        Assert.Equal(new object[] { "Up", "Up" }, Orion.Column(notDown, "Status"));
        // Nodes without an unmanage date publish null, not the 1900-01-01 default the query
        // substitutes.
        Assert.All(notDown.Items, i => Assert.Null(Orion.Value(i, "Unmanage From")));
    }

    /// <summary>
    /// Matches passes the value as a LIKE pattern without escaping. DoesNotMatch is not supported
    /// and throws ArgumentOutOfRangeException.
    /// </summary>
    [Theory]
    [InlineData(Relation.Contains, "rtr", "edge-rtr-1")]
    [InlineData(Relation.DoesNotContain, "-", "web_01")]
    [InlineData(Relation.EndsWith, "_01", "web_01")]
    [InlineData(Relation.Matches, "core%", "core-sw-1")]
    [InlineData(Relation.DoesNotMatch, "core%", null)]
    public void StringFilters_MapEachRelationToLike(Relation relation, string value, string expected)
    {
        if (expected == null)
            Assert.Throws<ArgumentOutOfRangeException>(() => orion.Run("Get Node", new string[0], Orion.Filter("Caption", relation, value)));
        else
            Assert.Equal(new object[] { expected }, Orion.Column(orion.Run("Get Node", new string[0], Orion.Filter("Caption", relation, value)), "Caption"));
    }

    [Fact]
    public void GetEngineGetPollerGetSuppressed_ListTheirEntities()
    {
        Assert.Equal(new object[] { "orion-main" }, Orion.Column(orion.Run("Get Engine", new string[0], Orion.Filter("Server Type", Relation.EqualTo, "Primary")), "Server Name"));
        Assert.Equal(new object[] { 12L, 11L }, Orion.Column(orion.Run("Get Poller", new[] { "Order By=Poller ID", "Descending=true" }, Orion.Filter("Net Object", Relation.EqualTo, "N:1")), "Poller ID"));
        var suppressed = orion.Run("Get Suppressed", new string[0]);
        Assert.Equal(new object[] { "swis://localhost/Orion/Orion.Nodes/NodeID=3" }, Orion.Column(suppressed, "Entity URI"));
        // A suppression with no end time publishes null.
        Assert.Null(Orion.Value(suppressed.Items[0], "Suppress Until"));
    }

    [Fact]
    public void GetTriggerObject_ReadsMultiObjectAlertsFromActiveObjects_OthersFromAlertObjects()
    {
        // Alert 901 is multi-object, so its two trigger objects are listed. Alert 900 yields a
        // single entity.
        Assert.Equal(new object[] { "core-sw-1", "edge-rtr-1" },
            Orion.Column(orion.Run("Get Trigger Object", new[] { "Active Alert ID=901", "Order By=Entity Caption", "Descending=false" }), "Entity Caption"));
        var single = orion.Run("Get Trigger Object", new[] { "Active Alert ID=900" });
        Assert.Equal(new object[] { "swis://localhost/Orion/Orion.Nodes/NodeID=2" }, Orion.Column(single, "Entity URI"));
    }

    [Fact]
    public void AcknowledgeThenUnacknowledge_ChangesTheActiveAlert()
    {
        // The input is the alert object id 500, but the change lands on the active alert 900.
        // AcknowledgedBy is the configured user.
        orion.Run("Acknowledge Alert", new[] { "Alert Trigger Object ID=500", "Append Note=on it" });
        var active = orion.Row("Orion.AlertActive", "AlertActiveID", 900);
        Assert.Equal(true, active["Acknowledged"]);
        Assert.Equal("orion", active["AcknowledgedBy"]);
        Assert.Equal("on it", active["AcknowledgedNote"]);

        orion.Run("Un-Acknowledge Alert", new[] { "Alert Trigger Object ID=500" });
        Assert.Equal(false, orion.Row("Orion.AlertActive", "AlertActiveID", 900)["Acknowledged"]);
    }

    [Fact]
    public void AlertCommands_RejectUnknownIdsBeforeChangingAnything()
    {
        // A list containing one unknown id is rejected as a whole, and the valid id 500 is left
        // unacknowledged.
        var error = Assert.Throws<SolarWindsDomainException>(() => orion.Run("Acknowledge Alert", new[] { "Alert Trigger Object ID=500, 777", "Append Note=x" }));
        Assert.Equal("Invalid object ID(s): 777.", error.Message);
        Assert.Equal(false, orion.Row("Orion.AlertActive", "AlertActiveID", 900)["Acknowledged"]);
        // Set Alert Note without a note is rejected.
        Assert.Throws<RunbookException>(() => orion.Run("Set Alert Note", new[] { "Alert Trigger Object ID=500" }));
    }

    [Fact]
    public void ClearAlert_RemovesTheActiveAlert()
    {
        orion.Run("Clear Alert", new[] { "Alert Trigger Object ID=500" });
        Assert.Equal(new object[] { 901L }, Orion.Column(orion.Run("Get Alert", new string[0]), "Active Alert ID"));
    }

    [Fact]
    public void SetAlertNote_AppendsToEveryObject()
    {
        orion.Run("Set Alert Note", new[] { "Alert Trigger Object ID=500,501", "Alert Note=call vendor" });
        Assert.Equal("call vendor", orion.Row("Orion.AlertObjects", "AlertObjectID", 500)["AlertNote"]);
        // An existing note gets the new text appended after Environment.NewLine. An empty note
        // holds only the new text.
        Assert.Equal("seen before" + Environment.NewLine + "call vendor", orion.Row("Orion.AlertObjects", "AlertObjectID", 501)["AlertNote"]);
    }

    [Fact]
    public void SuppressThenResume_ChangesTheSuppressedList()
    {
        const string node1 = "swis://localhost/Orion/Orion.Nodes/NodeID=1", node2 = "swis://localhost/Orion/Orion.Nodes/NodeID=2";
        // Several entity URIs are separated by '|'. The count of 3 is the two new suppressions
        // plus the one already seeded.
        orion.Run("Suppress Alert", new[] { "Entity URI=" + node1 + "|" + node2, "End Time=2030-01-01T10:00:00Z" });
        var suppression = orion.Server.Rows("Orion.AlertSuppression").Single(r => (string)r["EntityUri"] == node1);
        Assert.Equal(new DateTime(2030, 1, 1, 10, 0, 0, DateTimeKind.Utc), suppression["SuppressUntil"]);
        Assert.Equal(3, orion.Run("Get Suppressed", new string[0]).Items.Count);

        orion.Run("Resume Alert", new[] { "Entity URI=" + node2 });
        // EndsWith "=1" singles out node 1 and shows that node 2 is no longer suppressed.
        Assert.Equal(new object[] { node1 }, Orion.Column(orion.Run("Get Suppressed", new string[0], Orion.Filter("Entity URI", Relation.EndsWith, "=1")), "Entity URI"));
    }

    [Fact]
    public void UnmanageThenManage_ChangesTheNode()
    {
        orion.Run("Un-Manage Node", new[] { "Node ID=2", "Start Time=2026-12-14T00:00:00Z", "End Time=2026-12-15T00:00:00Z" });
        var node = orion.Row("Orion.Nodes", "NodeID", 2);
        Assert.Equal(true, node["UnManaged"]);
        Assert.Equal(new DateTime(2026, 12, 15, 0, 0, 0, DateTimeKind.Utc), node["UnManageUntil"]);
        // Once flagged, the node reports its status as "Unmanaged".
        Assert.Equal(new object[] { "Unmanaged" }, Orion.Column(orion.Run("Get Node", new string[0], Orion.Filter("Unmanaged", Relation.EqualTo, "true")), "Status"));

        orion.Run("Manage Node", new[] { "Node ID=2" });
        Assert.Equal(false, orion.Row("Orion.Nodes", "NodeID", 2)["UnManaged"]);
    }

    [Fact]
    public void CreateUpdateDeleteNode_RoundTrip()
    {
        // The new node takes id 4, the next after the seeded ones. Polling Method is stored as
        // ObjectSubType and SNMP Community as Community.
        var created = orion.Run("Create Node", new[] { "Caption=db-1", "IP Address=10.3.0.1", "Engine ID=2", "Polling Method=ICMP", "SNMP Community=public" });
        Assert.Equal(4L, Orion.Value(created.Items.Single(), "Node ID"));
        var uri = (string)Orion.Value(created.Items.Single(), "Node URI");
        Assert.Equal("swis://localhost/Orion/Orion.Nodes/NodeID=4", uri);
        var node = orion.Row("Orion.Nodes", "NodeID", 4);
        Assert.Equal(("db-1", 2L, "ICMP", "public"), ((string)node["Caption"], (long)node["EngineID"], (string)node["ObjectSubType"], (string)node["Community"]));

        // Update writes only the fields given, so the IP address is kept.
        orion.Run("Update Node", new[] { "Node URI=" + uri, "Caption=db-01" });
        Assert.Equal("db-01", orion.Row("Orion.Nodes", "NodeID", 4)["Caption"]);
        Assert.Equal("10.3.0.1", orion.Row("Orion.Nodes", "NodeID", 4)["IPAddress"]);

        // Deleting a node also removes its custom properties row.
        orion.Run("Delete Node", new[] { "Node URI=" + uri });
        Assert.DoesNotContain(orion.Server.Rows("Orion.Nodes"), r => Equals(r["NodeID"], 4L));
        Assert.DoesNotContain(orion.Server.Rows("Orion.NodesCustomProperties"), r => Equals(r["NodeID"], 4L));
    }

    [Fact]
    public void NodeCommands_CheckRequiredInputsAndUris()
    {
        Assert.Equal("Command 'Create Node' requires 'Engine ID' to be specified.",
            Assert.Throws<RunbookException>(() => orion.Run("Create Node", new[] { "Caption=x", "IP Address=10.0.0.9" })).Message);
        Assert.Equal("Invalid node URI specified: swis://localhost/Orion/Orion.Pollers/PollerID=11.",
            Assert.Throws<SolarWindsDomainException>(() => orion.Run("Delete Node", new[] { "Node URI=swis://localhost/Orion/Orion.Pollers/PollerID=11" })).Message);
        // A node URI given to Remove Poller is rejected, and the poller count stays at 3.
        Assert.Throws<SolarWindsDomainException>(() => orion.Run("Remove Poller", new[] { "Poller URI=swis://localhost/Orion/Orion.Nodes/NodeID=1" }));
        Assert.Equal(3, orion.Server.Rows("Orion.Pollers").Count);
    }

    [Fact]
    public void AddThenRemovePoller_BuildsTheNetObject()
    {
        // The Net Object is built as Type:ID, here "N:3".
        var added = orion.Run("Add Poller", new[] { "Poller Type=N.Cpu.SNMP.Generic", "Net Object Type=N", "Net Object ID=3", "Enabled=false" });
        Assert.Equal(14L, Orion.Value(added.Items.Single(), "Poller ID"));
        var poller = orion.Row("Orion.Pollers", "PollerID", 14);
        Assert.Equal(("N:3", false), ((string)poller["NetObject"], (bool)poller["Enabled"]));

        orion.Run("Remove Poller", new[] { "Poller URI=" + Orion.Value(added.Items.Single(), "Poller URI") });
        Assert.Equal(3, orion.Server.Rows("Orion.Pollers").Count);
    }

    [Fact]
    public void SetCustomProperty_WritesSuppliedValuesOnly_OrClearsThem()
    {
        // "<NULL>" clears a property and text values are stored as given. A date without a zone is
        // stored as UTC with the same clock time. Properties not supplied, such as Critical, keep
        // their values.
        orion.Run("Set Custom Property", new[] { "Entity=Orion.Nodes", "NodeID=1", "City=<NULL>", "Rack=7", "InstallDate=2026-01-02T03:04:05" });
        var properties = orion.Row("Orion.NodesCustomProperties", "NodeID", 1);
        Assert.Null(properties["City"]);
        Assert.Equal("7", properties["Rack"]);
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), properties["InstallDate"]);
        Assert.Equal(true, properties["Critical"]);

        Assert.Equal("Cannot find Orion.Nodes record for NodeID = 99.",
            Assert.Throws<SolarWindsDomainException>(() => orion.Run("Set Custom Property", new[] { "Entity=Orion.Nodes", "NodeID=99", "City=x" })).Message);
    }

    [Fact]
    public void Monitors_PublishOnlyAlertsAndHistoryNewerThanTheirStart()
    {
        // Both monitors block until something newer than their start appears. They run in parallel
        // against one server.
        var alert = Task.Run(() => orion.Run("Monitor Alert", new[] { "Monitor Interval (seconds)=15" }));
        var history = Task.Run(() => orion.Run("Monitor Alert History", new[] { "Monitor Interval (seconds)=15" }));
        // The wait lets both monitors fix their start time before the new rows are loaded. The
        // rows are stamped with the current time so they count as newer.
        System.Threading.Thread.Sleep(3000);
        var now = DateTime.UtcNow.ToString("o");
        orion.Server.Load("{\"Orion.AlertObjects\": [{\"AlertObjectID\": 503, \"AlertID\": 100, \"EntityCaption\": \"db-9\"}]," +
            "\"Orion.AlertActive\": [{\"AlertActiveID\": 902, \"AlertObjectID\": 503, \"TriggeredDateTime\": \"" + now + "\"}]," +
            "\"Orion.AlertHistory\": [{\"AlertHistoryID\": 4, \"AlertActiveID\": 902, \"EventType\": 0, \"TimeStamp\": \"" + now + "\"}]}");
        Assert.Equal(new object[] { 902L }, Orion.Column(alert.Result, "Active Alert ID"));
        Assert.Equal(new object[] { 4L }, Orion.Column(history.Result, "Alert History ID"));
        Assert.Equal("Command 'Monitor Alert' requires 'Monitor Interval (seconds)' to be specified.",
            Assert.Throws<RunbookException>(() => orion.Run("Monitor Alert", new string[0])).Message);
        // 14 seconds is below the allowed interval and is rejected, as is a missing interval.
        Assert.Throws<RunbookException>(() => orion.Run("Monitor Alert", new[] { "Monitor Interval (seconds)=14" }));
    }
}
