using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationPack.Microsoft.Dynamics;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Activities;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Tooling.Connector;
using Orchestrator.Host;
using Xunit;

/// <summary>
/// Pack 066 (with library 055) behind its licence check: the contexts ActivityBase builds, against an organization
/// of the XRM Tooling stand-in, loaded from its seed under a URL of the test's own.
/// </summary>
public class DynamicsPackTests : IDisposable
{
    const string Case1 = "11111111-0000-0000-0000-000000000001", Case2 = "11111111-0000-0000-0000-000000000002";
    const string Coffee = "a1a1a1a1-0000-0000-0000-000000000001", Note = "33333333-0000-0000-0000-000000000001";
    static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Every instance registers its own organization under a fresh URL, so records changed by one
    /// test are not seen by another.
    /// </summary>
    readonly string _url = "https://org-" + Guid.NewGuid().ToString("N") + ".stand-in/";
    readonly Organization _org;
    readonly MicrosoftDynamicsConfiguration _config;
    /// <summary>
    /// A per-instance folder for the edited config file and downloaded attachments, deleted with
    /// all its contents in Dispose.
    /// </summary>
    readonly string _folder = Path.Combine(Path.GetTempPath(), "d365-" + Guid.NewGuid().ToString("N"));
    readonly List<IDisposable> _services = new List<IDisposable>();

