using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Ivanti.Activities;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Domain;
using Evmeto.IntegrationPack.Ivanti.Domain.Command;
using Ivanti.Server;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Xunit;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

/// <summary>A stand-in with seed.json loaded for each test, and the contexts ActivityBase.Execute builds behind its licence check.</summary>
public class IvantiTests : IDisposable
{
    /// <summary>
    /// The server accepts only this key, and Service("wrong") relies on every other key being
    /// refused.
    /// </summary>
    private const string Key = "stand-in-key";
    /// <summary>
    /// RecIds of records seed.json must hold. Printer is an incident with subject "Printer
    /// offline", Mail is another incident, and Pc is a computer CI.
    /// </summary>
    private const string Printer = "4A1E0C1B7F2D4E6A9B3C5D7E8F901234";
    private const string Mail = "5B2F1D2C8A3E4F7B8C4D6E8F9A012345";
    private const string Pc = "6C3A2E3D9B4F4A8C9D5E7F9A0B123456";
    private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
    private static readonly string ConfigFile = Path.Combine(Folder, "Evmeto.IntegrationPack.Ivanti.Configuration.json");
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own server and a fresh
    /// seed. Changes made by one test never reach another.
    /// </summary>
    private readonly IvantiServer server = new IvantiServer(Key).Start();
    /// <summary>
    /// A unique folder per test, removed with its contents in Dispose.
    /// </summary>
    private readonly string temp = Path.Combine(Path.GetTempPath(), "ivanti-" + Guid.NewGuid().ToString("N"));

    public IvantiTests()
    {
        server.Load(File.ReadAllText(Path.Combine(Folder, "seed.json")));
        Directory.CreateDirectory(temp);
    }

    public void Dispose()
    {
        server.Dispose();
        Directory.Delete(temp, true);
    }

    private Dictionary<string, string> Settings() => new Dictionary<string, string>
    {
        ["Server URL"] = server.Url, ["REST API Key"] = Key, ["Configuration File Path"] = ConfigFile
    };

    /// <summary>
    /// A service with no logger, used to read or change server state outside any activity run.
    /// </summary>
    private IvantiService Service(string key = Key) => new IvantiService(new IvantiServiceConfiguration { ServerUrl = server.Url, RestApiKey = key });

    /// <summary>
    /// Builds the same context ActivityBase.Execute would, then runs the command directly, so the
    /// licence check is never reached. Keys and values split at the first '=', so values such as
    /// "$NULL" pass through unchanged.
    /// </summary>
    private ActivityResponse Run(string activity, string[] inputs, IFilterCriteria[] filters = null, string key = Key, IActivityCmd command = null)
    {
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var response = new ActivityResponse();
        var logger = new Logger(response, "Evmeto.IntegrationPack.Ivanti");
        var service = new IvantiService(new IvantiServiceConfiguration { ServerUrl = server.Url, RestApiKey = key }, logger);
        (command ?? CommandFactory.CreateCommand(activity)).Execute(new ExecuteContext(request, response, logger, service, ConfigFile));
        return response;
    }

    /// <summary>
    /// Single throws if the name is published zero times or more than once, which also checks the
    /// published name is unique.
    /// </summary>
    private static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    private static object Item(List<KeyValuePair<string, object>> item, string name) => item.Single(p => p.Key == name).Value;

