using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CiscoPi.Server;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationPack.Cisco.Pi;
using Evmeto.IntegrationPack.Cisco.Pi.Activities;
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Domain.Command;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Xunit;

/// <summary>The stand-in with seed.json loaded, and the contexts ActivityBase.Execute builds, behind its licence check.</summary>
public class PiFixture : IDisposable
{
    /// <summary>
    /// The same file is named in the service config and in the host settings.
    /// </summary>
    public static readonly string ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.xml");
    public readonly PiServer Server = new PiServer("pi", "secret").Start();

    public PiFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    public CiscoPiServiceConfig Config(string password = "secret", bool skipCertificateValidation = true, int batch = 1000) =>
        new CiscoPiConfiguration
        {
            Server = Server.Server, UserName = "pi", Password = password, SkipCertificateValidation = skipCertificateValidation,
            MaxBatchResults = batch, BatchIntervalMilliseconds = 0, ConfigFilePath = ConfigFile
        }.ServiceConfig;

    public (ActivityResponse, ExecuteContext) Context(string[] inputs, IFilterCriteria[] filters = null, CiscoPiServiceConfig config = null)
    {
        var response = new ActivityResponse();
        var logger = new ActivityLogger(Strings.EvmetoCiscoPiIp, response);
        // Inputs are "Name=Value", split at the first '='. A repeated name makes ToDictionary
        // throw.
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        return (response, new ExecuteContext(request, response, logger, new CiscoPiService(config ?? Config(), logger)));
    }

    public static (ActivityResponse, List<string>) Run(string command, (ActivityResponse, ExecuteContext) context)
    {
        // The command is chosen by the activity's display name.
        CommandFactory.CreateCommand(command).Execute(context.Item2);
        // Each item becomes the values of its Names properties joined by "|", in the item's own
        // property order rather than that of Names. An alarm, for example, gives
        // "5003|Routers|Link Down|core-sw-2".
        return (context.Item1, context.Item1.Items.Select(i => string.Join("|", i.Where(o => Names.Contains(o.Key)).Select(o => o.Value))).ToList());
    }

    /// <summary>
    /// Only these outputs appear in the summaries; other properties are ignored.
    /// </summary>
    private static readonly string[] Names = { "Alarm ID", "Event ID", "Device Name", "Access Point Name", "Category", "Condition", "MAC Address" };

    public static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);
}

public class CiscoPiJobTests : IClassFixture<PiFixture>
{
    private readonly PiFixture pi;