    public DynamicsPackTests()
    {
        var seed = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(Path.Combine(Dir, "XrmTooling.seed.json")));
        // Copies the first seeded organization and replaces only its url with this test's URL.
        var org = new Dictionary<string, object>((Dictionary<string, object>)((object[])seed["organizations"])[0]) { ["url"] = _url };
        _org = new Organization(org, (object[])seed["entities"], (object[])seed["records"]);
        Organizations.Register(_org);
        _config = new MicrosoftDynamicsConfiguration(new DynamicsServiceConfig { ServiceUrl = _url, ClientId = "stand-in-client", ClientSecret = "stand-in-secret" })
        {
            ConfigFilePath = Path.Combine(Dir, "Evmeto.IntegrationPack.Microsoft.Dynamics.Configuration.xml")
        };
        Directory.CreateDirectory(_folder);
    }

    public void Dispose()
    {
        // Disposes every service created through Service, including ones built for connection
        // checks that failed.
        _services.ForEach(s => s.Dispose());
        Directory.Delete(_folder, true);
    }

    DynamicsService Service(ILogger logger, DynamicsServiceConfig config = null)
    {
        var service = new DynamicsService(config ?? _config.ServiceConfig, logger, Display.ReservedOrchestratorOutputs);
        _services.Add(service);
        return service;
    }

    static Dictionary<string, string> Inputs(string[] inputs) => inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1));

    /// <summary>Designs as ActivityBase.Design/Redesign do, without their error dialog.</summary>
    ActivityDesigner Design(Func<IActivityCmd> command, params string[] inputs)
    {
        var designer = new ActivityDesigner();
        // With no inputs the request is null, as in a first design. With inputs it is a redesign.
        var request = inputs.Length == 0 ? null : new ActivityRequest(Inputs(inputs));
        // Design logs nowhere, and it reads the config path at the moment of the call.
        command().Design(new DesignContext(designer, request, Service(new Logger(NullActivityLogger.Instance)), _config.ConfigFilePath));
        return designer;
    }

    /// <summary>Runs a command with the context ActivityBase.Execute builds after its licence check.</summary>
    ActivityResponse Run(IActivityCmd command, string[] inputs, params IFilterCriteria[] filters)
    {
        var request = new ActivityRequest(Inputs(inputs), filters);
        var response = new ActivityResponse(request.Filters);
        var logger = new Logger(response, "Evmeto.IntegrationPack.Microsoft.Dynamics");
        command.Execute(new ExecuteContext(request, response, logger, Service(logger)));
        return response;
    }

    ActivityResponse Run(string activity, params string[] inputs) => Run(CommandFactory.CreateCommand(activity), inputs);

    /// <summary>
    /// Request commands are built for Case [incident] and also receive Entity Type and Request as
    /// inputs, the same values the designer holds.
    /// </summary>
    ActivityResponse Request(string request, params string[] inputs) =>
        Run(CommandFactory.CreateRequestCommand("Execute Request", "Case [incident]", request), inputs.Concat(new[] { "Entity Type=Case [incident]", "Request=" + request }).ToArray());

    Entity Record(string entity, string id) => _org.Retrieve(entity, new Guid(id), new ColumnSet(true));

    static object Value(IEnumerable<KeyValuePair<string, object>> item, string name) => item.Single(o => o.Key == name).Value;

    [Fact]
    public void DesignListsEntitiesTheConfigFileAllowsAndTheirAttributes()
    {
        var designer = Design(() => CommandFactory.CreateCommand("Create Record"), "Entity Type=Case [incident]");
        // Only entities the config file allows for this command are offered, in this order.
        Assert.Equal(new[] { "Account [account]", "Case [incident]", "Case Resolution [incidentresolution]", "Contact [contact]", "Note [annotation]" },
            designer.Inputs[0].Options);
        Assert.Contains(designer.Inputs, i => i.Name == "Case Title" && !i.Optional);
        Assert.Contains(designer.Inputs, i => i.Name == "Priority" && i.Options.SequenceEqual(new[] { "High", "Low", "Normal" }));
        // Created On is not offered as an input, and neither is the record's own ID, which is
        // named after the entity.
        Assert.DoesNotContain(designer.Inputs, i => i.Name == "Created On" || i.Name == "Case");

        // An Other entry of the file overrides the Default one for the same entity.
        var config = File.ReadAllText(_config.ConfigFilePath).Replace("<Other>",
            "<Other><Entity LogicalName=\"account\" CanCreate=\"false\" CanUpdate=\"true\" CanRetrieve=\"true\" CanMonitor=\"true\" CanDelete=\"true\" />");
        // Later Design calls read this edited copy, because the path is passed on every call.
        _config.ConfigFilePath = Path.Combine(_folder, "config.xml");
        File.WriteAllText(_config.ConfigFilePath, config);
        // CanCreate="false" in the Other entry removes account from Create Record, while
        // CanDelete="true" keeps it for Delete Record.
        Assert.DoesNotContain("Account [account]", Design(() => CommandFactory.CreateCommand("Create Record")).Inputs[0].Options);
        Assert.Contains("Account [account]", Design(() => CommandFactory.CreateCommand("Delete Record")).Inputs[0].Options);
    }

    [Fact]
    public void CreateUpdateAndDeleteRecord()
    {
        var created = Run("Create Record", "Entity Type=Account [account]", "Account Name=Northwind", "Annual Revenue=1500.5",
            "Industry=Financial", "Number of Employees=12", "Do not allow Emails=true");
        // Create publishes the new record's ID under the entity's display name.
        var id = (Guid)Value(created.Published, "Account");
        var account = Record("account", id.ToString());
        Assert.Equal("Northwind", account["name"]);
        Assert.Equal(1500.5m, account.GetAttributeValue<Money>("revenue").Value);
        // The option label "Financial" is stored as its option value.
        Assert.Equal(6, account.GetAttributeValue<OptionSetValue>("industrycode").Value);
        Assert.Equal(12, account["numberofemployees"]);
        Assert.Equal(true, account["donotemail"]);

        Run("Update Record", "Entity Type=Account [account]", "Account=" + id, "Main Phone=555-0100");
        account = Record("account", id.ToString());
        Assert.Equal("555-0100", account["telephone1"]);
        // Update sends only the given inputs, so the name set at creation is kept.
        Assert.Equal("Northwind", account["name"]);

        Run("Delete Record", "Entity Type=Account [account]", "Account=" + id);
        Assert.ThrowsAny<Exception>(() => Record("account", id.ToString()));
    }

    [Fact]
    public void CreateRecordChecksRequiredInputsAndLookups()
    {
        // A required input that is missing is refused with a RunbookException naming it, before
        // any record is written.
        var missing = Assert.Throws<RunbookException>(() => Run("Create Record", "Entity Type=Account [account]", "Main Phone=1"));
        Assert.Contains("Account Name", missing.Message);

        // A lookup takes the target ID plus a "<Type>" input naming the entity it points to.
        var contact = Run("Create Record", "Entity Type=Contact [contact]", "Last Name=Ito", "Company Name=" + Coffee, "Company Name <Type>=Account [account]");
        var parent = Record("contact", Value(contact.Published, "Contact").ToString()).GetAttributeValue<EntityReference>("parentcustomerid");
        Assert.Equal(("account", new Guid(Coffee)), (parent.LogicalName, parent.Id));

        // A lookup to a record the organization lacks comes back as the service's fault.
        var fault = Assert.Throws<DynamicsServiceException>(() => Run("Create Record", "Entity Type=Contact [contact]", "Last Name=Ito",
            "Company Name=" + Guid.NewGuid(), "Company Name <Type>=Account [account]"));
        Assert.Contains("Create contact error", fault.Message);
    }

    [Fact]
    public void GetRecordFiltersOrdersAndLimits()
    {
        var response = Run(CommandFactory.CreateCommand("Get Record"), new[] { "Entity Type=Account [account]", "Publish All Fields=true", "Order By=Account Name", "Descending=true" },
            new FilterCriteria("Number of Employees", Relation.GreaterThan, "10"));
        // The GreaterThan filter drops the account that has 10 employees or fewer.
        Assert.Equal(new object[] { "Litware, Inc.", "Fourth Coffee" }, response.Items.Select(i => Value(i, "Account Name")));
        Assert.Equal("Consulting", Value(response.Items[1], "Industry"));
        Assert.Equal(2, Value(response.Published, "Number of Records"));

        response = Run(CommandFactory.CreateCommand("Get Record"), new[] { "Entity Type=Account [account]", "Publish All Fields=false" },
            new FilterCriteria("Account Name", Relation.Contains, "coffee"), new FilterCriteria("Industry", Relation.EqualTo, "Consulting"));
        // "coffee" matches "Fourth Coffee", so Contains ignores case here, and both filters must
        // hold.
        Assert.Equal(new object[] { "Fourth Coffee" }, response.Items.Select(i => Value(i, "Account Name")));
        // DoesNotStartWith is refused with a RunbookException.
        Assert.Throws<RunbookException>(() => Run(CommandFactory.CreateCommand("Get Record"), new[] { "Entity Type=Account [account]", "Publish All Fields=false" },
            new FilterCriteria("Account Name", Relation.DoesNotStartWith, "F")));

        // Record Limit=1 keeps only the first record after ordering by Case Number.
        response = Run(CommandFactory.CreateCommand("Get Record"), new[] { "Entity Type=Case [incident]", "Publish All Fields=false", "Order By=Case Number", "Descending=false", "Record Limit=1" });
        Assert.Equal("Coffee machine leaks", Value(response.Items.Single(), "Case Title"));
    }

    [Fact]
    public void MonitorRecordPublishesRecordsCreatedWhileItWaits()
    {
        var monitor = CommandFactory.CreateCommand("Monitor Record");
        var inputs = new[] { "Entity Type=Account [account]", "Publish All Fields=false", "Monitor New Records=true", "Monitor Updated Records=false", "Monitor Interval (seconds)=15" };
        // The creator waits 3 s so the record appears while the monitor is already waiting. Run
        // returns only once the monitor has published.
        var creator = new Thread(() => { Thread.Sleep(3000); Run("Create Record", "Entity Type=Account [account]", "Account Name=Adventure Works"); });
        creator.Start();
        var response = Run(monitor, inputs);
        creator.Join();
        Assert.Equal(new object[] { "Adventure Works" }, response.Items.Select(i => Value(i, "Account Name")));

        // Take(4) keeps every input except the interval. An interval below 15 is refused with a
        // message naming 15.
        var tooShort = Assert.Throws<RunbookException>(() => Run(monitor, inputs.Take(4).Concat(new[] { "Monitor Interval (seconds)=5" }).ToArray()));
        Assert.Contains("15", tooShort.Message);
    }

    [Fact]
    public void AttachmentsAreCreatedFromAFileAndSavedToAFolder()
    {
        var file = Path.Combine(_folder, "report.txt");
        File.WriteAllText(file, "all good");
        var note = Run("Create Attachment", "File Path=" + file, "Regarding=" + Case1, "Regarding <Type>=Case [incident]", "Title=Report");
        var id = Value(note.Published, "Note").ToString();
        var stored = Record("annotation", id);
        // The MIME type and file name are taken from the file path.
        Assert.Equal(("text/plain", "report.txt", true), (stored["mimetype"], stored["filename"], stored["isdocument"]));
        Assert.Equal(new Guid(Case1), stored.GetAttributeValue<EntityReference>("objectid").Id);

        var saved = Run("Get Attachment", "Note=" + id, "Download Folder=" + _folder, "If Attachment Exists=Rename");
        // report.txt already exists in the folder as the source file, so Rename saves the download
        // as "report (1).txt".
        Assert.Equal(Path.Combine(_folder, "report (1).txt"), Value(saved.Published, "Attachment Path"));
        Assert.Equal("all good", File.ReadAllText(Path.Combine(_folder, "report (1).txt")));

        // No leak.txt exists yet, so the file is written under its own name.
        Run("Get Attachment", "Note=" + Note, "Download Folder=" + _folder);
        Assert.Equal("The tank drips.", File.ReadAllText(Path.Combine(_folder, "leak.txt")));
        // With Ignore and leak.txt now present, nothing is written and the published path is null.
        Assert.Null(Value(Run("Get Attachment", "Note=" + Note, "Download Folder=" + _folder, "If Attachment Exists=Ignore").Published, "Attachment Path"));
    }

    [Fact]
    public void GetAttachmentWithoutTheOptionKeepsAnExistingFile()
    {
        var existing = Path.Combine(_folder, "leak.txt");
        File.WriteAllText(existing, "mine");

        var saved = Run("Get Attachment", "Note=" + Note, "Download Folder=" + _folder);
        // With no option given, an existing file is kept and the download gets a numbered name, as
        // with Rename.
        Assert.Equal(Path.Combine(_folder, "leak (1).txt"), Value(saved.Published, "Attachment Path"));
        Assert.Equal("mine", File.ReadAllText(existing));
    }

    [Fact]
    public void ResolveThenReactivateACase()
    {
        Request("Resolve", "Case=" + Case1, "Resolution Status=Problem Solved", "Resolution=Seal replaced", "Billable Time (minutes)=45");
        var incident = Record("incident", Case1);
        Assert.Equal((1, 5), (incident.GetAttributeValue<OptionSetValue>("statecode").Value, incident.GetAttributeValue<OptionSetValue>("statuscode").Value));
        // The total equals the billable minutes of the one resolution.
        Assert.Equal(45L, Value(Request("Get Total Time (minutes)", "Case=" + Case1).Published, "Total Time (minutes)"));
        Assert.Equal(false, Value(Request("Check State Transition", "Case=" + Case1, "New Status=Problem Solved").Published, "Valid State Transition"));
        Assert.Equal(true, Value(Request("Check State Transition", "Case=" + Case1, "New Status=Information Provided").Published, "Valid State Transition"));

        // Reactivating cancels the last resolution, so its time no longer counts.
        Request("Reactivate", "Case=" + Case1, "Status=On Hold");
        incident = Record("incident", Case1);
        Assert.Equal((0, 2), (incident.GetAttributeValue<OptionSetValue>("statecode").Value, incident.GetAttributeValue<OptionSetValue>("statuscode").Value));
        Assert.Equal(0L, Value(Request("Get Total Time (minutes)", "Case=" + Case1).Published, "Total Time (minutes)"));

        // A case that is not active can't be resolved again.
        Request("Cancel", "Case=" + Case1);
        Assert.Equal(6, Record("incident", Case1).GetAttributeValue<OptionSetValue>("statuscode").Value);
        Assert.Throws<DynamicsServiceException>(() => Request("Resolve", "Case=" + Case1, "Resolution Status=Problem Solved", "Resolution=x", "Billable Time (minutes)=0"));
    }

    [Fact]
    public void TotalTimeOfAResolvedCaseAndReactivationOfIt()
    {
        Assert.Equal(30L, Value(Request("Get Total Time (minutes)", "Case=" + Case2).Published, "Total Time (minutes)"));
        Request("Reactivate", "Case=" + Case2, "Status=In Progress");
        // Reactivation changes the state of the case's seeded resolution as well as the state of
        // the case.
        Assert.Equal(2, Record("incidentresolution", "22222222-0000-0000-0000-000000000001").GetAttributeValue<OptionSetValue>("statecode").Value);
        Assert.Equal(0, Record("incident", Case2).GetAttributeValue<OptionSetValue>("statecode").Value);
    }

    [Fact]
    public void ConnectionFindsTheOrganizationThroughDiscoveryAndRefusesBadCredentials()
    {
        // With no ServiceUrl, the organization is found through discovery by its unique name.
        var viaDiscovery = new DynamicsServiceConfig
        {
            DiscoveryServiceUrl = _org.DiscoveryUrl, OrganizationUniqueName = "CONTOSO", UserName = _org.UserName, Password = _org.Password,
            ClientId = "stand-in-client", ClientSecret = "stand-in-secret"
        };
        var logger = new Logger(NullActivityLogger.Instance);
        Assert.Contains(Service(logger, viaDiscovery).GetAllEntities(), e => e.LogicalName == "incident");

        viaDiscovery.OrganizationUniqueName = "fabrikam";
        // An unknown unique name fails at the first call, not when the service is built, and the
        // message names it.
        var unknown = Assert.Throws<DynamicsServiceException>(() => Service(logger, viaDiscovery).GetAllEntities());
        Assert.Contains("unique name fabrikam", unknown.Message);

        var badSecret = new DynamicsServiceConfig { ServiceUrl = _url, ClientId = "stand-in-client", ClientSecret = "wrong" };
        // A wrong secret also surfaces only at the first call.
        var refused = Assert.Throws<DynamicsServiceException>(() => Service(logger, badSecret).GetAllEntities());
        Assert.Contains("connect failure", refused.Message);
    }

    [Fact]
    public void LibraryCountsRecordsAndReadsEveryPage()
    {
        var service = Service(new Logger(NullActivityLogger.Instance));
        Assert.Equal(2, service.GetRecordCount("account"));

        // One record per page forces two pages for the two cases, and GetRecords must return both
        // in title order.
        var query = new Query("incident", new List<string> { "title" }) { MaxRecordsPerPage = 1, OrderBy = { new OrderBy("title", false) } };
        Assert.Equal(new object[] { "Coffee machine leaks", "Invoice missing" }, service.GetRecords(query).Select(r => r.Single().Value));
    }
}
