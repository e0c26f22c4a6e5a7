using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Management.Common.Exception;
using Evmeto.SolarWinds.ServiceDesk.Command;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using Evmeto.SolarWinds.ServiceDesk.Library.Tests;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>
/// Module 008 behind its licence check, against the service desk stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class ServiceDeskModuleTests : IDisposable
{
    /// <summary>
    /// Both the cmdlet lookup and the designer gateway read their types from this assembly.
    /// </summary>
    static readonly Assembly Module = typeof(SolarWindsCommand).Assembly;
    readonly StandIn _standIn = new StandIn();
    readonly Dictionary<string, object> _connection;
    readonly ISolarWindsService _service;

    public ServiceDeskModuleTests()
    {
        // This connection has no LicenseKey, so only the helpers that call a branch directly can
        // use it without going through the licence check.
        _connection = new Dictionary<string, object> { ["ServiceUrl"] = _standIn.Url, ["UserToken"] = _standIn.Server.Token };
        // The cast requires every connection value to be a string, or this line throws
        // InvalidCastException.
        _service = DiscoveryGateway.CreateSolarWindsService(_connection.ToDictionary(p => p.Key, p => (string)p.Value));
    }

    public void Dispose() => _standIn.Dispose();

    /// <summary>
    /// Arguments are taken in pairs. An odd trailing argument is dropped (five arguments give two
    /// pairs), and a repeated key throws in ToDictionary.
    /// </summary>
    static Hashtable Table(params object[] pairs) => new Hashtable(Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1]));

    /// <summary>
    /// A missing property reads as null rather than throwing, which is what the Assert.Null checks
    /// rely on.
    /// </summary>
    static object Get(object record, string name) => PSObject.AsPSObject(record).Properties[name]?.Value;

    // New-SolarWindsRecord after its licence check: the Values mapped for the record type and sent (the FromCatalog set with its catalog).
    long NewRecord(string recordType, Hashtable values, string catalogName = null)
    {
        var moduleConfig = ModuleConfig.Create(_service);
        var objectDef = moduleConfig.GetObjectDef(recordType);
        // Custom fields are fetched by the service-side record type of the definition, not by the
        // name that was passed in.
        var inputMapper = new SolarWindsInputMapper(recordType, _service.GetCustomFields(objectDef.RecordType), moduleConfig);
        var mappedValues = inputMapper.Convert(values);
        if (catalogName == null)
        {
            return _service.CreateRecord(objectDef.RecordType, mappedValues);
        }
        var catalog = _service.GetServiceRequestCatalog(catalogName);
        // Request variables are built from the same unmapped values and added after mapping, so
        // the catalog sees the RequestVariable_ keys.
        mappedValues.Add("request_variables_attributes", new ServiceRequestInputMapper(catalog, inputMapper).GetRequestValues(values));
        // The unbox needs the catalog id to be stored as a long; any other numeric type throws
        // InvalidCastException.
        return _service.CreateRecord(objectDef.RecordType, mappedValues, (long)catalog["id"]);
    }

    // A cmdlet's branch as ProcessRecord calls it right after the licence check; returns what it wrote.
    List<object> Run(SolarWindsCommand command, string branch, params object[] arguments)
    {
        // Each run gets its own copy, so a command cannot change the shared connection.
        command.Connection = new Hashtable(_connection);
        // This replaces the pipeline so that whatever the branch writes can be returned.
        command.CommandRuntime = new CommandResult();
        try
        {
            // The branch must be a non-public instance method. A wrong name leaves GetMethod null
            // and fails with NullReferenceException.
            command.GetType().GetMethod(branch, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, arguments);
        }
        catch (TargetInvocationException e)
        {
            // Unwrapping the exception lets Assert.Throws see the type the cmdlet actually threw.
            throw e.InnerException;
        }
        return ((CommandResult)command.CommandRuntime).Output;
    }

    /// <summary>
    /// The lookup by id must write exactly one object.
    /// </summary>
    object GetById(string recordType, long id) => Assert.Single(Run(new GetRecordCommand { RecordType = recordType, RecordId = new[] { id } }, "GetRecordById"));

    // The cmdlets stop at the licence check: an empty key before validation, a bad key in it.
    [Theory]
    [InlineData("", typeof(ConnectionException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string key, Type refusal)
    {
        var connection = new Hashtable(_connection) { ["LicenseKey"] = key };
        // An empty key fails as a connection error before validation, while a malformed key fails
        // inside validation.
        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "New-SolarWindsRecord"),
            new Dictionary<string, object> { ["Connection"] = connection, ["RecordType"] = "Incident", ["Values"] = Table("Name", "Printer") }));
        Assert.Empty(_service.GetRecords("Incident"));
    }

    // New- then Get-SolarWindsRecord: fields by their definitions, references by email, custom fields by id, outputs from nested values.
    [Fact]
    public void NewRecordIsReadBackById()
    {
        // NoSuchField has no definition. It only must not stop the create, and nothing asserts on
        // it.
        var id = NewRecord("Incident", Table("Name", "Printer", "Priority", "High", "Requester", "bob@example.com", "Assignee", "desk@example.com",
            "DueDate", "2024-05-01 10:00", "CustomField_42", "Floor 2", "CustomField_44", true, "NoSuchField", "x"));

        var record = GetById("Incident", id);

        Assert.Equal(new object[] { id, "Printer", "High", "bob@example.com", 10L, 10L, false, "Floor 2", true, "Incident" },
            new[] { "RecordId", "Name", "Priority", "Requester", "AssigneeId", "AssigneeGroupId", "AssigneeIsUser", "Location", "Under Warranty", "RecordType" }.Select(n => Get(record, n)));
        // Only the clock time is compared, so the offset the service returns does not matter.
        Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), ((DateTimeOffset)Get(record, "DueDate")).DateTime);
        Assert.Null(Get(record, "RequestVariables"));
    }

    // A change type is sent by the id of its name in the live ChangeType list; incidents by number, read back as an array.
    [Fact]
    public void ChangeTypeNameIsSentAsItsId()
    {
        var id = NewRecord("Change", Table("Name", "Patch", "ChangeType", "Emergency", "Incidents", new object[] { "1", "2" }));

        var record = GetById("Change", id);

        // "Emergency" comes back as its list id, as a string.
        Assert.Equal("31", Get(record, "ChangeType"));
        Assert.Equal(new object[] { "1", "2" }, (object[])Get(record, "Incidents"));
    }

    // New-SolarWindsRecord -CatalogName: every catalog variable sent, those given with their values, users by email.
    [Fact]
    public void ServiceRequestCarriesItsVariables()
    {
        var id = NewRecord("Service Request", Table("Name", "Laptop for Bob", "RequestVariable_51", "Large", "RequestVariable_52", "bob@example.com", "RequestVariable_99", "x"), "New Laptop");

        // The service request is read back through the Incident type.
        var variables = (RequestVariable[])Get(GetById("Incident", id), "RequestVariables");

        // Variables come back in catalog order. The unset "Needed By" is still sent, but empty.
        // The email reads back as the user's name, and RequestVariable_99, which is not in the
        // catalog, does not appear.
        Assert.Equal(new[] { "Model=Large", "Manager=Bob Builder", "Needed By=" }, variables.Select(v => $"{v.Name}={v.Value}"));
    }

    // Get-SolarWindsRecord -Filters: designer filters as query parameters, ordered and limited.
    [Fact]
    public void RecordsAreFoundByFilters()
    {
        // Records are created out of name order so that the sort is actually tested.
        foreach (var name in new[] { "Printer 2", "Scanner", "Printer 1", "Printer 3" })
        {
            NewRecord("Incident", Table("Name", name, "State", name == "Printer 3" ? "Closed" : "New"));
        }
        var command = new GetRecordCommand
        {
            RecordType = "Incident", OrderBy = "Name", Ascending = true, Limit = 5,
            Filters = new[]
            {
                new PSObject(new { id = "Name", op = "Like", value = "Print" }),
                new PSObject(new { id = "State", op = "EqualTo", value = "New" }),
                new PSObject(new { id = "CreatedDate", op = "GreaterThan", value = DateTime.UtcNow.AddHours(-1) })
            }
        };

        var records = Run(command, "GetRecordByFilter");

        // The Like filter drops Scanner and the State filter drops the closed Printer 3. The
        // one-hour CreatedDate bound keeps everything created in this test.
        Assert.Equal(new[] { "Printer 1", "Printer 2" }, records.Select(r => Get(r, "Name")));
        // The same command object is reused; Run resets its output, so results do not accumulate.
        command.Ascending = false;
        command.Filters = null;
        command.Limit = 3;
        // Without filters, all four records sort descending and the limit of 3 drops Printer 1.
        Assert.Equal(new[] { "Scanner", "Printer 3", "Printer 2" }, Run(command, "GetRecordByFilter").Select(r => Get(r, "Name")));
    }

    // Set- and Remove-SolarWindsRecord after their licence checks: only the values given change; a removed record is gone.
    [Fact]
    public void RecordIsUpdatedThenRemoved()
    {
        var id = NewRecord("Problem", Table("Name", "Outage", "State", "New"));
        var moduleConfig = ModuleConfig.Create(_service);
        // Only State and Assignee are mapped, so Name must survive the update unchanged.
        var values = new SolarWindsInputMapper("Problem", _service.GetCustomFields("Problem"), moduleConfig).Convert(Table("State", "Resolved", "Assignee", "ada@example.com"));

        _service.UpdateRecord("Problem", id, values);

        var record = GetById("Problem", id);
        Assert.Equal(("Outage", "Resolved", 1L, true), (Get(record, "Name"), Get(record, "State"), Get(record, "AssigneeId"), Get(record, "AssigneeIsUser")));
        _service.DeleteRecord(moduleConfig.GetObjectDef("Problem").RecordType, id);
        // Reading a deleted record throws rather than returning nothing.
        Assert.Throws<SolarWindsServiceException>(() => GetById("Problem", id));
    }

    // New- and Get-SolarWindsComment: all comments of a record, or one by its id.
    [Fact]
    public void CommentsAreAddedAndRead()
    {
        var id = NewRecord("Incident", Table("Name", "Printer"));
        // Both the definition's record type and the plain name "Incident" are accepted for
        // comments.
        _service.CreateComment(ModuleConfig.Create(_service).GetObjectDef("Incident").RecordType, id, "Toner ordered");
        var second = _service.CreateComment("Incident", id, "Toner replaced");

        var all = Run(new GetCommentCommand { RecordType = "Incident", RecordId = id }, "GetComments");
        var one = Assert.Single(Run(new GetCommentCommand { RecordType = "Incident", RecordId = id }, "GetCommentById", second));

        Assert.Equal(new object[] { "Toner ordered", "Toner replaced" }, all.Select(c => Get(c, "CommentText")));
        Assert.Equal(("Toner replaced", "ada@example.com", id, "Incident"), (Get(one, "CommentText"), Get(one, "CreatedByUserEmail"), Get(one, "ParentRecordId"), Get(one, "ParentType")));
        Assert.IsType<DateTimeOffset>(Get(one, "CreateDate"));
        // An unknown comment id surfaces as a RuntimeException from the branch.
        Assert.Throws<RuntimeException>(() => Run(new GetCommentCommand { RecordType = "Incident", RecordId = id }, "GetCommentById", 999L));
    }

    // Each activity designed against the stand-in and finalized with its designed parameters: each reaches a cmdlet parameter.
    [Theory]
    [InlineData("Get-SolarWindsRecord", "Record Type=Incident;Search By=Filters", "filter CreatedDate: DataType=System.DateTime, Operators=LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo")]
    [InlineData("Get-SolarWindsRecord", "Record Type=Requester;Search By=Filters", "discovery Search By: Value=Filters, Options=[Filters]")]
    [InlineData("Get-SolarWindsRecord", "Record Type=User;Search By=Record ID", "parameter RecordId: Mandatory=True, DataType=System.Int64")]
    [InlineData("New-SolarWindsRecord", "Record Type=Service Request;Service Request Catalog=New Laptop", "parameter RequestVariable_51: DisplayName=Model, DataType=System.String, Mandatory=True, Dynamic=True, Options=[Small, Large]")]
    [InlineData("New-SolarWindsRecord", "Record Type=Incident", "parameter CustomField_42: DisplayName=Location, DataType=System.String, Dynamic=True, Options=[Floor 1, Floor 2]")]
    [InlineData("Set-SolarWindsRecord", "Record Type=Change", "parameter ChangeType: DataType=System.String, Mandatory=False, Dynamic=True, Options=[Emergency, Standard]")]
    [InlineData("Remove-SolarWindsRecord", "Record Type=Solution", "parameter RecordId: DataType=System.Int64, Mandatory=True")]
    [InlineData("Get-SolarWindsComment", "Record Type=Problem;Search By=Comment ID", "parameter CommentId: Mandatory=True, DataType=System.Int64")]
    [InlineData("New-SolarWindsComment", "Record Type=Change", "parameter Comment: DataType=System.String, Mandatory=True")]
    public void ActivityDesignsAndFinalizes(string activity, string choices, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        var properties = new Dictionary<string, object>(_connection);
        foreach (var choice in choices.Split(';'))
        {
            // Choice values must not contain ';' or '='. Only the text up to a second '=' is kept.
            properties[choice.Split('=')[0]] = choice.Split('=')[1];
        }

        var design = DesignerHost.Design(gateway, activity, properties);
        // Each parameter gets a distinct value "v-<id>" so it can be traced into the mappings.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var filters = design.Items.Where(i => i.Kind == "filter").Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id)).ToList();
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        Assert.NotEmpty(final.Mappings);
        // Every mapping key must name a property of the cmdlet.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        // Only dynamic parameters and filter values have to appear quoted in some mapping.
        Assert.All(design.Parameters.Where(p => p.Settings.ContainsKey("Dynamic")).Select(p => set[p.Id]).Concat(filters.Select(f => f.Value)),
            v => Assert.Contains(final.Mappings, m => m.Value.Contains("'" + v + "'")));
    }

    // The gateway needs the connection and a known activity.
    [Fact]
    public void GatewayRefusesIncompleteRequests()
    {
        var gateway = Designer.Gateway(Module);

        // The exact message is checked, not just the exception type.
        Assert.Equal("You must provide a value for the 'UserToken' property.", Assert.Throws<ConnectionException>(() =>
            DesignerHost.Design(gateway, "Get-SolarWindsRecord", new Dictionary<string, object> { ["ServiceUrl"] = _standIn.Url })).Message);
        Assert.Throws<DiscoveryException>(() => DesignerHost.Design(gateway, "Get-SolarWindsTicket", new Dictionary<string, object>(_connection)));
        // Finalize without a Record Type, or with Service Request but no catalog, is refused.
        Assert.Throws<DiscoveryException>(() => DesignerHost.Finalize(gateway, "New-SolarWindsRecord", new Dictionary<string, object>(_connection)));
        Assert.Throws<DiscoveryException>(() => DesignerHost.Finalize(gateway, "New-SolarWindsRecord",
            new Dictionary<string, object>(_connection) { ["Record Type"] = "Service Request" }));
    }

    // Filters become query parameters by the configuration: dates as closed ranges, wildcards, negated flags, list names as ids.
    [Theory]
    [InlineData("Incident", "CreatedDate", "GreaterThan", "2024-05-01T10:00:00", "created_at_not= created_at_gt=2024-05-01T10:00:00.0000000 created_at_lt=9999-12-31T23:59:59.9999999")]
    [InlineData("Incident", "CreatedDate", "LessThanOrEqualTo", "2024-05-01T10:00:00", "created_at_not= created_at_lt=2024-05-01T10:00:01.0000000 created_at_gt=0001-01-01T00:00:00.0000000")]
    [InlineData("Incident", "Name", "Like", "Print", "name=Print*")]
    [InlineData("Incident", "Name", "EndsWith", "er", "name=*er")]
    [InlineData("Incident", "Name", "NotLike", "x", "name_not=*x*")]
    [InlineData("Incident", "Assignee", "EqualTo", null, "assignee.email=")]
    [InlineData("User", "Enabled", "EqualTo", "true", "disabled=0")]
    [InlineData("Change", "ChangeType", "EqualTo", "Standard", "change_type_id=30")]
    [InlineData("Change", "ChangeType", "EqualTo", "Other", "change_type_id=Other")]
    public void FiltersBecomeQueryParameters(string recordType, string id, string op, string value, string expected)
    {
        var moduleConfig = ModuleConfig.Create(_service);
        // Only CreatedDate is given a DateTime; every other value is passed as a string or null.
        var filter = new PSObject(new { id, op, value = id == "CreatedDate" ? (object)DateTime.Parse(value) : value });

        var filters = new SolarWindsFilterBuilder(moduleConfig, moduleConfig.GetObjectDef(recordType)).Build(new[] { filter });

        // Example: GreaterThan 10:00 yields gt=10:00 and lt=DateTime.MaxValue. LessThanOrEqualTo
        // 10:00 yields lt=10:00:01, which makes the bound inclusive, and gt=DateTime.MinValue. An
        // unknown list name such as "Other" passes through unchanged.
        Assert.Equal(expected, string.Join(" ", filters.Select(f => $"{f.Name}={f.Value}")));
    }

    // Unknown record types, fields without a filter and operators the field does not offer are configuration errors.
    [Theory]
    [InlineData("Ticket", "Name", "EqualTo", "Cannot locate Service Desk object definition for: Ticket.")]
    [InlineData("Incident", "Description", "EqualTo", "Cannot locate Service Desk Filter for field Description.")]
    [InlineData("Incident", "State", "Like", "Cannot locate Service Desk Operator: Like for field State.")]
    public void FilterConfigurationErrors(string recordType, string id, string op, string message)
    {
        var moduleConfig = ModuleConfig.Create(_service);

        // The exact messages are checked.
        Assert.Equal(message, Assert.Throws<ModuleConfigException>(() => new SolarWindsFilterBuilder(moduleConfig, moduleConfig.GetObjectDef(recordType))
            .Build(new[] { new PSObject(new { id, op, value = "x" }) })).Message);
    }
}