    public CiscoPiJobTests(PiFixture pi) { this.pi = pi; }

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        var settings = new Dictionary<string, string> { ["Configuration File Path"] = PiFixture.ConfigFile };
        foreach (var activity in ActivityHost.Activities(typeof(ActivityBase).Assembly))
        {
            // Every activity's design must offer a Count output.
            Assert.Contains(ActivityHost.Design(activity, settings, null).Outputs, o => o.Name == "Count");
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void GetAlarms_FiltersGroupAndCategory_SortsAndShowsDisplayNames()
    {
        // The category filter uses the "Label (value)" form. Descending by found time puts 5003
        // before 5001.
        var (response, items) = PiFixture.Run("Get Alarms", pi.Context(new[] { "Device Group=Core", "Sort By=Alarm Found At", "Sort Order=Descending" },
            new[] { PiFixture.Filter("Category", Relation.EqualTo, "Routers (Routers)") }));
        Assert.Equal(new[] { "5003|Routers|Link Down|core-sw-2", "5001|Routers|Link Down|edge-rtr-1" }, items);
        Assert.Contains(new KeyValuePair<string, object>("Count", 2), response.Published);
    }

    [Fact]
    public void GetEvents_FiltersOnUtcFoundTime()
    {
        var (_, items) = PiFixture.Run("Get Events", pi.Context(new[] { "Max Results=10" },
            new[] { PiFixture.Filter("Event Found At (UTC)", Relation.GreaterThan, "2024-05-01 10:10:00"), PiFixture.Filter("Event Found At (UTC)", Relation.LessThan, "2024-06-01 00:00:00") }));
        Assert.Equal(new[] { "7002|Routers|Link Up|edge-rtr-1" }, items);
    }

    [Fact]
    public void GetDevices_ReadsVirtualDomainAndPublishesServerId()
    {
        var (response, items) = PiFixture.Run("Get Devices", pi.Context(new[] { "Virtual Domain=Branch" },
            new[] { PiFixture.Filter("Reachability", Relation.EqualTo, "UNREACHABLE") }));
        Assert.Equal(new[] { "branch-rtr-7" }, items);
        // ID is published as text of four digits starting with 1.
        Assert.Matches("^1\\d{3}$", (string)response.Items[0].Single(o => o.Key == "ID").Value);
    }

    [Fact]
    public void GetAccessPoints_FiltersOnNestedAddress()
    {
        var (_, items) = PiFixture.Run("Get Access Points", pi.Context(new[] { "Sort By=Access Point Name" },
            new[] { PiFixture.Filter("IP Address", Relation.EndsWith, ".12") }));
        // The MAC address comes first because the summary follows the item's property order.
        Assert.Equal(new[] { "00:11:22:33:44:66|ap-floor2" }, items);
    }

    /// <summary>
    /// A space is form-encoded as '+', and "$null" becomes isNull or notIsNull. "Label (value)"
    /// sends only the value, against condition.value. A UTC time gains milliseconds and a Z, with
    /// ':' sent as %3a. Matches and unknown names are refused.
    /// </summary>
    [Theory]
    [InlineData("Message", Relation.EqualTo, "x y", "message=eq(\"x+y\")")]
    [InlineData("Message", Relation.NotEqualTo, "x", "message=ne(\"x\")")]
    [InlineData("Message", Relation.Contains, "x", "message=contains(\"x\")")]
    [InlineData("Message", Relation.DoesNotContain, "x", "message=notContains(\"x\")")]
    [InlineData("Message", Relation.StartsWith, "x", "message=startsWith(\"x\")")]
    [InlineData("Message", Relation.EndsWith, "x", "message=endsWith(\"x\")")]
    [InlineData("Alarm ID", Relation.GreaterThan, "5", "alarmId=gt(\"5\")")]
    [InlineData("Alarm ID", Relation.GreaterThanOrEqualTo, "5", "alarmId=ge(\"5\")")]
    [InlineData("Alarm ID", Relation.LessThan, "5", "alarmId=lt(\"5\")")]
    [InlineData("Alarm ID", Relation.LessThanOrEqualTo, "5", "alarmId=le(\"5\")")]
    [InlineData("Owner", Relation.EqualTo, "$null", "owner=isNull()")]
    [InlineData("Owner", Relation.NotEqualTo, "$null", "owner=notIsNull()")]
    [InlineData("Condition", Relation.EqualTo, "Link Down (LINK_DOWN)", "condition.value=eq(\"LINK_DOWN\")")]
    [InlineData("Alarm Found At (UTC)", Relation.GreaterThan, "2024-01-05 13:07:09", "alarmFoundAt=gt(\"2024-01-05T13%3a07%3a09.000Z\")")]
    [InlineData("Message", Relation.Matches, "x", null)]
    [InlineData("Nope", Relation.EqualTo, "x", null)]
    public void Query_MapsEachFilterRelation(string name, Relation relation, string value, string expected)
    {
        var (_, ctx) = pi.Context(new[] { "Sort By=Severity", "Sort Order=Descending", "Virtual Domain=Branch", "Device Group=Core" },
            new[] { PiFixture.Filter(name, relation, value) });
        if (expected == null)
        {
            Assert.Throws<RunbookException>(() => AlarmQueryBuilder.Build(ctx));
            return;
        }
        var query = AlarmQueryBuilder.Build(ctx).ToString().Split('&');
        // The filter is expected as the last parameter.
        Assert.Equal(expected, query.Last());
        // Subset leaves the other parameters unordered. Descending becomes the "-" prefix, and
        // 1000 is the page size from the default config.
        Assert.Subset(new HashSet<string>(query), new HashSet<string> { ".full=true", ".maxResults=1000", ".sort=-severity", "_ctx.domain=Branch", ".group=Core" });
    }

    /// <summary>
    /// 120 devices with batch 50: no limit reads 50+50+20 in 3 requests, 110 reads 50+50+10 in 3,
    /// and 30 fits in one.
    /// </summary>
    [Theory]
    [InlineData(null, 120, 3)]
    [InlineData(110, 110, 3)]
    [InlineData(30, 30, 1)]
    public void Paging_FollowsLastIndexUpToMaxResults(int? maxResults, int expected, int requests)
    {
        while (PagingDevices < 120) pi.Server.Add("Devices", new JObject { ["deviceName"] = "d" + PagingDevices++, ["@domain"] = "Paging" });
        // The "Paging" domain keeps these devices apart from the seeded ones.
        var inputs = new List<string> { "Virtual Domain=Paging", "Sort By=Device Name" };
        if (maxResults != null) inputs.Add("Max Results=" + maxResults);
        var (response, items) = PiFixture.Run("Get Devices", pi.Context(inputs.ToArray(), null, pi.Config(batch: 50)));
        // Distinct names are counted, so a repeated page adds nothing.
        Assert.Equal(expected, items.Distinct().Count());
        Assert.Equal(requests, response.Log.Count(l => l.Contains("Sending HTTP request")));
    }

    /// <summary>
    /// xUnit creates a new instance per case, so the counter is static. The devices are added once
    /// to the shared server, not once per case.
    /// </summary>
    private static int PagingDevices;

    [Theory]
    [InlineData("wrong", null, true, "(401) Unauthorized")]
    [InlineData("secret", "matches", true, "Unsupported filter operator 'matches'")]
    [InlineData("secret", null, false, "Cisco PI HTTP request error")]
    public void Service_ReportsServerErrors(string password, string badOperator, bool skipCertificateValidation, string expected)
    {
        var (_, ctx) = pi.Context(new string[0], null, pi.Config(password, skipCertificateValidation));
        // The query is built by hand so an operator the builder refuses still reaches the server,
        // whose own error is then checked.
        var query = new Query();
        if (badOperator != null) query.AddQueryParamValue("message", new QueryParamFilterExpression("x", badOperator));
        var error = Assert.Throws<CiscoPiServiceException>(() => ctx.Service.GetAlarms(query));
        Assert.Contains(expected, error.Message);
    }

    [Fact]
    public void JsonParser_ReadsPagingIdsAndRawPartNumbers()
    {
        var result = JsonParser.ParseDevices("{\"queryResponse\":{\"@count\":9,\"@first\":4,\"@last\":4,\"entity\":[{\"devicesDTO\":{\"@id\":\"42\",\"deviceName\":\"r1\"," +
                                             "\"manufacturerPartNrs\":{\"manufacturerPartNr\":[{\"partNumber\":\"P-1\"}]}}}]}}");
        var device = result.Items.Single();
        // The paging attributes @count 9, @first 4 and @last 4 come back as TotalCount, First and
        // Last.
        Assert.Equal("9 4 4", $"{result.TotalCount} {result.First} {result.Last}");
        // An absent location reads as ActivityData.Null.
        Assert.Equal(("42", "r1", ActivityData.Null), (device.Id, device.DeviceName, device.Location));
        // Part numbers are kept as raw JSON text.
        Assert.Equal("P-1", (string)JObject.Parse(device.ManufacturerPartNrs).SelectToken("manufacturerPartNr[0].partNumber"));
        // A response with no paging attributes and no entities is refused.
        Assert.Throws<CiscoPiServiceException>(() => JsonParser.ParseDevices("{\"queryResponse\":{\"entity\":[]}}"));
    }

    [Theory]
    [InlineData(true, false, "alarmFoundAt")]
    [InlineData(false, true, "lastUpdatedAt")]
    [InlineData(true, true, "lastUpdatedAt")]
    [InlineData(false, false, null)]
    public void MonitorAlarms_WindowsOnTheChosenTime(bool monitorNew, bool monitorUpdated, string field)
    {
        var (_, ctx) = pi.Context(new string[0]);
        var start = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
        if (field == null)
        {
            Assert.Throws<RunbookException>(() => MonitorAlarmsQueryBuilder.Build(start, start.AddMinutes(1), monitorNew, monitorUpdated, ctx));
            return;
        }
        var query = MonitorAlarmsQueryBuilder.Build(start, start.AddMinutes(1), monitorNew, monitorUpdated, ctx).ToString();
        // The window is [start, end): ge the start and lt the end. With Updated on, lastUpdatedAt
        // is used even when New is on too.
        Assert.EndsWith($"&{field}=ge(\"2024-05-01T10%3a00%3a00.000Z\")&{field}=lt(\"2024-05-01T10%3a01%3a00.000Z\")", query);
    }

    [Fact]
    public void MonitorProcessor_PublishesEachRecordOnceAndSkipsNeverUpdatedInUpdatedMode()
    {
        var t = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
        var processor = new MonitorAlarmsProcessor { MonitorUpdated = true };
        var alarms = new[]
        {
            new Alarm { AlarmId = "1", AlarmFoundAt = t, LastUpdatedAt = t.AddMinutes(5) },
            new Alarm { AlarmId = "2", AlarmFoundAt = t, LastUpdatedAt = t.AddMinutes(9) },
            new Alarm { AlarmId = "3", AlarmFoundAt = t.AddMinutes(2), LastUpdatedAt = t.AddMinutes(2) }
        };
        // Alarm 3 was never updated after being found, so Updated mode skips it.
        Assert.Equal(new[] { "1", "2" }, processor.ProcessResults(alarms).Select(a => a.AlarmId));
        // Records already published are not published again.
        Assert.Empty(processor.ProcessResults(alarms));
        // StartTime moves to the latest LastUpdatedAt seen, 10:09.
        Assert.Equal(t.AddMinutes(9), processor.StartTime);
    }
}

/// <summary>
/// This class has its own fixture, so its server holds only the seed plus the record added below.
/// </summary>
public class CiscoPiMonitorAlarmsTests : IClassFixture<PiFixture>
{
    private readonly PiFixture pi;

