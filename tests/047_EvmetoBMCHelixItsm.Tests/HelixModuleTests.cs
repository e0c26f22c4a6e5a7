using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.BMC.Helix.Itsm.Commands;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Internal;
using Evmeto.IntegrationModule.Discovery;
using HelixStub;
using PowerShell.Host;
using Xunit;

/// <summary>
/// Module 047 behind its licence check, against the Helix stand-in with seed.json on a free 127.0.0.1 port:
/// each cmdlet's own DoProcessRecord on the form resource and EntryMapper that ProcessRecord builds.
/// </summary>
public class HelixModuleTests : IDisposable
{
    static readonly Assembly Module = typeof(BaseHelixCommand).Assembly;
    readonly HelixServer _server = new HelixServer("Demo", "secret", 0).Start();

    public HelixModuleTests() =>
        _server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => _server.Dispose();

    Hashtable Connection(bool legacy = false) => new Hashtable
    {
        ["HelixUrl"] = _server.Url, ["Username"] = "Demo", ["Password"] = "secret", ["UseLegacyRemedyApi"] = legacy
    };

    /// <summary>Binds the parameters as the PowerShell host does, then does what ProcessRecord does after ValidateLicense.</summary>
    CommandResult Run(string name, params object[] pairs)
    {
        var parameters = new Dictionary<string, object> { ["Connection"] = Connection(), ["Form"] = "Sample:Incident" };
        for (var i = 0; i < pairs.Length; i += 2) parameters[(string)pairs[i]] = pairs[i + 1];
        var cmdlet = (BaseHelixCommand)Activator.CreateInstance(CmdletHost.Find(Module, name));
        var result = new CommandResult();
        cmdlet.CommandRuntime = result;
        var bound = (Dictionary<string, object>)Invoke(typeof(CmdletHost), null, "Bind", cmdlet, parameters);
        cmdlet.MyInvocation = new InvocationInfo(name, bound);
        var form = (IHelixFormResource)Invoke(typeof(BaseHelixCommand), cmdlet, "GetFormResource");
        typeof(BaseHelixCommand).GetProperty("EntryMapper", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cmdlet, new EntryMapper(form));
        Invoke(cmdlet.GetType(), cmdlet, "DoProcessRecord");
        return result;
    }

