using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DalnoVik.Stub;
using Evmeto.DalnoVik.Commands;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Management.Common.Exception;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>
/// Module 020 and library 025 behind the licence check, against the DalnoVik stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class DalnoVikModuleTests : IDisposable
{
    static readonly Assembly Module = typeof(DalnoVikCommandBase).Assembly;
    readonly DalnoVikServer _server = new DalnoVikServer();
    readonly Hashtable _connection;
    readonly DalnoVikService _service;
    readonly long _departmentId;

    /// <summary>
    /// A new server per test, not a shared fixture, so checks such as the empty request list start
    /// from nothing.
    /// </summary>
    public DalnoVikModuleTests()
    {
        // Port 0 asks the OS for a free port, then the listener is released for the server.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        _server.Add("catalog-requests", new Dictionary<string, object> { ["CATALOG_CODE"] = "LAPTOP", ["CATALOG_GUID"] = "G-1", ["TITLE"] = "New laptop" });
        _departmentId = _server.Add("departments", new Dictionary<string, object> { ["DEPARTMENT_LABEL"] = "Finance", ["COMMENT_DEPARTMENT"] = "2nd floor" });
        _server.Add("departments", new Dictionary<string, object> { ["DEPARTMENT_LABEL"] = "Facilities" });
        // IS_MANAGER is stored as "1" and read back as true by the employee outputs.
        _server.Add("employees", new Dictionary<string, object> { ["LAST_NAME"] = "Ada", ["IS_MANAGER"] = "1", ["DEPARTMENT_ID"] = "2" });
        _server.Add("locations", new Dictionary<string, object> { ["LOCATION_LABEL"] = "HQ", ["CITY"] = "Riga" });
        // UserDateFormat sets month, day, year order for dates sent to the server, as the stored
        // values asserted below show.
        _connection = new Hashtable { ["ServerUrl"] = $"http://127.0.0.1:{port}", ["Account"] = _server.Account, ["User"] = _server.User,
            ["Password"] = _server.Password, ["UserDateFormat"] = "mm/dd/yyyy" };
        _service = new DalnoVikService(ServiceConfigFactory.CreateDalnoVikServiceConfig(_connection));
    }

    public void Dispose() => _server.Stop();

    // A cmdlet as the host binds it, with its connection and runtime, to run the code it hands to after the licence check.
    T Command<T>(T command, string parameterSet = null) where T : DalnoVikCommandBase
    {
        command.Connection = _connection;
        command.CommandRuntime = new CommandResult();
        // The parameter set is only overwritten when one is given, so otherwise the cmdlet keeps
        // its own default.
        if (parameterSet != null) command.ParameterSetName = parameterSet;
        return command;
    }

    static List<object> Run(DalnoVikCommandBase command, string method, params object[] arguments)
    {
        // Picks the one non-public method of that name whose leading parameter types accept the
        // arguments and whose remaining parameters are optional. Single throws if none or several
        // fit.
        var types = arguments.Select(a => a.GetType()).ToArray();
        var target = command.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
            .Single(m => m.Name == method && m.GetParameters().Length >= arguments.Length && m.GetParameters().Skip(arguments.Length).All(p => p.IsOptional)
                && m.GetParameters().Select(p => p.ParameterType).Zip(types, (p, a) => p.IsAssignableFrom(a)).All(b => b));
        // Type.Missing fills each optional parameter, so its default applies.
        try { target.Invoke(command, arguments.Concat(target.GetParameters().Skip(arguments.Length).Select(p => Type.Missing)).ToArray()); }
        catch (TargetInvocationException e) { throw e.InnerException; }
        return ((CommandResult)command.CommandRuntime).Output;
    }

    static DalnoVikProvider Provider(IDalnoVikService service) => new DalnoVikProvider(service);

    /// <summary>
    /// pairs is a flat key, value, key, value list, and an odd last item is dropped. The values go
    /// through the same input mapping the cmdlets use.
    /// </summary>
    Dictionary<string, object> Values(IList<InputInfo> inputs, params object[] pairs) =>
        new Hashtable(Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1]))
            .ToDalnoVikValues(new DalnoVikInputValueMapperIm(_service.Config.UserDateTimeFormat), inputs);

    /// <summary>
    /// CATALOG_CODE is added after mapping, so it bypasses the input mapping.
    /// </summary>
    string NewRequest(string title, params object[] pairs) =>
        _service.CreateRequest(new Dictionary<string, object>(Values(Provider(_service).NewRequestInputs, pairs.Concat(new object[] { "TITLE", title }).ToArray())) { ["CATALOG_CODE"] = "LAPTOP" });

    /// <summary>
    /// Single throws unless exactly one record has that value.
    /// </summary>
    Dictionary<string, string> Stored(string collection, string field, string value) => _server.Records(collection).Single(r => r[field] == value);

    /// <summary>
    /// A property the object lacks reads as null.
    /// </summary>
    static object Get(object record, string name) => PSObject.AsPSObject(record).Properties[name]?.Value;

    // New-DalnoVikRequest: Values mapped (list label, bool, date) and the catalogue of the parameter set added.
    [Fact]
    public void NewRequestSendsMappedValues()
    {
        // The list label High is sent as its id "3", true as "1", the date in the user format, and
        // catalog G-1 as catalog request id "1".
        var command = Command(new NewRequestCommand { CatalogGuid = "G-1", Values = new Hashtable { ["TITLE"] = "Screen", ["PRIORITY_ID"] = "High", ["URGENT"] = true, ["MAX_RESOLUTION_DATE"] = new DateTime(2026, 3, 5, 10, 0, 0) } }, "WithCatalogGuid");
        // ToDalnoVikValues is non-public, so it is called by reflection with the same mapper and
        // inputs the cmdlet uses.
        var values = (Dictionary<string, object>)typeof(NewRequestCommand).GetMethod("ToDalnoVikValues", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(command, new object[] { new DalnoVikInputValueMapperIm(_service.Config.UserDateTimeFormat), Provider(_service).NewRequestInputs });

        var number = _service.CreateRequest(values);

        var stored = Stored("requests", "REQUEST_NUMBER", number);
        Assert.Equal(("Screen", "3", "1", "03/05/2026 10:00:00", "1"), (stored["TITLE"], stored["PRIORITY_ID"], stored["URGENT"], stored["MAX_RESOLUTION_DATE"], stored["CATALOG_REQUEST_ID"]));
    }

    // Get-DalnoVikRequest: each parameter set's branch writes the request shaped by the configured outputs (Fields narrows a query's).
    [Theory]
    [InlineData("number", "Open")]
    [InlineData("id", "Open")]
    [InlineData("filter", null)]
    public void GetRequestWritesRequests(string by, string status)
    {
        // A second request, which the title filter must leave out.
        NewRequest("Other");
        // Priority is given by label, and URGENT as "0", which reads back as false.
        var number = NewRequest("Printer jam", "PRIORITY_ID", "Low", "URGENT", "0");
        var command = Command(new GetRequestCommand { Fields = "Title,Priority,Urgent,Request Number", OrderBy = "Title" });
        var outputs = Provider(_service).GetRequestOutputs;
        var metadata = Provider(_service).Metadata;

        // Status is not among the Fields, so the filter branch reads it as null, while the
        // by-number and by-id reads still return it.
        var written = by == "number" ? Run(command, "GetRequest", _service, outputs, new[] { number })
            : by == "id" ? Run(command, "GetRequest", _service, outputs, new[] { long.Parse(Stored("requests", "REQUEST_NUMBER", number)["REQUEST_ID"]) })
            : Run(command, "GetRequests", _service, outputs, metadata, new[] { new PSObject(new { id = "TITLE", op = "StartsWith", value = "Print" }) });

        var request = Assert.Single(written);
        Assert.Equal(("Printer jam", "Low", false, number, status), (Get(request, "Title"), Get(request, "Priority"), Get(request, "Urgent"), Get(request, "Request Number"), Get(request, "Status")));
    }

    // Date filters reach the server as day intervals in the user's date format; a wrong password ends in the server's refusal.
    [Fact]
    public void DateFilterAndRefusedLogin()
    {
        var number = NewRequest("dated");
        // The filter value is today's local date: the request created now is on or after it, and
        // none is before it.
        PSObject[] Created(string op) => new[] { new PSObject(new { id = "Creation Date", op, value = DateTime.Now.Date }) };

        Assert.Single(Run(Command(new GetRequestCommand()), "GetRequests", _service, Provider(_service).GetRequestOutputs, Provider(_service).Metadata, Created("GreaterThanOrEqualTo")));
        Assert.Empty(Run(Command(new GetRequestCommand()), "GetRequests", _service, Provider(_service).GetRequestOutputs, Provider(_service).Metadata, Created("LessThan")));

        // A copy of the connection, so the shared one keeps the right password.
        var refused = new DalnoVikService(ServiceConfigFactory.CreateDalnoVikServiceConfig(new Hashtable(_connection) { ["Password"] = "wrong" }));
        Assert.StartsWith("GetRequest error. 401 Unauthorized. DalnoVik error: Authentication failed.", Assert.Throws<DalnoVikServiceException>(() => refused.GetRequest(number)).Message);
    }

    // Set-DalnoVikRequest: the mapped Values update each request.
    [Fact]
    public void SetRequestUpdatesFields()
    {
        var numbers = new[] { NewRequest("a"), NewRequest("b") };

        // A null DESCRIPTION is stored as an empty string.
        foreach (var number in numbers) _service.UpdateRequest(number, Values(Provider(_service).SetRequestInputs, "TITLE", "renamed", "DESCRIPTION", null));

        Assert.All(numbers, n => Assert.Equal(("renamed", ""), (Stored("requests", "REQUEST_NUMBER", n)["TITLE"], Stored("requests", "REQUEST_NUMBER", n)["DESCRIPTION"])));
    }

    // Suspend-, Resume- and Close-DalnoVikRequest move the status; a move the server refuses ends in its error.
    [Fact]
    public void RequestLifecycle()
    {
        var number = NewRequest("lifecycle");
        var comment = Values(Provider(_service).SuspendRequestInputs, "COMMENT", "waiting");

        // The status id after each step: 2 suspended, 1 open again, 3 closed with the comment.
        _service.SuspendRequest(number, comment);
        Assert.Equal("2", Stored("requests", "REQUEST_NUMBER", number)["STATUS_ID"]);
        _service.ResumeRequest(number, new Dictionary<string, object>());
        Assert.Equal("1", Stored("requests", "REQUEST_NUMBER", number)["STATUS_ID"]);
        _service.CloseRequest(number, Values(Provider(_service).CloseRequestInputs, "COMMENT", "done"));
        Assert.Equal(("3", "done"), (Stored("requests", "REQUEST_NUMBER", number)["STATUS_ID"], Stored("requests", "REQUEST_NUMBER", number)["COMMENT"]));

        // A closed request cannot be resumed. The server's 400 and its message are carried in the
        // exception text.
        var refusal = Assert.Throws<DalnoVikServiceException>(() => _service.ResumeRequest(number, new Dictionary<string, object>()));
        Assert.StartsWith($"ResumeRequest error. 400 Bad Request. DalnoVik error: Request {number} is closed.", refusal.Message);
    }

    // New-, Set-, Get- and Complete-DalnoVikAction on one request, by action id and for all its actions.
    [Fact]
    public void ActionsAreCreatedUpdatedAndCompleted()
    {
        var number = NewRequest("actions");
        // ParentActionId 0 with the Default set means no parent. The child names the first action
        // in WithParentAction.
        var newAction = Command(new NewActionCommand { ActionType = "Diagnose", ParentActionId = 0 }, "Default");
        var first = _service.CreateAction(number, (Dictionary<string, object>)typeof(NewActionCommand).GetMethod("ToDalnoVikValues", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(newAction, new object[] { new Hashtable { ["DESCRIPTION"] = "look" }, new DalnoVikInputValueMapperIm(_service.Config.UserDateTimeFormat), Provider(_service).NewActionInputs }));
        var child = Command(new NewActionCommand { ActionType = "Repair", ParentActionId = first }, "WithParentAction");
        var second = _service.CreateAction(number, (Dictionary<string, object>)typeof(NewActionCommand).GetMethod("ToDalnoVikValues", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(child, new object[] { new Hashtable(), new DalnoVikInputValueMapperIm(_service.Config.UserDateTimeFormat), Provider(_service).NewActionInputs }));

        // 03:04:05 at +02:00 is stored as 01:04:05, so the offset is removed before the user
        // format is applied.
        var start = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.FromHours(2));
        _service.UpdateAction(second, new Hashtable { ["START_DATE"] = start }.ToDalnoVikValues(new DalnoVikInputValueMapperUpdateAction(_service.Config.UserDateTimeFormat), Provider(_service).SetActionInputs));
        // Completing by id sets the comment and end date on the first action only, and the
        // second's end date stays empty.
        Run(Command(new CompleteActionCommand { RequestNumber = number, ActionId = new[] { first } }), "CompleteByActionId", _service, new Dictionary<string, object> { ["COMMENT"] = "found" });

        var written = Run(Command(new GetActionCommand()), "GetActions", _service, Provider(_service).GetActionOutputs, Provider(_service).Metadata);
        Assert.Equal(new object[] { "Diagnose", "Repair" }, written.Select(a => Get(a, "Action Type")));
        // The second action lists the first as its parent.
        Assert.Equal(first, Get(written[1], "Parent Action ID"));
        Assert.Equal("01/02/2026 01:04:05", Stored("actions", "ACTION_ID", second.ToString())["START_DATE"]);
        Assert.Equal(("found", false), (Stored("actions", "ACTION_ID", first.ToString())["COMMENT"], Stored("actions", "ACTION_ID", second.ToString())["END_DATE"] != ""));

        // Completing all actions leaves an end date on each. Ending again once all are done is
        // refused.
        Run(Command(new CompleteActionCommand { RequestNumber = number }), "CompleteAllActions", _service, new Dictionary<string, object>());
        Assert.All(written.Select(a => (long)Get(a, "Action ID")), id => Assert.NotEqual("", Stored("actions", "ACTION_ID", id.ToString())["END_DATE"]));
        Assert.Throws<DalnoVikServiceException>(() => _service.EndAction(number, new Dictionary<string, object>()));
    }

    // Add-DalnoVikAttachment, Get-DalnoVikAttachment and Get-DalnoVikAttachmentContent round trip a file.
    [Fact]
    public void AttachmentsRoundTrip()
    {
        var number = NewRequest("files");

        // The returned ids follow the order of the uploaded documents.
        var ids = _service.UploadDocuments(number, new List<DalnoVikDocument> { new DalnoVikDocument { FileName = "log.txt", Bytes = new byte[] { 1, 2, 3 } } });

        var listed = (PSObject)typeof(GetAttachmentCommand).GetMethod("ToPsObject", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { Assert.Single(_service.GetRequestDocuments(number)) });
        // ToPsObject is a non-public static converter, called by reflection on the single listed
        // document.
        Assert.Equal((ids.Single(), "log.txt"), (Get(listed, "Attachment ID"), Get(listed, "File Name")));
        Assert.Equal(new byte[] { 1, 2, 3 }, _service.DownloadDocument(number, ids.Single()));
        // Uploading to a request number the server does not know throws.
        Assert.Throws<DalnoVikServiceException>(() => _service.UploadDocuments("R99999", new List<DalnoVikDocument> { new DalnoVikDocument { FileName = "x", Bytes = new byte[0] } }));
    }

    // Get-DalnoVikComment and Get-DalnoVikDescription read the text of an action or a request.
    [Fact]
    public void CommentsAndDescriptions()
    {
        var number = _service.CreateRequest(new Dictionary<string, object> { ["CATALOG_CODE"] = "LAPTOP", ["DESCRIPTION"] = "d", ["COMMENT"] = "c" });
        var action = _service.CreateAction(number, new Dictionary<string, object> { ["COMMENT"] = "ac", ["DESCRIPTION"] = "ad" });

        Assert.Equal(new object[] { "ac" }, Run(Command(new GetCommentCommand()), "GetActionComment", new[] { action }, _service));
        Assert.Equal(new object[] { "ad" }, Run(Command(new GetDescriptionCommand()), "GetActionDescription", new[] { action }, _service));
        Assert.Equal(new object[] { "d" }, Run(Command(new GetCommentCommand()), "GetRequestComment", new[] { number }, _service));
        Assert.Equal(new object[] { "c" }, Run(Command(new GetDescriptionCommand()), "GetRequestDescription", new[] { number }, _service));
        // A comment can also be read by object type name and numeric id.
        Assert.Equal("2nd floor", _service.GetComment("Department", _departmentId));
        Assert.Throws<DalnoVikServiceException>(() => _service.GetComment("Request", "R99999"));
    }

    // Get-DalnoVikDepartment, -Employee, -Location and -RequestCatalog by id and by filter.
    [Theory]
    [InlineData(typeof(GetDepartmentCommand), "GetDepartment", "DepartmentId", "Department ID", "Name", "Name=Facilities", "Facilities")]
    [InlineData(typeof(GetEmployeeCommand), "GetEmployee", "EmployeeId", "Employee ID", "Manager", "Manager=True", true)]
    [InlineData(typeof(GetLocationCommand), "GetLocation", "LocationId", "Location ID", "City", "City=Riga", "Riga")]
    [InlineData(typeof(GetRequestCatalogCommand), "GetRequestCatalog", "CatalogId", "Catalog ID", "Catalog Code", "Catalog Code=LAPTOP", "LAPTOP")]
    public void ReferenceDataById(Type commandType, string method, string idParameter, string idLabel, string field, string filter, object expected)
    {
        // The outputs come from the provider property named after the method.
        var outputs = (IList<OutputInfo>)typeof(DalnoVikProvider).GetProperty(method + "Outputs").GetValue(Provider(_service));
        // The filter's "True" is sent as "1", the stored flag form, and the output converts it
        // back to true.
        var filters = new[] { new PSObject(new { id = filter.Split('=')[0], op = "EqualTo", value = filter.Split('=')[1] == "True" ? "1" : filter.Split('=')[1] }) };
        // The catalog command takes its filters as a method argument, while the others read the
        // Filters property, so both are set.
        var catalog = commandType == typeof(GetRequestCatalogCommand);
        var command = Command((DalnoVikCommandBase)Activator.CreateInstance(commandType));
        command.GetType().GetProperty("Filters").SetValue(command, filters);

        // The plural method name runs the filter branch, and the singular one reads by id.
        var found = Assert.Single(catalog ? Run(command, method + "s", _service, outputs, Provider(_service).Metadata, filters) : Run(command, method + "s", _service, outputs, Provider(_service).Metadata));
        Assert.Equal(expected, Get(found, field));

        command = Command((DalnoVikCommandBase)Activator.CreateInstance(commandType));
        // The id found by the filter is fed back to the by-id branch, which must return the same
        // record.
        var ids = new[] { (long)Get(found, idLabel) };
        command.GetType().GetProperty(idParameter).SetValue(command, ids);
        Assert.Equal(expected, Get(Assert.Single(catalog ? Run(command, method, _service, outputs, ids) : Run(command, method, _service, outputs)), field));
    }

    // The cmdlets stop at the licence check: an empty key before validation, a bad key in it; nothing reaches the server.
    [Theory]
    [InlineData("", "LicenseKey")]
    [InlineData("not-a-licence", null)]
    public void CmdletRefusesWithoutLicence(string key, string missing)
    {
        // An empty key fails before validation, with a message naming LicenseKey. A non-empty bad
        // key fails in validation with LicensingException.
        var connection = new Hashtable(_connection) { ["LicenseKey"] = key };
        var refusal = Assert.ThrowsAny<Exception>(() => CmdletHost.Invoke(CmdletHost.Find(Module, "New-DalnoVikRequest"),
            new Dictionary<string, object> { ["Connection"] = connection, ["CatalogCode"] = "LAPTOP", ["Values"] = new Hashtable { ["TITLE"] = "t" } }));
        if (missing == null) Assert.IsType<LicensingException>(refusal);
        else Assert.Contains(missing, refusal.Message);
        // Either way, nothing was created on the server.
        Assert.Empty(_server.Records("requests"));
    }

    // Each activity designed and finalized through the gateway: its lines, and every finalized parameter is a cmdlet parameter.
    [Theory]
    [InlineData("Get-DalnoVikRequest", "Search By=Filter", "filter STATUS_ID: DisplayName=Status, DataType=System.String, Operators=String, Options=[Closed, Open, Suspended]")]
    [InlineData("Get-DalnoVikRequest", "Search By=Request ID", "parameter Request ID: DataType=System.Int64, Mandatory=True")]
    [InlineData("New-DalnoVikRequest", "Create With=Catalog Code", "parameter TITLE: DisplayName=Title, Dynamic=True, DataType=System.String, Mandatory=True")]
    [InlineData("Set-DalnoVikRequest", null, "parameter URGENT: DisplayName=Urgent, Dynamic=True, DataType=System.Boolean")]
    [InlineData("Close-DalnoVikRequest", null, "parameter COMMENT: DisplayName=Comment, Dynamic=True, DataType=System.String")]
    [InlineData("Suspend-DalnoVikRequest", null, "parameter COMMENT: DisplayName=Comment, Dynamic=True, DataType=System.String")]
    [InlineData("Resume-DalnoVikRequest", null, "parameter COMMENT: DisplayName=Comment, Dynamic=True, DataType=System.String")]
    [InlineData("Get-DalnoVikAction", "Search By=Filter", "filter END_DATE: DisplayName=End Date, DataType=System.DateTime, Operators=LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo")]
    [InlineData("New-DalnoVikAction", null, "parameter DESCRIPTION: DisplayName=Description, Dynamic=True, DataType=System.String")]
    [InlineData("Set-DalnoVikAction", null, "parameter START_DATE: DisplayName=Start Date, Dynamic=True, DataType=System.DateTime")]
    [InlineData("Complete-DalnoVikAction", null, "parameter COMMENT: DisplayName=Comment, Dynamic=True, DataType=System.String")]
    [InlineData("Add-DalnoVikAttachment", null, "parameter Content: DataType=System.Byte[], Mandatory=True")]
    [InlineData("Get-DalnoVikAttachment", null, "output File Name: DataType=System.String")]
    [InlineData("Get-DalnoVikAttachmentContent", null, "parameter Attachment ID: DataType=System.String, Mandatory=True")]
    [InlineData("Get-DalnoVikComment", "Object Type=Action", "parameter Action ID: DataType=System.Int64, Mandatory=True")]
    [InlineData("Get-DalnoVikDescription", "Object Type=Request", "parameter Request Number: DataType=System.String, Mandatory=True")]
    [InlineData("Get-DalnoVikDepartment", "Search By=Filter", "filter DEPARTMENT_LABEL: DisplayName=Name, DataType=System.String, Operators=String")]
    [InlineData("Get-DalnoVikEmployee", "Search By=Filter", "filter IS_MANAGER: DisplayName=Manager, DataType=System.Boolean, Operators=Default")]
    [InlineData("Get-DalnoVikLocation", "Search By=Location ID", "output CITY: DisplayName=City, DataType=System.String")]
    [InlineData("Get-DalnoVikRequestCatalog", "Search By=Filter", "output CATALOG_GUID: DisplayName=Catalog GUID, DataType=System.String")]
    public void ActivityDesignsAndFinalizes(string activity, string property, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        // The connection entries serve as the designer's properties, and property overrides one of
        // them, such as Search By.
        var properties = _connection.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
        if (property != null) properties[property.Split('=')[0]] = property.Split('=')[1];

        var design = DesignerHost.Design(gateway, activity, properties);
        // Each designed parameter gets a distinct "v-" value, and at most one filter is set, so
        // finalizing has values to map.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var filters = design.Items.Where(i => i.Kind == "filter").Take(1).Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id)).ToList();
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every finalized mapping key must be a property of the cmdlet.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        Assert.NotEmpty(final.Mappings);
    }

    [Fact]
    public void UnknownActivityIsRefused()
    {
        var properties = _connection.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
        // An activity name the gateway does not know is refused at design time with
        // DiscoveryException.
        Assert.Throws<DiscoveryException>(() => DesignerHost.Design(Designer.Gateway(Module), "Remove-DalnoVikRequest", properties));
    }
}
