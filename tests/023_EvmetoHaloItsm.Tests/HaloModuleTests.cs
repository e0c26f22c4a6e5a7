using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmeto.HaloItsm.Commands;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Management.Common.Exception;
using Halo.Stub;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>
/// Module 023 on library 024 behind the licence check, against the Halo stand-in started in-process on a free 127.0.0.1 port
/// with the stand-in's seed (ticket type 1 "Incident" with a custom field, statuses, users, agents, sites...).
/// </summary>
public class HaloModuleTests : IDisposable
{
    static readonly Assembly Module = typeof(HaloItsmCommandBase).Assembly;
    readonly HaloServer _server = new HaloServer();
    readonly Dictionary<string, object> _connection;
    readonly DomainMapper _mapper;

    public HaloModuleTests()
    {
        // Port 0 makes the OS pick a free port. The listener is released before the server binds
        // it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Seeding comes before Start so that the first request already sees the seed. seed.json
        // must be in the output folder.
        _server.Seed(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        _server.Start(port);
        _connection = new Dictionary<string, object>
        {
            ["ClientId"] = _server.ClientId, ["ClientSecret"] = _server.ClientSecret,
            ["ResourceUrl"] = $"http://127.0.0.1:{port}/api", ["AuthorizationUrl"] = $"http://127.0.0.1:{port}/auth",
        };
        // This mapper uses the right secret for every Run call that does not pass its own mapper.
        _mapper = new DomainMapper(Info(_server.ClientSecret));
    }

    public void Dispose() => _server.Stop();

    /// <summary>
    /// Only the secret varies, so a mapper can be built to be refused at the token endpoint.
    /// </summary>
    ConnectionInfo Info(string secret) => new ConnectionInfo
    {
        ClientId = _server.ClientId, ClientSecret = secret,
        ResourceUrl = (string)_connection["ResourceUrl"], AuthorizationUrl = (string)_connection["AuthorizationUrl"],
    };

    // The cmdlet named, with these parameters, run from right after its licence check as ProcessRecord() hands on.
    List<object> Run(string cmdlet, string parameterSet, params object[] pairs) => Run(cmdlet, parameterSet, _mapper, pairs);

    /// <summary>
    /// Property values are converted to each property's type as parameter binding would.
    /// ParameterSetName is set by hand because no PowerShell binding runs. The output is what the
    /// cmdlet wrote to CommandResult.
    /// </summary>
    static List<object> Run(string cmdlet, string parameterSet, IDomainMapper mapper, params object[] pairs)
    {
        var type = CmdletHost.Find(Module, cmdlet);
        var command = (HaloItsmCommandBase)Activator.CreateInstance(type);
        for (var i = 0; i < pairs.Length; i += 2)
        {
            var property = type.GetProperty((string)pairs[i]);
            property.SetValue(command, CmdletHost.ConvertTo(pairs[i + 1], property.PropertyType));
        }

        var result = new CommandResult();
        command.CommandRuntime = result;
        command.ParameterSetName = parameterSet;
        try
        {
            type.GetMethod("ProcessRecord", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IDomainMapper) }, null)
                .Invoke(command, new object[] { mapper });
        }
        catch (TargetInvocationException e)
        {
            // Unwrapping lets Assert.Throws see the cmdlet's own exception type, not
            // TargetInvocationException.
            throw e.InnerException;
        }