    public CiscoPiMonitorAlarmsTests(PiFixture pi) { this.pi = pi; }

    [Fact]
    public void MonitorAlarms_PublishesAlarmFoundDuringTheInterval()
    {
        // Found 12 s ahead, the alarm falls inside the 15 s interval the monitor waits through.
        var soon = DateTime.UtcNow.AddSeconds(12);
        pi.Server.Add("Alarms", new JObject { ["alarmId"] = "9001", ["alarmFoundAt"] = soon, ["lastUpdatedAt"] = soon, ["deviceName"] = "ap-lobby",
                                              ["category"] = new JObject { ["value"] = "AP" }, ["condition"] = new JObject { ["value"] = "AP_UNREACHABLE" } });
        var (response, items) = PiFixture.Run("Monitor Alarms", pi.Context(new[] { "Monitor Interval=15", "Monitor New=true", "Monitor Updated=false" }));
        // Raw values are shown by display name: "AP" as "Access Points", AP_UNREACHABLE as "AP
        // Unreachable".
        Assert.Equal(new[] { "9001|Access Points|AP Unreachable|ap-lobby" }, items);
        Assert.Contains(new KeyValuePair<string, object>("Count", 1), response.Published);
    }
}

/// <summary>
/// Own fixture, so the added event reaches no other class's server.
/// </summary>
public class CiscoPiMonitorEventsTests : IClassFixture<PiFixture>
{
    private readonly PiFixture pi;

    public CiscoPiMonitorEventsTests(PiFixture pi) { this.pi = pi; }

    [Fact]
    public void MonitorEvents_PublishesEventFoundDuringTheInterval()
    {
        var soon = DateTime.UtcNow.AddSeconds(12);
        pi.Server.Add("Events", new JObject { ["eventId"] = "9002", ["eventFoundAt"] = soon, ["deviceName"] = "edge-rtr-1",
                                              ["category"] = new JObject { ["value"] = "Routers" }, ["condition"] = new JObject { ["value"] = "LINK_UP" } });
        var (_, items) = PiFixture.Run("Monitor Events", pi.Context(new[] { "Monitor Interval=15" },
            new[] { PiFixture.Filter("Condition", Relation.EqualTo, "Link Up (LINK_UP)") }));
        Assert.Equal(new[] { "9002|Routers|Link Up|edge-rtr-1" }, items);
    }
}
