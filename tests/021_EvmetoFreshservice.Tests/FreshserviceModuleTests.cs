using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmeto.Freshservice.Commands;
using Evmeto.Freshservice.Discovery;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Management.Common.Exception;
using Freshservice.Stub;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>
/// Module 021 behind its licence check, against the Freshservice stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class FreshserviceModuleTests : IDisposable
{
    /// <summary>
    /// The module assembly the cmdlets and the designer gateway are found in.
    /// </summary>
    static readonly Assembly Module = typeof(FreshserviceCommand).Assembly;
    readonly FreshserviceServer _server = new FreshserviceServer();
    readonly Dictionary<string, object> _connection;
    readonly long _hr, _requester, _ticket, _asset;

    public FreshserviceModuleTests()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        // The same records in every test, so the workspace list that the module keeps for the process stays true.
        _hr = _server.Add("workspaces", new JObject { ["name"] = "HR" });
        // The custom_number field designs as Int64 under the label Seats.
        _server.Add("ticket_fields", new JObject { ["name"] = "cf_seats", ["label"] = "Seats", ["field_type"] = "custom_number", ["customers_can_edit"] = true, ["displayed_to_customers"] = true });
        _requester = _server.Add("requesters", new JObject { ["first_name"] = "Ada", ["primary_email"] = "ada@example.com", ["work_phone_number"] = "555", ["active"] = true });
        _server.Add("departments", new JObject { ["name"] = "Finance" });
        // Cmdlets refer to assets by display_id, which is read back from the stored record.
        _asset = (long)_server.Get("assets", _server.Add("assets", new JObject { ["name"] = "Laptop", ["asset_tag"] = "LT-1" }))["display_id"];
        _ticket = _server.Add("tickets", new JObject { ["subject"] = "Printer", ["status"] = 2, ["priority"] = 1, ["type"] = "Incident", ["requester_id"] = _requester, ["deleted"] = false,
            ["workspace_id"] = _server.WorkspaceId, ["custom_fields"] = new JObject { ["cf_seats"] = 3 } });
        _connection = new Dictionary<string, object> { ["ServerUrl"] = $"http://127.0.0.1:{port}", ["ApiKey"] = _server.ApiKey };
    }

    public void Dispose() => _server.Stop();

    // Runs a cmdlet from right after its licence check: the service built from its Connection, then its own work.
    List<object> Run(FreshserviceCommand command, string parameterSet = "Default")
    {
        // A copy, so anything a command does to its Connection never reaches _connection.
        command.Connection = new Hashtable(_connection);
        command.ParameterSetName = parameterSet;
        command.CommandRuntime = new CommandResult();
        // CreateService is private and static. Calling it directly skips the licence check that
        // CmdletHost.Invoke would run.
        var service = typeof(FreshserviceCommand).GetMethod("CreateService", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { command.Connection });
        typeof(FreshserviceCommand).GetProperty("Service", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, service);
        try
        {
            command.GetType().GetMethod("ProcessFreshserviceRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);
        }
        catch (TargetInvocationException e)
        {
            // Unwrapped so the tests see the cmdlet's own exception type instead of the reflection
            // wrapper.
            throw e.InnerException;
        }
        return ((CommandResult)command.CommandRuntime).Output;
    }

    static object Get(object record, string name) => ((PSObject)record).Properties[name].Value;

    // New-FreshserviceTicket: labels and choice names to API values, custom fields apart, the workspace added.
    [Fact]
    public void NewTicketCreatesFromDisplayValues()
    {
        // Keys mix labels (Subject, Seats) and API names (description, sub_category). Choice names
        // map to numbers: Pending→3, Urgent→4.
        var id = (long)Assert.Single(Run(new NewTicketCommand { WorkspaceId = _hr, Values = new Hashtable
        {
            ["Subject"] = "Toner", ["description"] = "low", ["Status"] = "Pending", ["Priority"] = "Urgent", ["RequesterId"] = _requester,
            ["Seats"] = 5, ["sub_category"] = "Hardware/Printer", ["category"] = "Hardware"
        } }));

        var ticket = _server.Get("tickets", id);
        // Seats lands under custom_fields as cf_seats, and the workspace is HR's id.
        Assert.Equal("Toner 3 4 5 Printer " + _hr, $"{ticket["subject"]} {ticket["status"]} {ticket["priority"]} {ticket["custom_fields"]["cf_seats"]} {ticket["sub_category"]} {ticket["workspace_id"]}");
    }

    // Set-FreshserviceTicket: the same values and asset links on each ticket; a failing ticket ends the run with its id.
    [Fact]
    public void SetTicketUpdatesEachTicket()
    {
        var output = Run(new SetTicketCommand { TicketId = new[] { _ticket }, AssetDisplayId = new[] { _asset }, Values = new Hashtable { ["Status"] = "Resolved" } });
        var fault = Assert.Throws<RuntimeException>(() => Run(new SetTicketCommand { TicketId = new[] { 999L }, Values = new Hashtable { ["Status"] = "Open" } }));

        Assert.Equal(new object[] { _ticket }, output);
        // Resolved maps to status 4.
        Assert.Equal(4L, (long)_server.Get("tickets", _ticket)["status"]);
        Assert.Equal(new[] { _asset }, _server.Get("tickets", _ticket)["asset_display_ids"].Select(d => (long)d));
        Assert.StartsWith("Error updating ticket with ID 999:", fault.Message);
    }

    // Remove-FreshserviceTicket: each id written once it is gone; an unknown one ends the run.
    [Fact]
    public void RemoveTicketDeletes()
    {
        Assert.Equal(new object[] { _ticket }, Run(new RemoveTicketCommand { TicketId = new[] { _ticket } }));
        // Removal marks the ticket deleted; the record itself stays readable.
        Assert.True((bool)_server.Get("tickets", _ticket)["deleted"]);
        // Removing the same id a second time fails and names the id.
        Assert.StartsWith("Error removing ticket with ID " + _ticket, Assert.Throws<RuntimeException>(() => Run(new RemoveTicketCommand { TicketId = new[] { _ticket } })).Message);
    }

    // Get-FreshserviceTicket: each parameter set finds the ticket and writes it by label, ids mapped back to names, assets as objects.
    [Theory]
    [InlineData("ById")]
    [InlineData("ByRequesterId")]
    [InlineData("ByEmail")]
    [InlineData("ByEmail", "unresolved")]
    [InlineData("ByFilter", "incidents")]
    [InlineData("Default")]
    public void GetTicketWritesTicketsByLabel(string parameterSet, string filter = null)
    {
        // Links the asset with no other changes, so there is an asset to expand.
        Run(new SetTicketCommand { TicketId = new[] { _ticket }, AssetDisplayId = new[] { _asset }, Values = new Hashtable() });
        // One command carries every set's parameters; the parameter set name decides which of them
        // apply. Only ById asks for assets.
        var command = new GetTicketCommand { TicketId = new[] { _ticket }, IncludeAssets = parameterSet == "ById", RequesterId = _requester, Email = "ada@example.com", Filter = filter };

        var ticket = Assert.Single(Run(command, parameterSet));

        Assert.Equal("Printer Open Low 3", $"{Get(ticket, "Subject")} {Get(ticket, "Status")} {Get(ticket, "Priority")} {Get(ticket, "Seats")}");
        // Assets are objects only for ById; the other sets leave them unset.
        Assert.Equal(parameterSet == "ById" ? new object[] { "LT-1" } : null, (Get(ticket, "Assets") as PSObject[])?.Select(a => Get(a, "Tag")));
    }

    // Add-/Get-FreshserviceTicketNote: a note with and without a file, then both listed.
    [Fact]
    public void NotesAreAddedAndRead()
    {
        var first = Assert.Single(Run(new AddTicketNoteCommand { TicketId = new[] { _ticket }, Values = new Hashtable { ["Body"] = "checked", ["Private"] = false } }));
        // A lower-case body key is accepted, and the note carries a file.
        Run(new AddTicketNoteCommand { TicketId = new[] { _ticket }, Values = new Hashtable { ["body"] = "log" }, AttachmentFileName = "log.txt", AttachmentContent = new byte[] { 1, 2 } });

        var notes = Run(new GetTicketNoteCommand { TicketId = _ticket });

        Assert.Equal(new object[] { first }, notes.Take(1).Select(n => Get(n, "Id")));
        Assert.Equal(new object[] { "checked", "log" }, notes.Select(n => Get(n, "Body")));
        // The second note, given no Private value, reads back as private.
        Assert.Equal(new object[] { false, true }, notes.Select(n => Get(n, "Private")));
    }

    // Get-FreshserviceAgent, -Requester, -Department and -Asset: each parameter set writes the record asked for.
    [Theory]
    [InlineData("agent", "ById", "Email=agent@example.com")]
    [InlineData("agent", "ByState", "Email=agent@example.com")]
    [InlineData("agent", "ByEmail", "AgentId={agent}")]
    [InlineData("requester", "ById", "Email=ada@example.com")]
    [InlineData("requester", "ByPhone", "RequesterId={requester}")]
    [InlineData("requester", "ByEmail", "FirstName=Ada")]
    [InlineData("requester", "ByState", "FirstName=Ada")]
    [InlineData("department", "ByName", "Name=Finance")]
    [InlineData("asset", "ById", "Name=Laptop")]
    [InlineData("asset", "ByName", "Tag=LT-1")]
    [InlineData("asset", "Default", "Tag=LT-1")]
    public void RecordsAreFoundBySet(string kind, string parameterSet, string expected)
    {
        // Sales is added for its id only: one less is taken as the Finance department's id.
        var department = _server.Add("departments", new JObject { ["name"] = "Sales" }) - 1;
        FreshserviceCommand command;
        switch (kind)
        {
            case "agent": command = new GetAgentCommand { AgentId = new[] { _server.AgentId }, State = "fulltime", Email = "agent@example.com" }; break;
            case "requester": command = new GetRequesterCommand { RequesterId = new[] { _requester }, Phone = "555", Email = "ada@example.com", State = parameterSet == "ByEmail" ? null : "verified" }; break;
            case "department": command = new GetDepartmentCommand { DepartmentId = new[] { department }, Name = "Finance" }; break;
            default: command = new GetAssetCommand { DisplayId = new[] { _asset }, Name = "Laptop" }; break;
        }

        var record = Assert.Single(Run(command, parameterSet));

        var name = expected.Split('=')[0];
        // Agent and requester ids are known only at run time, so they replace the placeholders.
        Assert.Equal(expected.Replace("{agent}", _server.AgentId.ToString()).Replace("{requester}", _requester.ToString()), name + "=" + Get(record, name));
    }

    [Fact]
    public void NamesThatFindNothingAreRefused()
    {
        Assert.Equal("Department Nowhere not found.", Assert.Throws<RuntimeException>(() => Run(new GetDepartmentCommand { Name = "Nowhere" }, "ByName")).Message);
        Assert.Equal("Asset Nothing not found.", Assert.Throws<RuntimeException>(() => Run(new GetAssetCommand { Name = "Nothing" }, "ByName")).Message);
    }

    // The cmdlets stop at the licence check: an empty key before validation, a bad key in it; nothing is sent.
    [Theory]
    [InlineData("", typeof(ConnectionException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string key, Type refusal)
    {
        // An empty key is refused as a connection error before validation; a malformed key fails
        // validation.
        var connection = new Hashtable(_connection) { ["LicenseKey"] = key };
        // The full cmdlet path, licence check included, unlike Run.
        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "Remove-FreshserviceTicket"),
            new Dictionary<string, object> { ["Connection"] = connection, ["TicketId"] = new[] { _ticket } }));
        Assert.False((bool)_server.Get("tickets", _ticket)["deleted"]);
    }

    // Each activity designed through the gateway and finalized with every designed parameter: each reaches a cmdlet parameter.
    [Theory]
    [InlineData("New-FreshserviceTicket", null, "parameter status: DisplayName=Status, DataType=System.String, Dynamic=True, Mandatory=True, Description=Status of the ticket., Options=[Closed, Open, Pending, Resolved]")]
    [InlineData("Set-FreshserviceTicket", null, "parameter cf_seats: DisplayName=Seats, DataType=System.Int64, Dynamic=True")]
    [InlineData("Remove-FreshserviceTicket", null, "parameter TicketId: DataType=System.Int64, Mandatory=True, Description=Account specific ID for the ticket to be deleted")]
    [InlineData("Get-FreshserviceTicket", "Ticket ID", "parameter IncludeAssets: DataType=System.Management.Automation.SwitchParameter")]
    [InlineData("Get-FreshserviceTicket", "Requester Email", "output cf_seats: DisplayName=Seats, DataType=System.Int64")]
    [InlineData("Get-FreshserviceTicket", "Requester ID", "parameter RequesterId: DataType=System.Int64, Mandatory=True")]
    [InlineData("Get-FreshserviceTicket", "All Tickets", "discovery Workspace: Value=HR, Optional=True, Options=[HR, IT]")]
    [InlineData("Get-FreshserviceTicketNote", null, "output body: DisplayName=Body, DataType=System.String, Description=Note body")]
    [InlineData("Add-FreshserviceTicketNote", null, "parameter AttachmentContent: DataType=System.Byte[], Mandatory=True")]
    [InlineData("Get-FreshserviceAgent", "Phone", "parameter Phone: DataType=System.String, Mandatory=True")]
    [InlineData("Get-FreshserviceAgent", "State", "parameter State: DefaultValue=fulltime, DataType=System.String, Mandatory=True, Options=[fulltime, occasional]")]
    [InlineData("Get-FreshserviceRequester", "Mobile Phone", "parameter MobilePhone: DataType=System.String, Mandatory=True")]
    [InlineData("Get-FreshserviceRequester", "All Requesters", "output primary_email: DisplayName=Email, DataType=System.String, Description=User email.")]
    [InlineData("Get-FreshserviceDepartment", "Department ID", "parameter DepartmentId: DataType=System.Int64, Mandatory=True")]
    [InlineData("Get-FreshserviceAsset", "Display ID", "parameter DisplayId: DataType=System.Int64, Mandatory=True")]
    public void ActivityDesignsAndFinalizes(string activity, string searchBy, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        // One property set for every activity. With Attachment Yes makes AttachmentContent
        // mandatory, and Search By is null where an activity has none.
        var properties = new Dictionary<string, object>(_connection) { ["Search By"] = searchBy, ["With Attachment"] = "Yes", ["Workspace"] = "HR" };

        var design = DesignerHost.Design(gateway, activity, properties);
        // Each designed parameter gets a unique value, so its path into the finalized mappings can
        // be traced.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var final = DesignerHost.Finalize(gateway, activity, properties, set);

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every mapping key must be a property of the cmdlet.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        Assert.All(set.Values, v => Assert.Contains(final.Mappings, m => m.Value.Contains((string)v)));
    }

    // Get-FreshserviceTicket's finalizer: a filter name to its configured value, the chosen workspace as its id (not for a ticket id).
    [Theory]
    [InlineData("Freshservice Filter", "Filter=unresolved WorkspaceId={hr}")]
    [InlineData("Requester Email", "Email='a@b.c' Filter=all_tickets WorkspaceId={hr}")]
    [InlineData("Ticket ID", "TicketId=7")]
    public void TicketSearchFinalizesFiltersAndWorkspace(string searchBy, string expected)
    {
        var properties = new Dictionary<string, object>(_connection) { ["Search By"] = searchBy, ["Workspace"] = "HR" };

        var final = DesignerHost.Finalize(Designer.Gateway(Module), "Get-FreshserviceTicket", properties,
            new Dictionary<string, object> { ["Filter"] = searchBy == "Requester Email" ? "All Tickets" : "Unresolved", ["Email"] = "a@b.c", ["TicketId"] = 7 });

        // Display names map to filter values ("Unresolved"→unresolved, "All Tickets"→all_tickets).
        // The email is quoted. A ticket id gets no workspace.
        Assert.Equal(expected.Replace("{hr}", _hr.ToString()), string.Join(" ", final.Mappings.Where(m => m.Key != "Connection" && m.Key != "IncludeAssets").Select(m => m.Key + "=" + m.Value)));
    }

    // The workspace is looked up in the account the activity connects to, not in one designed against before.
    [Fact]
    public void WorkspaceIsLookedUpInTheConnectedAccount()
    {
        var gateway = Designer.Gateway(Module);
        // Designing first fills the workspace list against the first account.
        DesignerHost.Design(gateway, "Get-FreshserviceTicket", new Dictionary<string, object>(_connection) { ["Search By"] = "All Tickets" });

        var other = new FreshserviceServer();
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        other.Start(port);
        try
        {
            // Legal exists only in the second account, so finding its id shows the lookup used the
            // connected account.
            var legal = other.Add("workspaces", new JObject { ["name"] = "Legal" });
            var properties = new Dictionary<string, object> { ["ServerUrl"] = $"http://127.0.0.1:{port}", ["ApiKey"] = other.ApiKey, ["Search By"] = "All Tickets", ["Workspace"] = "Legal" };

            var final = DesignerHost.Finalize(gateway, "Get-FreshserviceTicket", properties, new Dictionary<string, object>());
            Assert.Contains(final.Mappings, m => m.Key == "WorkspaceId" && m.Value == legal.ToString());
        }
        finally
        {
            other.Stop();
        }
    }

    // The gateway's refusals: an unknown activity, a missing connection value, an unknown Search By option.
    [Fact]
    public void GatewayRefusesWhatItCannotDesign()
    {
        var gateway = Designer.Gateway(Module);

        Assert.Throws<DiscoveryException>(() => DesignerHost.Design(gateway, "Get-FreshserviceProblem", _connection));
        // The message names the missing property.
        Assert.Equal("You must provide a value for the 'ApiKey' property.",
            Assert.Throws<ConnectionException>(() => DesignerHost.Design(gateway, "Get-FreshserviceAsset", new Dictionary<string, object> { ["ServerUrl"] = "http://127.0.0.1:1" })).Message);
        // A Search By value outside the activity's options is refused by name.
        Assert.Equal("Invalid Search By option: Colour.", Assert.Throws<DiscoveryException>(() =>
            DesignerHost.Finalize(gateway, "Get-FreshserviceAgent", new Dictionary<string, object>(_connection) { ["Search By"] = "Colour" })).Message);
    }
}
