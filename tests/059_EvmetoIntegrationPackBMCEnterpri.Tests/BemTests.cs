/*
 * Runs the BMC event manager pack's execution contexts against a local Impact Manager server that
 * ImFixture starts, loads from seed.json and shares with every test in BemJobTests. ImFixture.Run
 * gets a context from a factory that receives a logger and a publisher, both writing to one
 * ActivityResponse. It validates the required inputs and invokes the context's non-public
 * ExecuteActivity by reflection, then disposes the context. Create makes an event in cell1 and
 * returns its mc_ueid, and Event reads that event back from the server so tests can check stored
 * slots. The host tests instead go through ActivityHost and end at the licence lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.MonitorEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.SetEventStatus;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.UpdateEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using ImpactManager.Server;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>The stand-in with seed.json loaded, and the contexts the activities build, behind their licence check.</summary>
public class ImFixture : IDisposable
{
    public readonly ImServer Server = new ImServer().Start();

    /// <summary>
    /// Seed data is loaded once per fixture, after the server has started, from a seed.json copied
    /// next to the test binaries.
    /// </summary>
    public ImFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    /// <summary>
    /// Plain HTTP on the server's own port, used for every wrapper that Service builds.
    /// </summary>
    public WebServiceConfig Config => new WebServiceConfig { Host = "127.0.0.1", Port = Server.Port.ToString(), Protocol = "HTTP", TimeoutMinutes = 1 };

    /// <summary>
    /// Host settings for ActivityHost: cell1 is the primary cell and cell2 the backup, with a retry
    /// delay of 0 seconds.
    /// </summary>
    public Dictionary<string, string> Settings => new Dictionary<string, string>
    {
        ["Enterprise Manager Host"] = "127.0.0.1", ["Enterprise Manager Port"] = Server.Port.ToString(), ["Protocol"] = "HTTP",
        ["Primary Cell Name"] = "cell1", ["Backup Cell Name"] = "cell2", ["Retry Delay (seconds)"] = "0"
    };

    /// <summary>Runs a context's work the way its public ExecuteActivity hands on right after the licence check.</summary>
    public static ActivityResponse Run(Func<IActivityLogger, DataPublisher, ExecutionContextBase> create, IActivityInputs required, IActivityInputs optional = null)
    {
        var response = new ActivityResponse();
        // The logger and the publisher write into the same response, so log text and published
        // data can both be checked on it.
        var context = create(new ActivityLogger(response), new DataPublisher(response, ActivityBase.IsConfigInput));
        // Required inputs are validated before the context runs. A null optional set becomes an
        // empty ActivityInputs.
        required.Validate();
        try
        {
            // The original exception is rethrown with its stack trace kept. The finally block
            // disposes the context whether it succeeded or failed.
            typeof(ExecutionContextBase).GetMethod("ExecuteActivity", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(context, new object[] { required, optional ?? new ActivityInputs() });
        }
        catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        finally { (context as IDisposable)?.Dispose(); }
        return response;
    }

    /// <summary>
    /// Single requires exactly one published value with this name.
    /// </summary>
    public static object Value(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    public static ActivityInputs Inputs(params string[] pairs)
    {
        var inputs = new ActivityInputs();
        // Each pair is split at its first '=', so a value may itself contain '=' characters.
        foreach (var pair in pairs) inputs.SetInput(pair.Split('=')[0], pair.Substring(pair.IndexOf('=') + 1));
        return inputs;
    }

    public string Create(string msg, string severity = "MAJOR", string cls = "MC_CELL_EVENT", params string[] optional)
    {
        // Fixed cell1 and PRIORITY_2 inputs. Extra slots arrive as "slot=value" strings, and the
        // cell's mc_ueid is what Create returns.
        var response = Run((l, p) => new CreateEventExecutionContext(Service(), l, p),
            new CreateEventInputs("cell1", cls, "10", msg, severity, "PRIORITY_2"), Inputs(optional));
        return (string)Value(response, "mc_ueid");
    }

    /// <summary>
    /// Finds the stored event in cell1 by its mc_ueid slot; it must match exactly one event.
    /// </summary>
    public ImEvent Event(string ueid) => Server.Events("cell1").Single(e => (string)e.Slots["mc_ueid"] == ueid);

    /// <summary>
    /// Each call builds a new wrapper. When no response is given, its log goes to a discarded one.
    /// </summary>
    public ImpactManagerWrapper Service(ActivityResponse response = null) => new ImpactManagerWrapper(Config, new ActivityLogger(response ?? new ActivityResponse()));
}

public class BemJobTests : IClassFixture<ImFixture>
{
    private readonly ImFixture im;

    public BemJobTests(ImFixture im) { this.im = im; }

    private static FilterCollection Filters(params FilterCriteria[] filters) => new FilterCollection(filters);

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(ActivityBase).Assembly))
        {
            var designed = ActivityHost.Design(activity, im.Settings, null);
            // Whichever activity is designed, Event Class must offer exactly these three classes.
            Assert.Equal(new[] { "CORE_EVENT", "EVENT", "MC_CELL_EVENT" }, designed.Inputs.Single(i => i.Name == "Event Class").Options);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, im.Settings, new Dictionary<string, string>
            {
                ["Event Class"] = "EVENT", ["msg"] = "m", ["severity"] = "MAJOR", ["mc_priority"] = "PRIORITY_2", ["mc_ueid"] = "mc.cell1.1", ["status"] = "ACK",
                ["Monitor New Events"] = "true", ["Monitor Updated Events"] = "false", ["Monitor Interval (seconds)"] = "0"
            }, null));
            // Every host run must fail while looking for a licence, and the error text must name
            // the licence folder.
            Assert.Contains(@"Evmeto Automation\Licenses", error.ToString()); // part 011 finds no licence on this machine
        }
    }

    [Fact]
    public void Redesign_OffersTheClassSlotsAsOptionalInputs_AndTheirFilters()
    {
        var create = ActivityHost.Design(typeof(CreateEventActivity), im.Settings, new Dictionary<string, string> { ["Event Class"] = "MC_CELL_EVENT" });
        // After a redesign for MC_CELL_EVENT, the class's slots such as repeat_count are offered
        // as optional inputs, while msg stays required.
        Assert.Contains(create.Inputs, i => i.Name == "repeat_count" && i.Optional);
        Assert.DoesNotContain(create.Inputs, i => i.Name == "msg" && i.Optional);
        var get = ActivityHost.Design(typeof(GetEventActivity), im.Settings, new Dictionary<string, string> { ["Event Class"] = "MC_CELL_EVENT" });
        Assert.Contains(get.Filters, f => f.Name == "mc_tags");
    }

    [Fact]
    public void CreateEvent_SendsTypedSlots_AndPublishesTheCellsId()
    {
        // Slot values are sent typed: "[disk,storage]" becomes a two-item list, 3 an integer and
        // 0.75 a real number.
        var ueid = im.Create("disk full", "MAJOR", "MC_CELL_EVENT", "mc_tags=[disk,storage]", "repeat_count=3", "load=0.75");
        var ev = im.Event(ueid);
        Assert.Equal("MC_CELL_EVENT", ev.Class);
        Assert.Equal("disk full", ev.Slots["msg"]);
        Assert.Equal(new[] { "disk", "storage" }, ev.Slots["mc_tags"]);
        Assert.Equal(3, ev.Slots["repeat_count"]);
        Assert.Equal(0.75, ev.Slots["load"]);
        // The status is not sent by Create; the stored event must come back as OPEN.
        Assert.Equal("OPEN", ev.Slots["status"]);
    }

    [Fact]
    public void GetEvent_TurnsFiltersIntoTheQuery_AndPublishesEachMatch()
    {
        var hot = im.Create("cpu hot on web1", "CRITICAL", "MC_CELL_EVENT", "repeat_count=7", "mc_tags=[cpu]");
        im.Create("cpu cool on web2", "MINOR", "MC_CELL_EVENT", "repeat_count=1");
        // Both new events contain "cpu", but only the first has repeat_count 7 > 5 and the cpu
        // tag, so only one item should match all three filters.
        var response = ImFixture.Run((l, p) => new GetEventExecutionContext(im.Service(), l, Filters(
                new FilterCriteria("msg", Relation.Contains, "cpu"), new FilterCriteria("repeat_count", Relation.GreaterThan, "5"),
                new FilterCriteria("mc_tags", Relation.Contains, "cpu")), p),
            new GetEventInputs("cell1", "MC_CELL_EVENT", 10));
        var item = Assert.Single(response.Items);
        Assert.Contains(new KeyValuePair<string, object>("mc_ueid", hot), item);
        // List slots are published back as bracketed text, "[cpu]", not as a list.
        Assert.Contains(new KeyValuePair<string, object>("mc_tags", "[cpu]"), item);
        Assert.Equal(1, ImFixture.Value(response, "Event Count"));

        im.Server.PageSize = 1; // the wrapper pages through RetrieveQueryResults until it holds every result
        // With one result per page, the query must still collect both "cpu" events. The finally
        // block restores a page size of 50 for the other tests on the shared server.
        try { Assert.Equal(2, im.Service().QueryEvents("cell1", "select ALL format BAROC from EVENT where [ has_substring($THIS.msg, 'cpu') ] END", 10).Count); }
        finally { im.Server.PageSize = 50; }
    }

    [Fact]
    public void UpdateEvent_ChangesTheGivenSlots_AndRefusesAnUnknownId()
    {
        var ueid = im.Create("fan noise");
        ImFixture.Run((l, p) => new UpdateEventExecutionContext(im.Service(), l, p),
            new UpdateEventInputs(ueid, "cell1", "EVENT", "10", "10"), ImFixture.Inputs("msg=fan replaced", "mc_owner=ada"));
        Assert.Equal("fan replaced", im.Event(ueid).Slots["msg"]);
        Assert.Equal("ada", im.Event(ueid).Slots["mc_owner"]);
        var error = Assert.ThrowsAny<Exception>(() => ImFixture.Run((l, p) => new UpdateEventExecutionContext(im.Service(), l, p),
            new UpdateEventInputs("mc.cell1.nope", "cell1", "EVENT", "10", "10"), ImFixture.Inputs("msg=x")));
        // Updating an mc_ueid the cell does not hold must fail with "does not exist".
        Assert.Contains("does not exist", error.Message);
    }

    [Fact]
    public void SetEventStatus_SetsTheStatusSlot()
    {
        var ueid = im.Create("link down");
        ImFixture.Run((l, p) => new SetEventStatusExecutionContext(im.Service(), l, p),
            new SetEventStatusInputs("ACK", ueid, "cell1", "EVENT", "10", "10"));
        Assert.Equal("ACK", im.Event(ueid).Slots["status"]);
    }

    [Fact]
    public void MonitorEvent_ReturnsNewEventsInTheWindow_AndFailsOverToTheBackupCell()
    {
        var ueid = im.Create("monitored power loss");
        // The start time one minute back puts the new event inside the window, and the empty cache
        // means no event counts as already seen.
        var response = ImFixture.Run((l, p) => new MonitorEventExecutionContext(im.Service(), l, Filters(new FilterCriteria("msg", Relation.Contains, "monitored")), p)
            { StartTime = DateTime.UtcNow.AddMinutes(-1), EventsCache = new List<BemEvent>() },
            new MonitorEventInputs("nocell", "cell1", 0, "EVENT", 10, true, false, 0));
        Assert.Equal(ueid, Assert.Single(response.Items).Single(i => i.Key == "mc_ueid").Value);
        // The first cell given has no server cell, so the event must be found in cell1, which is
        // published as the cell that served the run.
        Assert.Equal("cell1", ImFixture.Value(response, "Execution Cell Name"));
    }

    [Fact]
    public void HttpsConnection_ThatValidatesCertificates_AfterOneThatSkipped_NoLongerAcceptsAny()
    {
        // Only the wrappers' constructors run here. ServicePointManager's callback is
        // process-wide, so the second wrapper must clear what the first one set.
        WebServiceConfig Https(bool skip) => new WebServiceConfig { Host = "127.0.0.1", Port = "9443", Protocol = "HTTPS", TimeoutMinutes = 1, SkipCertificateValidation = skip };
        using (new ImpactManagerWrapper(Https(true), new ActivityLogger(new ActivityResponse())))
            Assert.NotNull(System.Net.ServicePointManager.ServerCertificateValidationCallback);
        using (new ImpactManagerWrapper(Https(false), new ActivityLogger(new ActivityResponse())))
            Assert.Null(System.Net.ServicePointManager.ServerCertificateValidationCallback);
    }

    /// <summary>
    /// A minimal activity whose work throws a message holding braces, so Execute's logging path can
    /// be checked without any server call.
    /// </summary>
    private class FailingActivity : ActivityBase
    {
        protected override string ActivityName => "Get Event";
        protected override void DesignActivity(IActivityDesigner designer, string cellName) { }
        protected override void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName) { }
        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName) => throw new InvalidOperationException("no slot {msg}");
    }

    [Fact]
    public void Execute_LogsAndWrapsAnErrorWhoseMessageHoldsBraces()
    {
        var response = new ActivityResponse();
        // PrimaryCellName supplies the cell named in the log line.
        var activity = new FailingActivity { Config = new Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Configuration.BemConfiguration { PrimaryCellName = "cell1" } };
        var error = Assert.Throws<ActivityException>(() => activity.Execute(new ActivityRequest(new Dictionary<string, string>()), response));
        Assert.IsType<InvalidOperationException>(error.InnerException);
        // The braces must reach the log as literal text, and Execute must wrap the original
        // exception in an ActivityException.
        Assert.Contains("error: [BEM] Get Event error for cell cell1: no slot {msg}.", response.Log);
    }

    [Fact]
    public void Criteria_RefuseRelationsTheSlotTypeCannotTake_AndListsNeedBrackets()
    {
        // A list slot cannot take GreaterThan, and an Integer slot refuses a value that is not a
        // number; both fail with DomainException.
        Assert.Throws<DomainException>(() => Criteria.GreaterThan("mc_tags", "StringList", "[a]"));
        Assert.Throws<DomainException>(() => Criteria.EqualTo("repeat_count", "Integer", "many"));
        var query = new QueryBuilder("EVENT");
        query.Add(Criteria.DoesNotContain("msg", "String", "x"));
        query.Add(Criteria.IsBetween("date_reception", "Integer", 10, 20));
        // Criteria are joined with AND. IsBetween(10, 20) includes 10 and excludes 20, and
        // DoesNotContain becomes NOT has_substring.
        Assert.Equal("select ALL format BAROC from EVENT where [ (NOT has_substring($THIS.msg, 'x')) AND ($THIS.date_reception >= 10 AND $THIS.date_reception < 20) ] END", query.BuildQuery());
        // A list slot value without surrounding brackets is refused, and the message must say so.
        var error = Assert.ThrowsAny<Exception>(() => im.Create("tagged", "MAJOR", "MC_CELL_EVENT", "mc_tags=disk"));
        Assert.Contains("enclosed with []", error.Message);
    }
}
