using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Management.Common.Exception;
using Evmeto.Salesforce.Command;
using Evmeto.Salesforce.Common;
using Evmeto.Salesforce.Extensions;
using PowerShell.Host;
using PowerShell.Host.Design;
using Salesforce.Stub;
using Xunit;

/// <summary>
/// Module 073 behind its licence check: each cmdlet's own steps after ValidateLicense, against the Salesforce stand-in
/// started in-process on a free 127.0.0.1 port.
/// </summary>
public class SalesforceModuleTests : IDisposable
{
    static readonly Assembly Module = typeof(CmdletBase).Assembly;
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own server and data, released in
    /// Dispose.
    /// </summary>
    readonly SalesforceServer _server = new SalesforceServer().Start();
    readonly Hashtable _connection;
    readonly ISalesforceService _service;

    public SalesforceModuleTests()
    {
        // Seed records from the output folder; CmdletRefusesWithoutLicence expects exactly two
        // Accounts in it.
        _server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        _connection = new Hashtable { ["ServerUrl"] = _server.Url, ["ClientId"] = "stand-in-key", ["ClientSecret"] = "stand-in-secret" };
        _service = new SalesforceService(ConfigFactory.CreateConfig(_connection));
    }

    // The designers keep their schema cache in the machine's application data folder, one folder a server.
    public void Dispose()
    {
        _server.Dispose();
        // Must be the same path the designers use, or schema cached by one test would remain for
        // the next.
        var cache = new StorageConfig(_service.Config, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Evmeto\\Salesforce", "Schema_v1.0")).OrgDirectory;
        if (Directory.Exists(cache)) Directory.Delete(cache, true);
    }

    // Runs a cmdlet's private step, as ProcessRecord does right after ValidateLicense, and returns what it wrote.
    static List<object> Step(PSCmdlet cmdlet, string method, params object[] args)
    {
        var result = new CommandResult();
        cmdlet.CommandRuntime = result;
        // Picks the non-public method whose parameters match the arguments in number and type, an
        // argument assignable to its parameter counting as a match (a string[] fills an
        // IEnumerable<string>). Single fails on none or several; a null argument cannot be
        // matched.
        var step = cmdlet.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
            .Single(m => m.Name == method && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a.GetType()).Zip(m.GetParameters(), (a, p) => p.ParameterType.IsAssignableFrom(a) ? p.ParameterType : a)));
        try { step.Invoke(cmdlet, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
        return result.Output;
    }

    /// <summary>
    /// A missing property reads as null instead of throwing.
    /// </summary>
    static object Get(object record, string name) => ((PSObject)record).Properties[name]?.Value;

    static PSObject Filter(string id, string op, object value)
    {
        var filter = new PSObject();
        filter.Properties.Add(new PSNoteProperty("id", id));
        filter.Properties.Add(new PSNoteProperty("operator", op));
        filter.Properties.Add(new PSNoteProperty("value", value));
        return filter;
    }

    List<object> GetRecords(GetSalesforceRecord cmdlet)
    {
        // Same order as ProcessRecord: object info, chosen fields, the private query, then
        // Publish.
        var obj = SalesforceProvider.CreateForRuntime(_service).GetObjectInfo(cmdlet.ObjectType);
        var fields = GetSalesforceRecord.GetFields(obj, cmdlet.PublishAllFields);
        var records = (IEnumerable<IDictionary<string, object>>)typeof(GetSalesforceRecord).GetMethod("GetRecords", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(cmdlet, new object[] { obj, fields, _service });
        return Step(cmdlet, "Publish", records, fields);
    }

    // Get-SalesforceRecord, Default set: filters, order and limit; picklist values published by label.
    [Fact]
    public void GetRecordByFilters()
    {
        // Initech clears the employee filter but contains "tech", so only Acme and Globex pass;
        // order and limit use the field's label, largest first.
        _server.Insert("Account", new Newtonsoft.Json.Linq.JObject { ["Name"] = "Initech", ["NumberOfEmployees"] = 400, ["Type"] = "Customer" });
        var cmdlet = new GetSalesforceRecord
        {
            ParameterSetName = "Default", ObjectType = "Account [Account]", RecordLimit = 2, OrderBy = "Employees", Descending = true, PublishAllFields = true,
            Filters = new[] { Filter("NumberOfEmployees", "GreaterThanOrEqualTo", "40"), Filter("Name", "DoesNotContain", "tech") }
        };

        var records = GetRecords(cmdlet);

        Assert.Equal(new object[] { "Acme", "Globex" }, records.Select(r => Get(r, "Account Name")));
        // Picklist values come out by label, not by stored value.
        Assert.Equal(new object[] { "Customer - Direct", "Prospect" }, records.Select(r => Get(r, "Account Type")));
        Assert.IsType<DateTime>(Get(records[0], "Created Date"));
    }

    // Get-SalesforceRecord, ById set: one record, summary fields only.
    [Fact]
    public void GetRecordById()
    {
        var id = _server.Insert("Account", new Newtonsoft.Json.Linq.JObject { ["Name"] = "Initech" });

        var record = GetRecords(new GetSalesforceRecord { ParameterSetName = "ById", ObjectType = "Account", RecordId = id }).Single();

        // The ById set writes only the four summary fields.
        Assert.Equal(new[] { "Account ID", "Account Name", "Created Date", "Last Modified Date" }, ((PSObject)record).Properties.Select(p => p.Name));
        Assert.Equal(id, Get(record, "Account ID"));
    }

    // Two fields sharing a label: Get-SalesforceRecord publishes both, each under an output name the designer shows.
    [Fact]
    public void GetRecordPublishesFieldsSharingALabel()
    {
        // Two fields with the label "Status"; outputs must still be unique and in the order the
        // designer lists them.
        _server.AddObject(Newtonsoft.Json.Linq.JObject.Parse("{name: 'Lead', label: 'Lead', fields: [{name: 'Status', label: 'Status', type: 'string'}, {name: 'Status__c', label: 'Status', type: 'string'}]}"));
        _server.Insert("Lead", new Newtonsoft.Json.Linq.JObject { ["Status"] = "Open", ["Status__c"] = "Hot" });
        var properties = _connection.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
        properties["Object Type"] = "Lead [Lead]";

        var record = (PSObject)GetRecords(new GetSalesforceRecord { ParameterSetName = "Default", ObjectType = "Lead", RecordLimit = 10, PublishAllFields = true }).Single();
        var outputs = DesignerHost.Design(Designer.Gateway(Module), "Get-SalesforceRecord", properties).Items.Where(i => i.Kind == "output");

        Assert.Equal(("Open", "Hot"), (Get(record, "Status"), Get(record, "Status__c")));
        Assert.Equal(outputs.Select(o => o.Settings["DisplayName"]), record.Properties.Select(p => p.Name));
    }

    // Dates are read the same under any thread culture (here the Buddhist calendar's).
    [Fact]
    public void GetRecordReadsDatesWhateverTheCulture()
    {
        _server.AddObject(Newtonsoft.Json.Linq.JObject.Parse("{name: 'Visit', label: 'Visit', fields: [{name: 'Day__c', label: 'Day', type: 'date', unique: true}]}"));
        _server.Insert("Visit", new Newtonsoft.Json.Linq.JObject { ["Day__c"] = "2024-03-05" });
        var thread = System.Threading.Thread.CurrentThread;
        var before = thread.CurrentCulture;
        // This culture's calendar would read 2024 as another year; the date must still come back
        // as 2024-03-05.
        thread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
        try
        {
            var record = GetRecords(new GetSalesforceRecord { ParameterSetName = "Default", ObjectType = "Visit", RecordLimit = 10 }).Single();

            Assert.Equal(new DateTime(2024, 3, 5), Get(record, "Day"));
        }
        finally
        {
            // Culture belongs to the thread, so it is put back even when an assertion fails.
            thread.CurrentCulture = before;
        }
    }

    // New-SalesforceRecord: the Values hashtable, unwrapped, becomes the new record.
    [Fact]
    public void NewRecordCreatesFromValues()
    {
        // The PSObject wrapper must be unwrapped, so the stored LastName is the plain string.
        var values = new Hashtable { ["LastName"] = new PSObject("Lovelace"), ["Email"] = "ada@example.com" }.ToRuntimeDictionary();

        var id = _service.CreateRecord("Contact", values);

        Assert.Equal("Lovelace ada@example.com", $"{_server.Find("Contact", id)["LastName"]} {_server.Find("Contact", id)["Email"]}");
    }

    // Set-SalesforceRecord with piped records: ids read from the ID label; with several, a failure is written and the rest go on.
    [Fact]
    public void SetRecordFromPipedRecordsGoesOnPastAFailure()
    {
        var piped = GetRecords(new GetSalesforceRecord { ParameterSetName = "Default", ObjectType = "Account", RecordLimit = 10 }).Cast<PSObject>();
        var gone = _server.Insert("Account", new Newtonsoft.Json.Linq.JObject { ["Name"] = "Gone" });
        var cmdlet = new SetSalesforceRecord { ObjectType = "Account" };

        // The first id exists and is written back; the second fails and its error is written as
        // text, without stopping the run.
        var output = Step(cmdlet, "UpdateRecords", new[] { gone, "001000000000999AAA" }.AsEnumerable(), (IDictionary<string, object>)new Dictionary<string, object> { ["Description"] = "x" }, _service);
        // Piped records carry their id under the "Account ID" label.
        Step(cmdlet, "UpdateRecords", piped, (IDictionary<string, object>)new Dictionary<string, object> { ["NumberOfEmployees"] = 5 }, _service);

        Assert.Equal(gone, output[0]);
        Assert.StartsWith("Error updating record with ID 001000000000999AAA", (string)output[1]);
        // Numbers come back from the server as long.
        Assert.All(piped, r => Assert.Equal(5L, (long)_server.Find("Account", (string)Get(r, "Account ID"))["NumberOfEmployees"]));
        // With a single id the failure is thrown rather than written.
        Assert.Throws<SalesforceServiceException>(() => Step(cmdlet, "UpdateRecords", new[] { "001000000000999AAA" }.AsEnumerable(), (IDictionary<string, object>)new Dictionary<string, object>(), _service));
    }

    // Remove-SalesforceRecord by id.
    [Fact]
    public void RemoveRecordDeletes()
    {
        var id = _server.Insert("Account", new Newtonsoft.Json.Linq.JObject { ["Name"] = "Temp" });

        // Output is the ids that were deleted.
        var output = Step(new RemoveSalesforceRecord { ObjectType = "Account" }, "DeleteRecords", new[] { id }.AsEnumerable(), _service);

        Assert.Equal(new object[] { id }, output);
        Assert.Null(_server.Find("Account", id));
    }

    // Get-SalesforceLimits: one object with the eight numbers.
    [Fact]
    public void GetLimitsPublishesEightNumbers()
    {
        var limits = Step(new GetSalesforceLimits(), "PublishLimits", _service.GetLimits()).Single();

        Assert.Equal(Names.Limits.List, ((PSObject)limits).Properties.Select(p => p.Name));
        Assert.Equal(15000, Get(limits, "DailyApiRequestsMax"));
    }

    // The cmdlets stop at the licence check: an empty key before validation, a bad key in it.
    [Theory]
    [InlineData(null, typeof(ConnectionException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string key, Type refusal)
    {
        // A null key fails with ConnectionException before validation; a malformed one fails with
        // LicensingException during it.
        var connection = new Hashtable(_connection) { ["LicenseKey"] = key };
        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "New-SalesforceRecord"),
            new Dictionary<string, object> { ["Connection"] = connection, ["ObjectType"] = "Account", ["Values"] = new Hashtable { ["Name"] = "x" } }));
        // Neither refusal may create the record: the Account count stays at the seeded two.
        Assert.Equal(2, _service.QueryRecords("SELECT Id FROM Account").Count());
    }

    // Each activity designed against the stand-in and finalized with every designed parameter: each reaches a cmdlet parameter.
    [Theory]
    [InlineData("Get-SalesforceRecord", "Filters", "filter NumberOfEmployees: DisplayName=Employees, DataType=System.Int32")]
    [InlineData("Get-SalesforceRecord", "ID", "parameter Id: DisplayName=Contact ID, DataType=System.String, Mandatory=True")]
    [InlineData("Get-SalesforceLimits", null, "parameter Connection: DataType=System.Collections.Hashtable, Mandatory=True")]
    [InlineData("New-SalesforceRecord", null, "parameter LastName: DisplayName=Last Name, Mandatory=True, Dynamic=True, DataType=System.String")]
    [InlineData("Set-SalesforceRecord", null, "parameter Email: DisplayName=Email, Mandatory=False, Dynamic=True, DataType=System.String")]
    [InlineData("Remove-SalesforceRecord", null, "discovery Object Type: Value=Contact [Contact], Options=[Account [Account], Contact [Contact]]")]
    public void ActivityDesignsAndFinalizes(string activity, string searchBy, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        var properties = _connection.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
        // Only the Filters case uses Account; the rest design against Contact.
        properties["Object Type"] = activity == "Get-SalesforceRecord" && searchBy == "Filters" ? "Account [Account]" : "Contact [Contact]";
        properties["Publish All Fields"] = "Yes";
        if (searchBy != null) properties["Search By"] = searchBy;

        var design = DesignerHost.Design(gateway, activity, properties);
        // DateTime parameters get a date string; every other one gets "v-" plus its id, so each
        // value can be traced.
        var set = design.Parameters.ToDictionary(p => p.Id, p => p.Settings.TryGetValue("DataType", out var t) && (Type)t == typeof(DateTime) ? (object)"2024-03-01" : "v-" + p.Id);
        var filters = design.Items.Where(i => i.Kind == "filter").Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id)).ToList();
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every finalized mapping must name a real cmdlet property.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
    }

    // Rules the cmdlets rest on: operators without a SOQL form, the session timeout, required connection fields.
    [Fact]
    public void ConversionAndConnectionErrors()
    {
        var account = SalesforceProvider.CreateForRuntime(_service).GetObjectInfo("Account");
        // EndsWith has no SOQL form and is refused; StartsWith becomes LIKE with a trailing %.
        Assert.Throws<RuntimeException>(() => new FilterConverter(account).ToSalesforceFilters(new[] { Filter("Name", "EndsWith", "x") }));
        Assert.Equal("Name LIKE 'a%'", new FilterConverter(account).ToSalesforceFilters(new[] { Filter("Name", "StartsWith", "a") }).Single().ToString());

        Assert.Equal(30, ConfigFactory.CreateConfig(new Hashtable(_connection) { ["SessionTimeoutMinutes"] = "30" }).SessionTimeoutMinutes);
        // A timeout of 0 is refused.
        Assert.Throws<ConnectionException>(() => ConfigFactory.CreateConfig(new Hashtable(_connection) { ["SessionTimeoutMinutes"] = "0" }));
        // A connection without ClientSecret is refused with DiscoveryException.
        Assert.Throws<DiscoveryException>(() => ConfigFactory.CreateConfig((IDictionary<string, string>)new Dictionary<string, string> { ["ServerUrl"] = _server.Url, ["ClientId"] = "c" }));
    }
}
