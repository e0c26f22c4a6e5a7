using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmeto.IntegrationPack.ServiceNow.Activities;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using ServiceNow.Stub;
using Xunit;

/// <summary>
/// Pack 036 against the stand-in's SOAP services: each activity's run ends in the licence refusal, and then what
/// ServiceNowActivityBase.Execute does after the check runs (client factory, provider and ExecuteContext).
/// </summary>
public class SoapPackTests : IDisposable
{
    private readonly ServiceNowServer server = new ServiceNowServer();
    private readonly Dictionary<string, string> settings;

    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own stub server, seed and a fresh
    /// cache.
    /// </summary>
    public SoapPackTests()
    {
        // Port 0 lets the OS pick a free loopback port. The listener is stopped only to free it
        // for the stub, so another process could take the port in between.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server.Store.Seed(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
        server.Start(port);
        settings = new Dictionary<string, string> { ["ServiceNow URL"] = server.Url, ["User Name"] = "admin", ["Password"] = "secret" };
        // Compiled clients and the schema are kept per host name; start from the stand-in's own tables.
        var cache = ((ServiceNowActivityBase)ActivityHost.Create(typeof(InsertRecordActivity), settings)).Configuration.WorkingDirectory.Replace('\\', '/');
        if (Directory.Exists(cache)) Directory.Delete(cache, true);
    }

    public void Dispose() => server.Stop();

    private static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    /// <summary>
    /// The public Execute must first end in the licence refusal. The activity's own
    /// Execute(ExecuteContext) is then run on the provider and context the base class would build.
    /// </summary>
    private (ActivityResponse Response, ServiceNowActivityBase Activity) Run(string name, Dictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        var type = ActivityHost.Find(typeof(ServiceNowActivityBase).Assembly, name);
        var activity = (ServiceNowActivityBase)ActivityHost.Create(type, settings);
        ActivityHost.Fill(activity, inputs);
        var request = new ActivityRequest(inputs, filters);
        var response = new ActivityResponse(request.Filters);
        var refusal = Assert.ThrowsAny<Exception>(() => activity.Execute(request, response));
        Assert.Contains("Evmeto.Management.LicenseValidator", refusal.StackTrace);

        activity.Validate(new ValidateContext(request.Inputs));
        using (var clientFactory = new ServiceNowClientFactory(activity.Configuration))
        {
            var context = new ExecuteContext(new ServiceNowProvider(activity.Configuration, clientFactory), request, response);
            typeof(ServiceNowActivityBase).GetField("_inputs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(activity, request.Inputs);
            try
            {
                // Giving the parameter types picks the Execute(ExecuteContext) overload rather
                // than the public Execute(request, response).
                type.GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ExecuteContext) }, null)
                    .Invoke(activity, new object[] { context });
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception keeps its type, so
                // Assert.Throws<ServiceNowWebException> matches.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        return (response, activity);
    }