    static object Invoke(Type type, object target, string method, params object[] args)
    {
        try
        {
            return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    static object Value(object record, string name) => PSObject.AsPSObject(record).Properties[name]?.Value;

    string NewEntry(string summary, params object[] more)
    {
        var values = new Hashtable { ["Short Description"] = summary };
        for (var i = 0; i < more.Length; i += 2) values[more[i]] = more[i + 1];
        return (string)Run("New-HelixItsmEntry", "Values", values).Output.Single();
    }

    // New-HelixItsmEntry: the values are mapped to the form's fields and the new id comes from the Location header.
    [Fact]
    public void NewEntryCreatesAndReturnsItsId()
    {
        var id = NewEntry("Disk full", "Hours", 3, "Status", "Assigned");

        var entry = Run("Get-HelixItsmEntry", "EntryId", new[] { id }).Output.Single();
        Assert.Equal(("Disk full", 3, "Assigned"), ((string)Value(entry, "Short Description"), Convert.ToInt32(Value(entry, "Hours")), (string)Value(entry, "Status")));
    }

    // Get-HelixItsmEntry by filters: each filter becomes a qualification on the field's id, joined with AND.
    [Fact]
    public void GetEntryByFiltersQueriesTheServer()
    {
        var filters = new[]
        {
            Filter("Status", "EqualTo", "New"),
            Filter("Short Description", "Contains", "floor")
        };

        var found = Run("Get-HelixItsmEntry", "Filters", filters).Output;

        Assert.Equal(new[] { "Printer on floor 2 is jammed" }, found.Select(e => (string)Value(e, "Short Description")));
    }

    // Get-HelixItsmEntry with a query, order and limit: the server's order, the client's paging.
    [Fact]
    public void GetEntryByQuerySortsAndLimits()
    {
        var found = Run("Get-HelixItsmEntry", "Query", "'Hours' >= 1", "OrderBy", "Hours", "Ascending", new SwitchParameter(true), "Limit", 2).Output;

        Assert.Equal(new[] { 1, 2 }, found.Select(e => Convert.ToInt32(Value(e, "Hours"))));
    }

    // A query given with filters has its field labels mapped to ids, as a query alone has.
    [Fact]
    public void QueryWithFiltersMapsFieldLabels()
    {
        var form = (IHelixFormResource)Invoke(typeof(BaseHelixCommand), Cmdlet(Connection()), "GetFormResource");

        var found = new EntryMapper(form).GetEntries(r => { r.Query = "'Summary' LIKE \"%floor%\""; r.Filters = new[] { Filter("Status", "EqualTo", "New") }; });

        Assert.Equal(new[] { "Printer on floor 2 is jammed" }, found.Select(e => (string)Value(e, "Short Description")));
    }

    // Set-HelixItsmEntry and Remove-HelixItsmEntry by id.
    [Fact]
    public void SetThenRemoveEntry()
    {
        var id = NewEntry("Keyboard broken");

        Run("Set-HelixItsmEntry", "EntryId", new[] { id }, "Values", new Hashtable { ["Assigned To"] = "Chloe" });
        Assert.Equal("Chloe", Value(Run("Get-HelixItsmEntry", "EntryId", new[] { id }).Output.Single(), "Assigned To"));

        Run("Remove-HelixItsmEntry", "EntryId", new[] { id });
        var e = Assert.Throws<HelixClientException>(() => Run("Get-HelixItsmEntry", "EntryId", new[] { id }));
        Assert.Contains("Entry does not exist", e.Message);
    }

    // Set-HelixItsmEntryAttachment uploads by multipart PUT; Get-HelixItsmEntryAttachment reads the bytes back.
    [Fact]
    public void AttachmentRoundTrips()
    {
        var id = NewEntry("Screen flickers");
        var content = new byte[] { 0, 1, 2, 200, 13, 10, 255 };

        Run("Set-HelixItsmEntryAttachment", "EntryId", id, "Field", "Screenshot", "FileName", "shot.png", "Content", content);

        Assert.Equal(content, (byte[])Run("Get-HelixItsmEntryAttachment", "EntryId", id, "Field", "Screenshot").Output.Single());
    }

    // The legacy API (UseLegacyRemedyApi) builds the form from the AR System Metadata forms and reads the same entries.
    [Fact]
    public void LegacyApiReadsTheSameForm()
    {
        var form = (IHelixFormResource)Invoke(typeof(BaseHelixCommand), Cmdlet(Connection(true)), "GetFormResource");

        Assert.Equal("Summary", form.GetField(8).Label);
        Assert.Equal(new[] { "New", "Assigned", "Resolved", "Closed" }, ((EnumField)form.GetField("Status")).Values.Values);
        Assert.Equal(new[] { "Ana", "Ben", "Chloe" }, ((CharacterField)form.GetField("Assigned To")).Values);
        Assert.Equal(3, form.GetEntries().Count);
    }

    // A required field without a default is refused before any call; so is a value its field can't take.
    [Fact]
    public void CreateChecksRequiredFieldsAndValues()
    {
        Assert.Throws<ValidationException>(() => Run("New-HelixItsmEntry", "Values", new Hashtable { ["Hours"] = 1 }));
        var e = Assert.Throws<ValidationException>(() => NewEntry("x", "Hours", "many"));
        Assert.Contains("not a valid integer", e.Message);
    }

    // Connection rules: a wrong password ends in the login error; a proxy needs its credentials.
    [Fact]
    public void ConnectionIsChecked()
    {
        var wrong = Connection();
        wrong["Password"] = "nope";
        var login = Assert.ThrowsAny<Exception>(() => Invoke(typeof(BaseHelixCommand), Cmdlet(wrong), "GetFormResource"));
        Assert.Contains("Failed to login", login.Message);

        var proxy = Connection();
        proxy["ProxyServer"] = "http://127.0.0.1:1";
        var missing = Assert.Throws<InvalidOperationException>(() => Invoke(typeof(BaseHelixCommand), Cmdlet(proxy), "GetFormResource"));
        Assert.Contains("ProxyServerUsername", missing.Message);
    }

    // The DiscoveryGateway designs Get-HelixItsmEntry from the form's fields and finalizes its filters.
    [Fact]
    public void GatewayDesignsAndFinalizes()
    {
        var properties = new Dictionary<string, object> { ["HelixUrl"] = _server.Url, ["Username"] = "Demo", ["Password"] = "secret", ["Helix ITSM Form"] = "Sample:Incident" };

        var designed = string.Join("\n", Designer.Run("design", Module, "Get-HelixItsmEntry",
            properties.Select(p => p.Key + "=" + p.Value).ToList()));
        var finalized = string.Join("\n", Designer.Run("finalize", Module, "Get-HelixItsmEntry",
            properties.Select(p => p.Key + "=" + p.Value).Concat(new[] { "Search By=Filters", "--filter", "Status|EqualTo|New" }).ToList()));

        Assert.Contains("filter Status: DisplayName=Status, DataType=System.String, Operators=Default, Options=[New, Assigned, Resolved, Closed]", designed);
        Assert.Contains("output Hours: DataType=System.Int32", designed);
        Assert.Contains("-Filters @([pscustomobject]@{ id = 'Status'; op = 'EqualTo'; value = 'New' })", finalized);
        Assert.Throws<DiscoveryException>(() => Designer.Run("design", Module, "Get-Nothing", properties.Select(p => p.Key + "=" + p.Value).ToList()).ToList());
    }

    BaseHelixCommand Cmdlet(Hashtable connection)
    {
        var cmdlet = (BaseHelixCommand)Activator.CreateInstance(CmdletHost.Find(Module, "Get-HelixItsmEntry"));
        cmdlet.Connection = connection;
        cmdlet.Form = "Sample:Incident";
        return cmdlet;
    }

    static PSObject Filter(string id, string op, object value)
    {
        var filter = new PSObject();
        filter.Properties.Add(new PSNoteProperty("id", id));
        filter.Properties.Add(new PSNoteProperty("op", op));
        filter.Properties.Add(new PSNoteProperty("value", value));
        return filter;
    }
}