    private static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    [Fact]
    public void Host_ListsDesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        var activities = ActivityHost.Activities(typeof(ActivityBase).Assembly).ToList();
        Assert.Equal(new[] { "Create Business Object", "Create Relationship", "Delete Business Object", "Delete Relationship", "Download Attachment",
            "Get Business Object", "Get Relationship", "Monitor Business Object", "Update Business Object", "Upload Attachment" },
            activities.Select(ActivityHost.NameOf).OrderBy(n => n));
        // Both inputs are supplied so that every activity's designer has the values it depends on.
        var inputs = new Dictionary<string, string> { ["Business Object Type"] = "Incident", ["Relationship"] = "Attachments" };
        foreach (var activity in activities)
        {
            var designed = ActivityHost.Design(activity, Settings(), inputs);
            Assert.NotEmpty(designed.Outputs);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, Settings(), inputs, null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void Design_OffersWritableFieldsValueListsAndTypedFilters()
    {
        var create = ActivityHost.Design(typeof(CreateBusinessObject), Settings(), new Dictionary<string, string> { ["Business Object Type"] = "Incident" });
        Assert.Equal(new[] { "Incident", "Computer" }, create.Inputs.Single(i => i.Name == "Business Object Type").Options);
        // Read-only system fields are not offered for create, and Subject is required.
        Assert.DoesNotContain(create.Inputs, i => i.Name == "RecId" || i.Name == "Created");
        Assert.False(create.Inputs.Single(i => i.Name == "Subject").Optional);
        Assert.Equal(new[] { "Logged", "Active", "Resolved", "Closed" }, create.Inputs.Single(i => i.Name == "Status").Options);
        Assert.Equal(new[] { "RecId" }, create.Outputs.Select(o => o.Name));

        var get = ActivityHost.Design(typeof(GetBusinessObject), Settings(), new Dictionary<string, string> { ["Business Object Type"] = "Computer" });
        Assert.Contains(get.Inputs, i => i.Name == "Name" || i.Name == "Order By");
        // Filter relations follow the field type: date fields get date relations, and text fields
        // get the string relation.
        Assert.Equal(FilterDesigner.DateTimeRelations, get.Filters.Single(f => f.Name == "Created").Relations);
        Assert.Equal(FilterDesigner.StringRelation, get.Filters.Single(f => f.Name == "IP Address").Relations);

        var monitor = ActivityHost.Design(typeof(MonitorBusinessObject), Settings(), new Dictionary<string, string>());
        Assert.Equal(new[] { "Incident" }, monitor.Inputs.Single(i => i.Name == "Business Object Type").Options);
    }

    [Fact]
    public void CreateBusinessObject_StoresTypedValues_AndCiTypesGetTheirCiType()
    {
        var response = Run("Create Business Object", new[] { "Business Object Type=Incident", "Subject=Disk full", "Priority=1", "Urgent=true", "Status=Logged" });
        var record = server.Record("incidents", (string)Item(response.Items.Single(), "RecId"));
        Assert.Equal("Disk full", (string)record["Subject"]);
        // Input strings are converted by field type, so Priority is stored as a JSON integer and
        // Urgent as a boolean.
        Assert.Equal(JTokenType.Integer, record["Priority"].Type);
        Assert.True((bool)record["Urgent"]);

        var computer = Run("Create Business Object", new[] { "Business Object Type=Computer", "Name=PC-002", "IP Address=10.0.0.16" });
        var stored = server.Record("ci__computers", (string)Item(computer.Items.Single(), "RecId"));
        // Computer is a CI type, so the stored record gets CIType "Computer" even though no input
        // set it.
        Assert.Equal("Computer", (string)stored["CIType"]);
        Assert.Equal("PC-002", (string)Item(computer.Items.Single(), "Name"));
    }

    [Fact]
    public void UpdateBusinessObject_ChangesOnlyTheInputsGiven_AndNullClearsAField()
    {
        // "$NULL" sends an explicit null. Customer ID is stored as ProfileLink. The unchanged
        // Subject shows that inputs not given are left alone.
        var response = Run("Update Business Object", new[] { "Business Object Type=Incident", "RecId=" + Printer, "Status=Resolved", "Customer ID=$NULL" });
        Assert.Equal(Printer, Published(response, "RecId"));
        var record = server.Record("incidents", Printer);
        Assert.Equal("Resolved", (string)record["Status"]);
        Assert.Equal("Printer offline", (string)record["Subject"]);
        Assert.Equal(JTokenType.Null, record["ProfileLink"].Type);
    }

    [Fact]
    public void GetBusinessObject_FiltersOrdersPagesAndPublishesDates()
    {
        // A third incident. Priority >= 2 and Status != Logged leave two incidents, returned in
        // ascending Subject order.
        Run("Create Business Object", new[] { "Business Object Type=Incident", "Subject=Screen flicker", "Priority=3", "Status=Active" });

        var response = Run("Get Business Object", new[] { "Business Object Type=Incident", "Limit=10", "Order By=Subject", "Descending=false" },
            new IFilterCriteria[] { Filter("Priority", Relation.GreaterThanOrEqualTo, "2"), Filter("Status", Relation.NotEqualTo, "Logged") });
        Assert.Equal(new[] { "Printer offline", "Screen flicker" }, response.Items.Select(i => Item(i, "Subject")));
        Assert.IsType<DateTime>(Item(response.Items[0], "Created"));
        Assert.Equal(2, Published(response, "Object Count"));
        Assert.Equal(2, Published(response, "Total Object Count"));

        var page = Run("Get Business Object", new[] { "Business Object Type=Incident", "Limit=1", "Skip=1", "Order By=Subject" });
        Assert.Equal("Printer offline", Item(page.Items.Single(), "Subject"));
        // Total Object Count counts every match, not just the page: three incidents exist and one
        // is returned.
        Assert.Equal(3, Published(page, "Total Object Count"));

        // Filters are combined with AND, and no incident satisfies both.
        var none = Run("Get Business Object", new[] { "Business Object Type=Incident", "Limit=10" },
            new IFilterCriteria[] { Filter("Urgent", Relation.EqualTo, "true"), Filter("Priority", Relation.LessThan, "3") });
        Assert.Empty(none.Items);
        Assert.Equal(0, Published(none, "Object Count"));
    }

    [Fact]
    public void GetBusinessObject_FiltersOnTextWithAQuote()
    {
        // A single quote in a text value must survive into the OData filter, where string literals
        // write it as two quotes.
        Run("Create Business Object", new[] { "Business Object Type=Incident", "Subject=Dave's printer", "Priority=2", "Status=Active" });
        var response = Run("Get Business Object", new[] { "Business Object Type=Incident", "Limit=10" },
            new IFilterCriteria[] { Filter("Subject", Relation.EqualTo, "Dave's printer") });
        Assert.Equal("Dave's printer", Item(response.Items.Single(), "Subject"));
    }

    [Fact]
    public void DeleteBusinessObject_RemovesTheRecord_AndCiTypesThroughTheirBaseCollection()
    {
        Run("Delete Business Object", new[] { "Business Object Type=Incident", "RecId=" + Mail });
        Assert.Null(server.Record("incidents", Mail));

        Run("Delete Business Object", new[] { "Business Object Type=Computer", "RecId=" + Pc });
        Assert.Null(server.Record("ci__computers", Pc));

        // Deleting an already deleted record fails with Not Found instead of being ignored.
        var error = Assert.Throws<IvantiServiceException>(() => Run("Delete Business Object", new[] { "Business Object Type=Incident", "RecId=" + Mail }));
        Assert.Contains("Not Found", error.Message);
    }

    [Fact]
    public void Relationships_AreCreatedReadAndDeleted()
    {
        // The same inputs create and delete the link. "Configuration Items" is stored as
        // IncidentAssociatesCI.
        var link = new[] { "Business Object Type=Incident", "Relationship=Configuration Items", "RecId=" + Printer, "CI RecId=" + Pc };
        var created = Run("Create Relationship", link);
        Assert.Equal(new[] { Pc }, server.Linked(Printer, "IncidentAssociatesCI"));
        Assert.Equal(Pc, Published(created, "CI RecId"));

        var read = Run("Get Relationship", new[] { "Business Object Type=Incident", "Relationship=Configuration Items", "RecId=" + Printer });
        Assert.Equal(1, Published(read, "Relationship Count"));
        Assert.Equal(Pc, Item(read.Items.Single(), "CI RecId"));

        Run("Delete Relationship", link);
        Assert.Empty(server.Linked(Printer, "IncidentAssociatesCI"));
        var empty = Run("Get Relationship", new[] { "Business Object Type=Incident", "Relationship=Configuration Items", "RecId=" + Printer });
        Assert.Equal(0, Published(empty, "Relationship Count"));

        // Deleting a link that no longer exists throws. An unknown relationship name is refused
        // with a message that names it.
        Assert.Throws<IvantiServiceException>(() => Run("Delete Relationship", link));
        var unknown = Assert.Throws<RunbookException>(() => Run("Get Relationship", new[] { "Business Object Type=Incident", "Relationship=Owners", "RecId=" + Printer }));
        Assert.Contains("Owners", unknown.Message);
    }

    [Fact]
    public void Attachments_AreUploadedLinkedAndDownloaded_WithTheSaveOptions()
    {
        var file = Path.Combine(temp, "report.txt");
        // CRLF content checks that the download writes the bytes back unchanged.
        File.WriteAllText(file, "line one\r\nline two");
        var upload = Run("Upload Attachment", new[] { "Business Object Type=Incident", "RecId=" + Printer, "File Path=" + file });
        var attachmentId = (string)Item(upload.Items.Single(), "Attachment ID");
        Assert.Equal("report.txt", (string)server.Record("attachments", attachmentId)["ATTACHNAME"]);
        Assert.Equal(new[] { attachmentId }, server.Linked(Printer, "IncidentContainsAttachment"));
        Assert.Equal(new[] { attachmentId }, Service().GetIncidentAttachments(Printer).Select(a => (string)a["RecId"]));

        var folder = Path.Combine(temp, "out");
        Directory.CreateDirectory(folder);
        // Each call is a full run against the same folder, so the order matters. Rename picks
        // "report (1).txt" once report.txt exists, Overwrite reuses report.txt, and Ignore returns
        // no path.
        string Download(string option) => (string)Item(Run("Download Attachment",
            new[] { "Attachment ID=" + attachmentId, "Download Folder=" + folder, "If Attachment Exists=" + option }).Items.Single(), "File Path");
        Assert.Equal(Path.Combine(folder, "report.txt"), Download("Rename"));
        Assert.Equal("line one\r\nline two", File.ReadAllText(Path.Combine(folder, "report.txt")));
        Assert.Equal(Path.Combine(folder, "report (1).txt"), Download("Rename"));
        Assert.Equal(Path.Combine(folder, "report.txt"), Download("Overwrite"));
        Assert.Null(Download("Ignore"));

        Assert.Throws<IvantiDomainException>(() => Run("Upload Attachment", new[] { "Business Object Type=Incident", "RecId=" + Printer, "File Path=" + file + ".missing" }));
        Assert.ThrowsAny<Exception>(() => Run("Download Attachment", new[] { "Attachment ID=" + attachmentId, "Download Folder=" + folder + "-missing" }));
    }

    [Fact]
    public void MonitorBusinessObject_ReportsAnIncidentCreatedAfterItStarts()
    {
        string created = null;
        // The 4 s delay puts the creation after the monitor's start. Run returns only once a poll
        // reports the new record, and Join makes created visible before the assertion.
        var creator = new Thread(() =>
        {
            Thread.Sleep(4000);
            created = (string)Service().CreateObject("incidents", new Dictionary<string, object> { ["Subject"] = "New one", ["Priority"] = 1 })["RecId"];
        });
        creator.Start();
        var response = Run("Monitor Business Object", new[] { "Business Object Type=Incident", "Limit=10", "Monitor New=true", "Monitor Updated=false",
            "Monitor Interval (seconds)=15" }, new IFilterCriteria[] { Filter("Priority", Relation.EqualTo, "1") });
        creator.Join();
        Assert.Equal(created, Item(response.Items.Single(), "RecId"));
        Assert.Equal(1, Published(response, "Object Count"));
    }

    [Fact]
    public void Validation_RefusesMissingInputsLimitsAndScopeBeforeAnyCall()
    {
        // Each refusal is expected to happen during validation: a missing required input, Limit
        // above 100, an interval below 15 s, neither New nor Updated, and the tolerance
        // combination.
        Assert.Contains("'Subject' is required", Assert.Throws<RunbookException>(() => Run("Create Business Object", new[] { "Business Object Type=Incident" })).Message);
        Assert.Contains("100", Assert.Throws<RunbookException>(() => Run("Get Business Object", new[] { "Business Object Type=Incident", "Limit=101" })).Message);
        Assert.Contains("15", Assert.Throws<RunbookException>(() => Run("Monitor Business Object", new[] { "Business Object Type=Incident", "Limit=10",
            "Monitor New=true", "Monitor Updated=false", "Monitor Interval (seconds)=5" })).Message);
        Assert.ThrowsAny<Exception>(() => Run("Monitor Business Object", new[] { "Business Object Type=Incident", "Limit=10",
            "Monitor New=false", "Monitor Updated=false", "Monitor Interval (seconds)=15" }));
        Assert.ThrowsAny<Exception>(() => Run("Monitor Business Object", new[] { "Business Object Type=Incident", "Limit=10",
            "Monitor New=true", "Monitor Updated=true", "Monitor Interval (seconds)=15", "Create Tolerance (seconds)=15" }));
        Assert.Contains("'RecId' is required", Assert.Throws<RunbookException>(() => Run("Update Business Object", new[] { "Business Object Type=Incident" })).Message);
    }

    [Fact]
    public void Service_ReportsServerErrorsAndPagesThroughQueries()
    {
        // A wrong key gives Unauthorized and an unknown RecId gives not found.
        var refused = Assert.Throws<IvantiServiceException>(() => Service("wrong").GetObject("incidents", Printer));
        Assert.Contains("Unauthorized", refused.Message);
        Assert.Contains("not found", Assert.Throws<IvantiServiceException>(() => Service().GetObject("incidents", "MISSING")).Message);

        var service = Service();
        // Five new incidents plus the two seeded ones make 7. With Limit 5 and BatchSize 2, paging
        // must stop at 5, for example after pages of 2, 2 and 1.
        for (var i = 0; i < 5; i++) service.CreateObject("incidents", new Dictionary<string, object> { ["Subject"] = "Bulk " + i });
        Assert.Equal(7, service.GetObjects("incidents").Count());
        Assert.Equal(5, service.GetObjects(new GetInfo("incidents") { Limit = 5, BatchSize = 2 }).Count());
        Assert.Empty(service.GetRelations("incidents", "IncidentContainsAttachment", Printer));
    }

    [Fact]
    public void Filters_RenderTheOperatorsAndValueFormsOData()
    {
        var metadata = IvantiMetadata.Create(ConfigFile);
        var incident = metadata.GetBusinessObject("Incident");
        var mapper = new IvantiFilterValueMapper(metadata);
        string Render(string field, IvantiFilter.Operator op, object value) =>
            new IvantiFilter(incident.GetField(field)) { Op = op, Value = mapper.ToIvantiValue(incident.GetField(field), value) }.ToString();

        Assert.Equal("Subject ne 'Disk'", Render("Subject", IvantiFilter.Operator.NotEq, "Disk"));
        Assert.Equal("Urgent eq true", Render("Urgent", IvantiFilter.Operator.Eq, true));
        Assert.Equal("Priority le 2", Render("Priority", IvantiFilter.Operator.Lte, 2));
        // The offset value is written in UTC: 10:00 at +02:00 becomes 08:00Z. The display name
        // Created maps to the field CreatedDateTime.
        Assert.Equal("CreatedDateTime gt 2022-03-22T08:00:00Z",
            Render("Created", IvantiFilter.Operator.Gt, new DateTimeOffset(2022, 3, 22, 10, 0, 0, TimeSpan.FromHours(2))));
        // A filter without an operator cannot be rendered, and "yes" is not accepted as a boolean.
        Assert.Throws<IvantiServiceException>(() => new IvantiFilter(incident.GetField("Subject")).ToString());
        Assert.Throws<IvantiServiceException>(() => mapper.ToIvantiValue(incident.GetField("Urgent"), "yes"));
    }

    [Fact]
    public void Metadata_MergesBaseFieldsInOrder_AndLeavesAbstractTypesOut()
    {
        var metadata = IvantiMetadata.Create(ConfigFile);
        // Abstract types are left out, and the concrete types keep their configuration order.
        Assert.Equal(new[] { "Incident", "Attachment", "Computer" }, metadata.BusinessObjectsConcrete.Select(b => b.DisplayName));
        var computer = metadata.GetBusinessObject("CI__Computer");
        // The base CI fields and Computer's own fields are merged, and the expected list is
        // alphabetical by display name.
        Assert.Equal(new[] { "CI Type", "Created", "IP Address", "Last Modified", "Name", "RecId" }, computer.Fields.Select(f => f.DisplayName));
        Assert.True(computer.IsCi);
        Assert.Equal("Computer", computer.CiType);
        // An unknown type name throws ArgumentException rather than returning null.
        Assert.Throws<ArgumentException>(() => metadata.GetBusinessObject("Problem"));
    }
}