    /// <summary>
    /// Returns the Sys ID of the one inserted record, and the category defaults to "Software".
    /// </summary>
    private string NewIncident(string description, string category = "Software") =>
        (string)Run("Insert Record", Inputs("Table Name=Incident [incident]", "Short description=" + description, "Category=" + category))
            .Response.Items.Single().Single(p => p.Key == "Sys ID").Value;

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(ServiceNowActivityBase).Assembly))
        {
            Assert.NotEmpty(ActivityHost.Design(activity, settings, null).Inputs);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void InsertGetUpdateDelete_ThroughTheTableService()
    {
        var sysId = NewIncident("SOAP disk full", "Hardware");
        // The choice is given by its label "Hardware" and stored as the value "hardware".
        Assert.Equal("hardware", server.Store.Get("incident", sysId)["category"]);

        var (response, activity) = Run("Get Records", Inputs("Table Name=Incident [incident]", "Record Limit=100"),
            new FilterCriteria("Short description", Relation.Contains, "SOAP disk"));
        Assert.Equal(1, ((GetRecordsActivity)activity).RecordCount);
        Assert.Equal(sysId, response.Items.Single().Single(p => p.Key == "Sys ID").Value);

        Run("Update Record", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId, "Short description=SOAP updated"));
        Assert.Equal("SOAP updated", server.Store.Get("incident", sysId)["short_description"]);

        Run("Delete Record", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId));
        Assert.Null(server.Store.Get("incident", sysId));
        Assert.Throws<ServiceNowWebException>(() => Run("Delete Record", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId)));
    }

    [Fact]
    public void InsertRecord_WritesADateInputInTheInstanceFormat()
    {
        // "5/1/2024 10:30:00 AM" is read month first and stored as "2024-05-01 10:30:00".
        var (response, _) = Run("Insert Record", Inputs("Table Name=Incident [incident]", "Short description=SOAP dated", "Opened=5/1/2024 10:30:00 AM"));
        Assert.Equal("2024-05-01 10:30:00", server.Store.Get("incident", (string)response.Items.Single().Single(p => p.Key == "Sys ID").Value)["opened_at"]);
    }

    [Fact]
    public void QueryRecords_PagesThroughTheEncodedQuery()
    {
        NewIncident("Paged one");
        NewIncident("Paged two");
        var (response, activity) = Run("Query Records", Inputs("Table Name=Incident [incident]", "Encoded Query=short_descriptionSTARTSWITHPaged",
            "Record Limit=1", "First Record=1", "Order By=Short description", "Ascending Order=true"));
        // Ascending, the matches are "Paged one" then "Paged two". First Record=1 with a limit of
        // 1 returns the second, so First Record counts from zero.
        Assert.Equal("Paged two", response.Items.Single().Single(p => p.Key == "Short description").Value);
    }

    [Fact]
    public void ImportSet_InsertsIntoTheStagingTableAndTransforms()
    {
        var (response, activity) = Run("Import Set", Inputs("Import Set=Incident Import [u_incident_import]", "Number=INC9990101", "Short description=SOAP import"));
        Assert.Equal(1, ((ImportSetActivity)activity).RecordCount);
        // The count is only on the activity; no "Record count" output is published.
        Assert.DoesNotContain(response.Published, p => p.Key == "Record count");
        Assert.Equal("inserted", response.Items.Single().Single(p => p.Key == "Import Status").Value);
        Assert.Equal("SOAP import", server.Store.Query("incident", "number=INC9990101").Single()["short_description"]);
    }

    [Fact]
    public void UploadAttachment_ThroughTheQueue_ThenDownloadByFileMask()
    {
        var sysId = NewIncident("SOAP attachments");
        var folder = Path.Combine(Path.GetTempPath(), "sn-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "trace.log"), new string('x', 10000));
        File.WriteAllText(Path.Combine(folder, "readme.txt"), "read me");
        foreach (var file in new[] { "trace.log", "readme.txt" })
        {
            Run("Upload Attachment", Inputs("Attachment=" + Path.Combine(folder, file), "Target table=Incident [incident]", "Target=" + sysId));
        }

        // No content type was given for readme.txt, and it is stored as text/plain.
        Assert.Equal("text/plain", server.Store.Query("sys_attachment", "file_name=readme.txt").Single()["content_type"]);
        var destination = Path.Combine(folder, "out");
        // With the *.log mask only trace.log is written, not readme.txt.
        var (response, activity) = Run("Download Attachment", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId, "Destination Folder=" + destination, "File Mask=*.log"));
        Assert.Equal(new string('x', 10000), File.ReadAllText(Path.Combine(destination, "trace.log")));
        Assert.False(File.Exists(Path.Combine(destination, "readme.txt")));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void UploadAttachment_SendsTheContentTypeGiven()
    {
        var sysId = NewIncident("SOAP typed attachment");
        var file = Path.Combine(Path.GetTempPath(), "sn-" + Guid.NewGuid().ToString("N") + ".bin");
        File.WriteAllText(file, "{}");
        Run("Upload Attachment", Inputs("Attachment=" + file, "Target table=Incident [incident]", "Target=" + sysId, "Content type=application/json"));
        File.Delete(file);
        Assert.Equal("application/json", server.Store.Query("sys_attachment", "table_sys_id=" + sysId).Single()["content_type"]);
    }

    [Fact]
    public async System.Threading.Tasks.Task MonitorRecords_ReturnsRecordsCreatedAfterItStarts()
    {
        NewIncident("Before the monitor");
        var monitor = System.Threading.Tasks.Task.Run(() => Run("Monitor Records", Inputs("Table Name=Incident [incident]", "Monitor Interval=1",
            "Monitor New Records=true", "Monitor Updated Records=false"), new FilterCriteria("Short description", Relation.StartsWith, "SOAP monitored")).Response);
        await System.Threading.Tasks.Task.Delay(2500);
        NewIncident("SOAP monitored");
        // WhenAny against 30 s fails the test instead of hanging it if no matching record is ever
        // returned.
        Assert.Same(monitor, await System.Threading.Tasks.Task.WhenAny(monitor, System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(30))));
        Assert.Equal("SOAP monitored", (await monitor).Items.Single().Single(p => p.Key == "Short description").Value);
    }

    [Fact]
    public void RunScriptedWebService_RunsTheServiceScriptAndPublishesItsOutputs()
    {
        // Worked example: price 2.5 × quantity 4 gives total "10". Outputs come back as strings,
        // and Response keeps the raw XML.
        var (response, activity) = Run("Run Scripted Web Service", Inputs("Web Service Name=CalculateTotal", "price=2.5", "quantity=4"));
        var outputs = response.Items.Single().ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal("10", outputs["total"]);
        Assert.Equal("USD", outputs["currency"]);
        Assert.Contains(">10</total>", ((RunScriptedWebServiceActivity)activity).Response);
    }
}