        return result.Output;
    }

    /// <summary>
    /// Works for plain objects and for deserialized PSObjects alike. A missing property yields
    /// null.
    /// </summary>
    static object Get(object record, string name) => PSObject.AsPSObject(record).Properties[name]?.Value;

    /// <summary>
    /// This is the id/op/value shape the cmdlets read from Filters.
    /// </summary>
    static PSObject Filter(string id, string op, object value) => new PSObject(new { id, op, value });

    int NewTicket(string summary, object team = null, string costCentre = null)
    {
        // Team and cost centre are set only when given, so other tickets keep them unset.
        var values = new Hashtable { ["Summary"] = summary };
        if (team != null) values["TeamId"] = team;
        if (costCentre != null) values["CFCostCentre"] = costCentre;
        return (int)Get(Assert.Single(Run("New-HaloItsmTicket", "Default", "TicketType", 1, "Values", values)), "id");
    }

    // New-HaloItsmTicket: request fields and custom fields by name sent; the ticket written as a flat object labelled by its type's fields.
    [Fact]
    public void NewTicketSendsFieldsAndWritesLabelledTicket()
    {
        // TeamId is given as the string "30" and stored as 30. The unknown key NoSuchField is
        // ignored without an error.
        var ticket = Assert.Single(Run("New-HaloItsmTicket", "Default", "TicketType", 1,
            "Values", new Hashtable { ["Summary"] = "Printer", ["TeamId"] = "30", ["CFCostCentre"] = "CC1", ["CFWorkplace"] = "remote", ["NoSuchField"] = "x" }));

        var stored = _server.Get("Tickets", (int)Get(ticket, "id"));
        Assert.Equal(("Printer", 30, 1), (stored.Value<string>("summary"), stored.Value<int>("team_id"), stored.Value<int>("tickettype_id")));
        // "remote" is stored as its choice value "2". Custom fields keep the order CostCentre,
        // Workplace.
        Assert.Equal(new[] { "CC1", "2" }, stored["customfields"].Select(f => f.Value<string>("value")));
        // TicketType and Status come back as names ("Incident", "New"), not ids.
        Assert.Equal(("Printer", 30, "CC1", "Incident", "New"),
            (Get(ticket, "summary"), Get(ticket, "TeamId"), Get(ticket, "costCentre"), Get(ticket, "TicketType"), Get(ticket, "Status")));
        // In the same AppDomain the real type name comes first. Across a domain it gains the
        // "Deserialized." prefix, as checked below.
        Assert.Equal("Evmeto.HaloItsm.Core.Models.Ticket", PSObject.AsPSObject(ticket).TypeNames[0]);
    }

    // New-HaloItsmTicket: each output designed for the ticket type is a property of the ticket written (custom fields by label).
    [Fact]
    public void TicketOutputsArePublishedUnderTheirDesignedIds()
    {
        var design = DesignerHost.Design(Designer.Gateway(Module), "New-HaloItsmTicket", new Dictionary<string, object>(_connection) { ["ITIL Ticket Type"] = 1, ["Ticket Type"] = 1 });
        var ticket = PSObject.AsPSObject(Assert.Single(Run("New-HaloItsmTicket", "Default", "TicketType", 1, "Values", new Hashtable { ["CFCostCentre"] = "CC1", ["CFWorkplace"] = "remote" })));

        // Every designed output id must be a property of the ticket. Extra properties are allowed.
        Assert.Empty(design.Items.Where(i => i.Kind == "output").Select(i => i.Id).Except(ticket.Properties.Select(p => p.Name)));
    }

    // New-HaloItsmTicket and Remove-HaloItsmAttachment as ProcessRecord() runs them past the licence check, each mapper in an
    // AppDomain of its own: the ticket comes back as Windows PowerShell deserializes it, a missing attachment as ResourceNotFoundException.
    [Fact]
    public void TicketAndMissingAttachmentCrossTheCmdletsAppDomain()
    {
        // Unload runs in finally, so each mapper's domain is gone even when the run throws.
        List<object> RunInItsDomain(string cmdlet, params object[] pairs)
        {
            // As CreateAppDomain() makes it, but based on the test's folder: xunit runs a shadow copy of the module, alone in a folder.
            var domain = AppDomain.CreateDomain(Guid.NewGuid().ToString("D"), null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // The mapper lives in the new domain, so its results and exceptions cross the
                // boundary.
                return Run(cmdlet, "Default", domain.CreateInstanceInDomain<DomainMapper>(Info(_server.ClientSecret)), pairs);
            }
            finally
            {
                domain.Unload();
            }
        }

        var ticket = (PSObject)Assert.Single(RunInItsDomain("New-HaloItsmTicket", "TicketType", 1, "Values", new Hashtable { ["Summary"] = "Printer", ["TeamId"] = "30" }));

        Assert.Equal(("Printer", 30, "Incident", "New"), (Get(ticket, "summary"), Get(ticket, "TeamId"), Get(ticket, "TicketType"), Get(ticket, "Status")));
        Assert.Equal("Deserialized.Evmeto.HaloItsm.Core.Models.Ticket", ticket.TypeNames[0]);
        // The exception type must survive crossing the AppDomain for this match to hold.
        Assert.Throws<ResourceNotFoundException>(() => RunInItsDomain("Remove-HaloItsmAttachment", "AttachmentId", new[] { 999 }));
    }

    // Set-HaloItsmTicket: each ticket read for its type, then updated with the same values.
    [Fact]
    public void SetTicketUpdatesEachTicket()
    {
        var ids = new[] { NewTicket("Printer"), NewTicket("Toner", 30, "CC1") };

        // Only summary and cost centre are given. Team 30 on the second ticket must be kept, and
        // the first ticket gains CC2.
        var written = Run("Set-HaloItsmTicket", "Default", "TicketId", ids, "Values", new Hashtable { ["Summary"] = "Fixed", ["CFCostCentre"] = "CC2" });

        Assert.Equal(new object[] { "Fixed", "Fixed" }, written.Select(t => Get(t, "summary")));
        Assert.Equal(30, _server.Get("Tickets", ids[1]).Value<int>("team_id"));
        Assert.All(ids, id => Assert.Equal("CC2", Assert.Single(_server.Get("Tickets", id)["customfields"]).Value<string>("value")));
    }

    // Get-HaloItsmTicket: by id, and listed for a ticket type with its filters (fields, switches, advanced search from filters).
    [Fact]
    public void GetTicketByIdAndByFilters()
    {
        var printer = NewTicket("Printer", 30);
        NewTicket("Toner", 31);
        NewTicket("Printer cable", 31);

        Assert.Equal("Printer", Get(Assert.Single(Run("Get-HaloItsmTicket", "ID", "TicketId", new[] { printer })), "summary"));
        // Team 31 leaves "Toner" and "Printer cable". The lower-case "printer" must still match
        // "Printer cable".
        var listed = Run("Get-HaloItsmTicket", "Default", "TicketType", 1, "TeamId", 31,
            "Filters", new[] { Filter("Summary", "Contains", "printer") });
        Assert.Equal("Printer cable", Get(Assert.Single(listed), "summary"));
        // Descending by summary gives Toner, Printer cable, Printer, and the limit keeps the first
        // two.
        var ordered = Run("Get-HaloItsmTicket", "Default", "TicketType", 1, "OrderBy", "Summary", "Descending", new SwitchParameter(true), "Limit", 2);
        Assert.Equal(new object[] { "Toner", "Printer cable" }, ordered.Select(t => Get(t, "summary")));
    }

    // Remove-HaloItsmTicket: each ticket deleted; an unknown one ends in ResourceNotFoundException.
    [Fact]
    public void RemoveTicketDeletes()
    {
        var ids = new[] { NewTicket("Printer"), NewTicket("Toner") };

        Run("Remove-HaloItsmTicket", "Default", "TicketId", ids, "Reason", "duplicate");

        Assert.All(ids, id => Assert.Null(_server.Get("Tickets", id)));
        // The first ticket is already deleted, so deleting it again is not found.
        Assert.Throws<ResourceNotFoundException>(() => Run("Remove-HaloItsmTicket", "Default", "TicketId", ids.Take(1).ToArray()));
    }

    // Add-, Get-, Get-...Content and Remove-HaloItsmAttachment on one ticket: the id written, metadata listed, the bytes back, then gone.
    [Fact]
    public void AttachmentAddListReadRemove()
    {
        var ticket = NewTicket("Printer");
        var content = new byte[] { 0, 1, 2, 250 };

        var id = (int)Assert.Single(Run("Add-HaloItsmAttachment", "Default", "TicketId", ticket, "FileName", "log.bin", "Content", content, "Note", "n"));
        var listed = (Attachment)Assert.Single(Run("Get-HaloItsmAttachment", "Default", "TicketId", ticket));
        var read = (byte[])Assert.Single(Run("Get-HaloItsmAttachmentContent", "Default", "AttachmentId", id));
        Run("Remove-HaloItsmAttachment", "Default", "AttachmentId", new[] { id });

        Assert.Equal((id, "log.bin", 4L), (listed.Id, listed.FileName, listed.FileSize));
        Assert.Equal(content, read);
        Assert.Empty(Run("Get-HaloItsmAttachment", "Default", "TicketId", ticket));
        // An unknown ticket on upload gives HaloRequestException, not ResourceNotFoundException.
        Assert.Throws<HaloRequestException>(() => Run("Add-HaloItsmAttachment", "Default", "TicketId", 999, "FileName", "x", "Content", content));
    }

    // The eight lookups: by id, and listed with their filters (inactive and disabled records left out unless asked for).
    [Theory]
    [InlineData("Get-HaloItsmAgent", "AgentId", 40, "Ada Agent", new object[] { "TeamId", 30 }, "Ada Agent")]
    [InlineData("Get-HaloItsmAgent", "AgentId", 41, "Old Agent", new object[] { "TeamId", 30, "IncludeInactive", true }, "Ada Agent,Old Agent")]
    [InlineData("Get-HaloItsmAsset", "AssetId", 80, "LT-001", new object[] { "SiteId", 20, "Username", "bob" }, "LT-001")]
    [InlineData("Get-HaloItsmClient", "ClientId", 11, "Fabrikam", new object[] { "IncludeInactive", true, "OrderBy", "Name", "Descending", true }, "Fabrikam,Contoso")]
    [InlineData("Get-HaloItsmItem", "ItemId", 70, "Laptop", new object[] { "SupplierId", 61 }, "Monitor")]
    [InlineData("Get-HaloItsmSite", "SiteId", 21, "Leeds", new object[] { "ClientId", 10, "Search", "lon" }, "London")]
    [InlineData("Get-HaloItsmSupplier", "SupplierId", 60, "Parts Ltd", new object[] { "Search", "parts" }, "Parts Ltd")]
    [InlineData("Get-HaloItsmTeam", "TeamId", 31, "Networks", new object[] { "DepartmentId", 1 }, "Service Desk")]
    [InlineData("Get-HaloItsmUser", "UserId", 51, "Carol User", new object[] { "DepartmentId", 1 }, "Bob User")]
    public void LookupByIdAndByFilters(string cmdlet, string idParameter, int id, string name, object[] filters, string listed)
    {
        var byId = Assert.Single(Run(cmdlet, "ID", idParameter, new[] { id }));
        // The filters array goes straight in as Run's name/value pairs.
        var list = Run(cmdlet, "Default", filters);

        // Assets are identified by inventory number, all other lookups by Name.
        Assert.Equal(name, byId is Asset asset ? asset.InventoryNumber : ((NamedResource)byId).Name);
        Assert.Equal(listed, string.Join(",", list.Select(r => r is Asset a ? a.InventoryNumber : ((NamedResource)r).Name)));
    }

    // Get-HaloItsmUser with the designer's filters: an advanced search on the users' JSON names; an unknown filter is refused.
    [Fact]
    public void UserFiltersBecomeAdvancedSearch()
    {
        // Both filters apply together, and only Carol passes.
        var users = Run("Get-HaloItsmUser", "Default", "Filters", new[] { Filter("FirstName", "Contains", "car"), Filter("Email", "NotEqualTo", "x") });

        Assert.Equal("Carol User", ((User)Assert.Single(users)).Name);
        // An unknown filter field is refused.
        Assert.Throws<DiscoveryException>(() => Run("Get-HaloItsmUser", "Default", "Filters", new[] { Filter("Shoe", "EqualTo", "x") }));
        // StartsWith is not an operator Email accepts.
        Assert.Throws<DiscoveryException>(() => Run("Get-HaloItsmUser", "Default", "Filters", new[] { Filter("Email", "StartsWith", "x") }));
    }

    // Values that cannot be given to a field's kind are refused with the field named; nothing is sent.
    [Theory]
    [InlineData("TeamId", "Networks", "'Team'")]
    [InlineData("CFWorkplace", "Moon", "'Workplace (CFWorkplace)'")]
    public void TicketValueRefusedForField(string key, string value, string field)
    {
        // A team name where an id is expected, or a value outside a field's choices, is refused.
        // Custom fields are named as "Label (Name)".
        var error = Assert.Throws<DiscoveryException>(() => Run("New-HaloItsmTicket", "Default", "TicketType", 1, "Values", new Hashtable { [key] = value }));

        Assert.True(error.Message.Contains(field), error.Message);
        // A fresh server would give the first ticket id 1, so null here means no ticket was
        // created.
        Assert.Null(_server.Get("Tickets", 1));
    }

    // A wrong client secret ends in the token endpoint's refusal; a missing record in ResourceNotFoundException.
    [Fact]
    public void RefusedTokenAndMissingRecord()
    {
        // The secret is refused at the token endpoint, and its "invalid_client" reply appears in
        // the message.
        var error = Assert.Throws<HaloRequestException>(() => Run("Get-HaloItsmUser", "ID", new DomainMapper(Info("wrong")), "UserId", new[] { 50 }));

        Assert.Contains("invalid_client", error.Message);
        Assert.Throws<ResourceNotFoundException>(() => Run("Get-HaloItsmSite", "ID", "SiteId", new[] { 999 }));
    }

    // The cmdlets stop at the licence check: a missing key before validation, a bad key in it; no ticket is made.
    [Theory]
    [InlineData("", typeof(DiscoveryException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string key, Type refusal)
    {
        // Unlike Run, CmdletHost.Invoke goes through the licence check. An empty key fails before
        // validation, and a malformed key fails in it.
        var connection = new Hashtable(_connection) { ["LicenseKey"] = key };

        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "New-HaloItsmTicket"),
            new Dictionary<string, object> { ["Connection"] = connection, ["TicketType"] = 1, ["Values"] = new Hashtable { ["Summary"] = "s" } }));
        Assert.Null(_server.Get("Tickets", 1));
    }

    // Each activity designed against the stand-in and finalized with every designed parameter: each reaches a cmdlet parameter
    // or, for tickets, a key of Values.
    [Theory]
    [InlineData("Get-HaloItsmAgent", "ID", "parameter AgentId: DisplayName=AgentId, Mandatory=True, DataType=System.Int32")]
    [InlineData("Get-HaloItsmAsset", "Default", "parameter IncludeInactive: DisplayName=IncludeInactive, Mandatory=False, DataType=System.Management.Automation.SwitchParameter")]
    [InlineData("Get-HaloItsmClient", "Default", "parameter TopLevelId: DisplayName=TopLevelId, Mandatory=False, DataType=System.Int32")]
    [InlineData("Get-HaloItsmItem", "Default", "parameter OrderBy: DisplayName=OrderBy, Mandatory=False, DataType=System.String, Options=[AssetGroupName (AssetGroupName), AssetTypeName (AssetTypeName), Id (Id), ManufacturerName (ManufacturerName), Name (Name), SupplierName (SupplierName)]")]
    [InlineData("Get-HaloItsmSite", "Default", "parameter OrderBy: DisplayName=OrderBy, Mandatory=False, DataType=System.String, Options=[ClientName (ClientName), Id (Id), Name (Name)]")]
    [InlineData("Get-HaloItsmSupplier", "Default", "parameter Limit: DisplayName=Limit, Mandatory=False, DataType=System.Int32")]
    [InlineData("Get-HaloItsmTeam", "Default", "parameter DepartmentId: DisplayName=DepartmentId, Mandatory=False, DataType=System.Int32, Options=[1, 2]")]
    [InlineData("Get-HaloItsmUser", "Default", "filter FirstName: DataType=System.String, Operators=Default, Contains, DoesNotContain")]
    [InlineData("Get-HaloItsmTicket", "Default", "parameter StatusId: DisplayName=StatusId, Mandatory=False, DataType=System.Int32, Options=[9 (Closed), 2 (In Progress), 1 (New)]")]
    [InlineData("New-HaloItsmTicket", null, "parameter TeamId: Dynamic=True, Secure=False, Description=, DataType=System.Int32, DisplayName=Team, Mandatory=False, Options=[31 (Networks), 30 (Service Desk)]")]
    [InlineData("Set-HaloItsmTicket", null, "parameter StatusId: Dynamic=True, DataType=System.Int32, Options=[9 (Closed), 2 (In Progress), 1 (New)]")]
    [InlineData("Add-HaloItsmAttachment", null, "parameter FileName: DisplayName=FileName, Mandatory=True, DataType=System.String")]
    [InlineData("Get-HaloItsmAttachment", null, "parameter TicketId: DisplayName=TicketId, Mandatory=True, DataType=System.Int32")]
    [InlineData("Get-HaloItsmAttachmentContent", null, "parameter AttachmentId: DisplayName=AttachmentId, Mandatory=True, DataType=System.Int32")]
    [InlineData("Remove-HaloItsmAttachment", null, "parameter AttachmentId: DisplayName=AttachmentId, Mandatory=True, DataType=System.Int32")]
    [InlineData("Remove-HaloItsmTicket", null, "parameter Reason: DisplayName=Reason, Mandatory=False, DataType=System.String")]
    public void ActivityDesignsAndFinalizes(string activity, string searchBy, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        var properties = new Dictionary<string, object>(_connection) { ["ITIL Ticket Type"] = 1, ["Ticket Type"] = 1 };
        // Only activities with an ID/Default choice take Search By.
        if (searchBy != null) properties["Search By"] = searchBy;

        var design = DesignerHost.Design(gateway, activity, properties);
        // Each parameter gets a distinct value "v-" + id, so it can be traced into the mappings.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var filters = design.Items.Where(i => i.Kind == "filter").Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id)).ToList();
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every mapping key must be a real cmdlet property.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        // Every designed value must appear quoted in some mapping, so none is dropped on finalize.
        Assert.All(set.Values.Concat(filters.Select(f => f.Value)), v => Assert.Contains(final.Mappings, m => m.Value.Contains("'" + v + "'")));
    }
}
