using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Commands;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using PowerShell.Host.Design;
using ServiceDeskPlus.Stub;
using Xunit;

/// <summary>
/// Module 074 behind the licence check, against the ServiceDesk Plus stand-in started once in-process on a free 127.0.0.1
/// port with the stand-in's seed (request 301 with a note, a task, worklogs; users, technicians and the lookups). One
/// server for all tests: the module keeps its OAuth access token in a static cache.
/// </summary>
public class ServiceDeskPlusModuleTests
{
    static readonly Assembly Module = typeof(ServiceDeskPlusCommand).Assembly;
    static readonly ServiceDeskPlusServer Server = StartServer();
    static readonly string CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "Evmeto\\ServiceDeskPlus\\Configuration.json");

    static ServiceDeskPlusServer StartServer() => StartServer("stand-in-client");

    static ServiceDeskPlusServer StartServer(string clientId)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = new ServiceDeskPlusServer(clientId, "stand-in-secret", "stand-in-refresh");
        server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        server.Start(port);
        return server;
    }

    static Dictionary<string, object> Connection(string refreshToken = "stand-in-refresh") => new Dictionary<string, object>
    {
        ["DomainUrl"] = Server.Url, ["AccountServerUrl"] = Server.Url, ["ClientId"] = "stand-in-client",
        ["ClientSecret"] = "stand-in-secret", ["RefreshToken"] = refreshToken, ["LicenseKey"] = "no licence here",
    };

    // The cmdlet named, with these parameters, run from right after its licence check: the domain service built as
    // ProcessRecord() builds it from the connection, handed to the cmdlet's ExecuteCommand.
    static List<object> Run(string cmdlet, string parameterSet, params object[] pairs)
    {
        var type = CmdletHost.Find(Module, cmdlet);
        var command = (PSCmdlet)Activator.CreateInstance(type);
        var values = new object[] { "Connection", new Hashtable(Connection()) }.Concat(pairs).ToArray();
        for (var i = 0; i < values.Length; i += 2)
        {
            var property = type.GetProperty((string)values[i]);
            property.SetValue(command, CmdletHost.ConvertTo(values[i + 1], property.PropertyType));
        }

        var result = new CommandResult();
        command.CommandRuntime = result;
        command.ParameterSetName = parameterSet;
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        try
        {
            var service = typeof(ServiceDeskPlusCommand).GetMethod("CreateServiceDeskService", flags).Invoke(command, null);
            type.GetMethod("ExecuteCommand", flags).Invoke(command, new[] { service });
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }

        return result.Output;
    }

    static object Get(object record, string name) => PSObject.AsPSObject(record).Properties[name]?.Value;

    static PSObject Filter(string id, string op, object value) => new PSObject(new { id, op, value });

    static JObject Stored(string path, object id) => Server.Records(path).SingleOrDefault(r => (string)r["id"] == Convert.ToString(id));

    static string NewRequest(string subject, string priority = "Low") =>
        (string)Get(Assert.Single(Run("New-ServiceDeskPlusRequest", null, "Values",
            new Hashtable { ["Subject"] = subject, ["Requester"] = "Ada Lovelace", ["Priority"] = priority })), "Id");

    // New-ServiceDeskPlusRequest: the values sent under the request's field names, references by name; the request written back.
    [Fact]
    public void NewRequestSendsValuesAndWritesRequest()
    {
        var id = NewRequest("Monitor flickers", "High");

        var stored = Stored("requests", id);
        Assert.Equal(("Monitor flickers", "12", "Ada Lovelace"), ((string)stored["subject"], (string)stored["priority"]["id"], (string)stored["requester"]["name"]));
    }

    // Get-ServiceDeskPlusRequest: by id, and listed with filters, order and limit as search criteria and list_info.
    [Fact]
    public void GetRequestByIdAndByFilters()
    {
        var first = NewRequest("Keyboard sticky key");
        NewRequest("Keyboard missing", "High");

        Assert.Equal("Keyboard sticky key", Get(Assert.Single(Run("Get-ServiceDeskPlusRequest", "RequestId", "RequestId", new[] { first })), "Subject"));
        var listed = Run("Get-ServiceDeskPlusRequest", "Default", "Filters", new[] { Filter("subject", "StartsWith", "Keyboard"), Filter("priority", "EqualTo", "High") });
        Assert.Equal("Keyboard missing", Get(Assert.Single(listed), "Subject"));
        var ordered = Run("Get-ServiceDeskPlusRequest", "Default", "Filters", new[] { Filter("subject", "Contains", "keyboard") }, "OrderBy", "subject", "Ascending", new SwitchParameter(true), "Limit", 1);
        Assert.Equal("Keyboard missing", Get(Assert.Single(ordered), "Subject"));
    }

    // Set-, Close- and Set-...OnHold and Remove-ServiceDeskPlusRequest on one request.
    [Fact]
    public void SetCloseHoldAndRemoveRequest()
    {
        var id = NewRequest("Mouse broken");

        Run("Set-ServiceDeskPlusRequest", "RequestId", "RequestId", new[] { id }, "Values", new Hashtable { ["Subject"] = "Mouse replaced", ["Urgency"] = "Urgent" });
        Assert.Equal(("Mouse replaced", "22"), ((string)Stored("requests", id)["subject"], (string)Stored("requests", id)["urgency"]["id"]));

        Run("Set-ServiceDeskPlusRequestOnHold", "RequestId", "RequestId", new[] { id }, "Comments", "waiting for parts", "ChangeToStatus", "Open",
            "ScheduledTime", DateTimeOffset.UtcNow.AddDays(1));
        Assert.Equal("On Hold", (string)Stored("requests", id)["status"]["name"]);

        Run("Close-ServiceDeskPlusRequest", "RequestId", "RequestId", new[] { id }, "ClosureCode", "Success", "ClosureComments", "done", "FirstCallResolution", new SwitchParameter(true));
        var closed = Stored("requests", id);
        Assert.Equal(("Closed", "121", true), ((string)closed["status"]["name"], (string)closed["closure_info"]["closure_code"]["id"], (bool)closed["is_fcr"]));

        Run("Remove-ServiceDeskPlusRequest", "RequestId", "RequestId", new[] { id });
        Assert.Null(Stored("requests", id));
    }

    // New-, Get-, Set- and Remove-ServiceDeskPlusRequestNote / ...RequestTask / ...RequestWorklog under one request.
    [Theory]
    [InlineData("Note", "notes", "NoteId", "Description", "Description")]
    [InlineData("Task", "tasks", "TaskId", "Title", "Title")]
    [InlineData("Worklog", "worklogs", "WorklogId", "Description", "Description")]
    public void ChildRecordsOfARequest(string kind, string collection, string idParameter, string field, string output)
    {
        var request = NewRequest("Laptop battery");
        var values = new Hashtable { [field] = "first" };
        if (kind == "Worklog") values["Owner"] = "Alan Turing";

        var created = Assert.Single(Run($"New-ServiceDeskPlusRequest{kind}", "RequestId", "RequestId", new[] { request }, "Values", values));
        var id = (string)Get(created, "Id");
        Run($"Set-ServiceDeskPlusRequest{kind}", idParameter, "RequestId", request, idParameter, new[] { id }, "Values", new Hashtable { [field] = "second" });
        var read = Run($"Get-ServiceDeskPlusRequest{kind}", idParameter, "RequestId", request, idParameter, new[] { id });
        var listed = Run($"Get-ServiceDeskPlusRequest{kind}", "RequestId", "RequestId", request);
        Run($"Remove-ServiceDeskPlusRequest{kind}", idParameter, "RequestId", request, idParameter, new[] { id });

        Assert.Equal("second", Get(Assert.Single(read), output));
        Assert.Equal(id, Get(Assert.Single(listed), "Id"));
        Assert.Empty(Server.Records($"requests/{request}/{collection}"));
    }

    // New-, Get-, Set- and Remove-ServiceDeskPlusRequestTaskWorklog under the seed's task 321 of request 301.
    [Fact]
    public void TaskWorklogs()
    {
        var id = (string)Get(Assert.Single(Run("New-ServiceDeskPlusRequestTaskWorklog", "TaskId", "RequestId", "301", "TaskId", "321",
            "Values", new Hashtable { ["Description"] = "fitted", ["Owner"] = "Alan Turing" })), "Id");
        Run("Set-ServiceDeskPlusRequestTaskWorklog", null, "RequestId", "301", "TaskId", "321", "WorklogId", new[] { id }, "Values", new Hashtable { ["Description"] = "fitted and tested" });
        var listed = Run("Get-ServiceDeskPlusRequestTaskWorklog", "TaskId", "RequestId", "301", "TaskId", "321");
        Run("Remove-ServiceDeskPlusRequestTaskWorklog", null, "RequestId", "301", "TaskId", "321", "WorklogId", new[] { id });

        Assert.Contains("fitted and tested", listed.Select(w => Get(w, "Description")));
        Assert.Equal(new[] { "341" }, Server.Records("requests/301/tasks/321/worklogs").Select(w => (string)w["id"]));
    }

    // A worklog's time spent of a day or more is sent with the whole days counted into its hours.
    [Fact]
    public void WorklogTimeSpentOfMoreThanADay()
    {
        var request = NewRequest("Server rebuild");
        var id = (string)Get(Assert.Single(Run("New-ServiceDeskPlusRequestWorklog", "RequestId", "RequestId", new[] { request },
            "Values", new Hashtable { ["Description"] = "rebuilt", ["Owner"] = "Alan Turing", ["TimeSpent"] = "1.02:30:00" })), "Id");

        var spent = Stored($"requests/{request}/worklogs", id)["time_spent"];
        Assert.Equal((26, 30), ((int)spent["hours"], (int)spent["minutes"]));
    }

    // Two desks with their own OAuth clients in one process: each connection signs in with its own token.
    [Fact]
    public void EachDeskGetsItsOwnAccessToken()
    {
        using (var other = StartServer("other-client"))
        {
            Run("Get-ServiceDeskPlusUser", "UserId", "UserId", new[] { "201" });
            var connection = new Hashtable(Connection()) { ["DomainUrl"] = other.Url, ["AccountServerUrl"] = other.Url, ["ClientId"] = "other-client" };

            Assert.Equal("Ada Lovelace", Get(Assert.Single(Run("Get-ServiceDeskPlusUser", "UserId", "Connection", connection, "UserId", new[] { "201" })), "Name"));
        }
    }

    // Get-ServiceDeskPlusUser and Get-ServiceDeskPlusTechnician: by id and by filter.
    [Theory]
    [InlineData("Get-ServiceDeskPlusUser", "UserId", "201", "Ada Lovelace", "alan")]
    [InlineData("Get-ServiceDeskPlusTechnician", "TechnicianId", "202", "Alan Turing", "alan")]
    public void PeopleByIdAndByFilter(string cmdlet, string idParameter, string id, string name, string search)
    {
        Assert.Equal(name, Get(Assert.Single(Run(cmdlet, idParameter, idParameter, new[] { id })), "Name"));
        Assert.Equal("Alan Turing", Get(Assert.Single(Run(cmdlet, "Default", "Filters", new[] { Filter("name", "StartsWith", search) })), "Name"));
    }

    // New-ServiceDeskPlusRefreshToken: an authorization code exchanged for the refresh token; an unknown code refused.
    [Fact]
    public void RefreshTokenFromAuthorizationCode()
    {
        Server.AddAuthorizationCode("code-1");
        var command = new NewServiceDeskPlusTokenCommand { Authority = Server.Url, ClientId = "stand-in-client", ClientSecret = "stand-in-secret", AuthorizationCode = "code-1" };
        var result = new CommandResult();
        command.CommandRuntime = result;
        typeof(NewServiceDeskPlusTokenCommand).GetMethod("ProcessRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);

        Assert.Equal("stand-in-refresh", Assert.Single(result.Output));
        var again = Assert.Throws<TargetInvocationException>(() =>
            typeof(NewServiceDeskPlusTokenCommand).GetMethod("ProcessRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null));
        Assert.Contains("400", again.InnerException.Message);
    }

    // A filter on a relation the desk has no condition for is refused before any call.
    [Fact]
    public void UnsupportedFilterOperatorIsRefused()
    {
        Assert.Throws<ArgumentException>(() => Run("Get-ServiceDeskPlusRequest", "Default", "Filters", new[] { Filter("subject", "Matches", "x") }));
    }

    // Each cmdlet runs its licence check first: with no valid licence, ProcessRecord ends in the refusal.
    [Fact]
    public void CmdletRefusesWithoutLicence()
    {
        var command = new GetServiceDeskPlusRequestCommand { Connection = new Hashtable(Connection()) };
        var error = Assert.Throws<TargetInvocationException>(() =>
            typeof(ServiceDeskPlusCommand).GetMethod("ProcessRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null));
        Assert.Contains("Licens", error.InnerException.GetType().Name);
    }

    // The DiscoveryGateway designs and finalizes each of the 24 activities; the designer's metadata comes from the stand-in
    // the first time and from the saved configuration file after that.
    [Theory]
    [InlineData("Close-ServiceDeskPlusRequest")]
    [InlineData("Get-ServiceDeskPlusRequest")]
    [InlineData("Get-ServiceDeskPlusRequestNote")]
    [InlineData("Get-ServiceDeskPlusRequestTask")]
    [InlineData("Get-ServiceDeskPlusRequestWorklog")]
    [InlineData("Get-ServiceDeskPlusRequestTaskWorklog")]
    [InlineData("Get-ServiceDeskPlusTechnician")]
    [InlineData("Get-ServiceDeskPlusUser")]
    [InlineData("New-ServiceDeskPlusRequest")]
    [InlineData("New-ServiceDeskPlusRequestNote")]
    [InlineData("New-ServiceDeskPlusRequestTask")]
    [InlineData("New-ServiceDeskPlusRequestWorklog")]
    [InlineData("New-ServiceDeskPlusRequestTaskWorklog")]
    [InlineData("Remove-ServiceDeskPlusRequest")]
    [InlineData("Remove-ServiceDeskPlusRequestNote")]
    [InlineData("Remove-ServiceDeskPlusRequestTask")]
    [InlineData("Remove-ServiceDeskPlusRequestWorklog")]
    [InlineData("Remove-ServiceDeskPlusRequestTaskWorklog")]
    [InlineData("Set-ServiceDeskPlusRequest")]
    [InlineData("Set-ServiceDeskPlusRequestOnHold")]
    [InlineData("Set-ServiceDeskPlusRequestNote")]
    [InlineData("Set-ServiceDeskPlusRequestTask")]
    [InlineData("Set-ServiceDeskPlusRequestWorklog")]
    [InlineData("Set-ServiceDeskPlusRequestTaskWorklog")]
    public void ActivityDesignsAndFinalizes(string activity)
    {
        var gateway = Designer.Gateway(Module);
        var properties = Connection();

        var design = DesignerHost.Design(gateway, activity, properties);
        var set = design.Parameters.Where(p => p.Id != "Connection").ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var final = DesignerHost.Finalize(gateway, activity, properties, set);

        Assert.NotEmpty(design.Parameters);
        Assert.True(File.Exists(CachePath));
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        Assert.Throws<DiscoveryException>(() => DesignerHost.Design(gateway, "New-ServiceDeskPlusRefreshToken", properties));
    }

    // The designer's reference lists are read page after page while the desk reports more rows (here 230 modes, three pages).
    [Fact]
    public void DesignerReadsEveryPageOfAReferenceList()
    {
        Server.Load("{\"modes\": [" + string.Join(",", Enumerable.Range(1, 228).Select(i => $"{{\"name\": \"Mode {i:000}\"}}")) + "]}");
        File.Delete(CachePath);

        var design = DesignerHost.Design(Designer.Gateway(Module), "Get-ServiceDeskPlusRequest", Connection());

        var mode = design.Items.Single(i => i.Kind == "filter" && i.Id == "mode");
        Assert.Equal(230, mode.Options.Count);
        File.Delete(CachePath);
    }

    // A configuration file left empty (an interrupted save) is built again from the desk.
    [Fact]
    public void DesignerRebuildsAnEmptyConfigurationFile()
    {
        File.WriteAllText(CachePath, string.Empty);

        var design = DesignerHost.Design(Designer.Gateway(Module), "Get-ServiceDeskPlusRequest", Connection());

        Assert.NotEmpty(design.Parameters);
        Assert.NotEqual(0, new FileInfo(CachePath).Length);
    }

    // Departments named by type: a request field added through AdditionalFields that refers to "Department", and a
    // configuration file saved under the type's earlier name "Deparment".
    [Fact]
    public void DepartmentTypeByName()
    {
        var properties = Connection();
        properties["AdditionalFields"] = "{\"request\": [{\"name\": \"udf_division\", \"fieldType\": \"Reference\", \"isSearchable\": true, \"referenceInfo\": {\"resourceType\": \"Department\"}}]}";

        var design = DesignerHost.Design(Designer.Gateway(Module), "Get-ServiceDeskPlusRequest", properties);
        File.WriteAllText(CachePath, Regex.Replace(File.ReadAllText(CachePath), "(\"(name|resourceType)\": )\"Department\"", "$1\"Deparment\""));
        var again = DesignerHost.Design(Designer.Gateway(Module), "Get-ServiceDeskPlusRequest", Connection());

        Assert.Equal(2, design.Items.Single(i => i.Kind == "filter" && i.Id == "udf_division").Options.Count);
        Assert.NotEmpty(again.Parameters);
    }

    // A request written by Get-ServiceDeskPlusRequest, piped as InputObject: its notes and tasks read through its id.
    [Fact]
    public void RequestObjectAsInputObject()
    {
        var request = Assert.Single(Run("Get-ServiceDeskPlusRequest", "RequestId", "RequestId", new[] { "301" }));

        Assert.Equal("311", Get(Assert.Single(Run("Get-ServiceDeskPlusRequestNote", "InputObject", "InputObject", request)), "Id"));
        Assert.Equal("321", Get(Assert.Single(Run("Get-ServiceDeskPlusRequestTask", "InputObject", "InputObject", request)), "Id"));
    }
}
