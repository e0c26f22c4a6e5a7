using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>Runs each command as MicrosoftTfsActivityBase.Execute joins it behind the licence check, on a fresh in-memory server.</summary>
public class AzureDevOpsJobTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test has its own client. The Guid keeps each
    /// address distinct.
    /// </summary>
    private readonly TfsClient client = new TfsClient(new Uri("http://localhost/tfs-" + Guid.NewGuid()), "ada", "pw", null, false, "Windows Authentication", null, false);

    private ActivityResponse Run(CommandBase command, Dictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        var response = new ActivityResponse();
        command.Execute(new ExecuteContext(client, new ActivityRequest(inputs, filters), response));
        return response;
    }

    /// <summary>
    /// Splits at the first '=', so a value may itself contain '='. An entry without '=' throws, and
    /// so does a repeated key.
    /// </summary>
    private static Dictionary<string, string> In(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    /// <summary>
    /// Last means that when a name is published more than once, the latest value wins. A missing
    /// name throws.
    /// </summary>
    private static object Value(ActivityResponse response, string name) => response.Published.Last(p => p.Key == name).Value;

    /// <summary>
    /// Extra pairs must not repeat Collection, Project, Work Item Type or Title, or the dictionary
    /// build throws.
    /// </summary>
    private int Create(string title, params string[] more) =>
        (int)Value(Run(new CreateWorkItemCommand(), In(new[] { "Collection=DefaultCollection", "Project=Evmeto", "Work Item Type=Bug", "Title=" + title }.Concat(more).ToArray())), "Work Item Id");

    [Fact]
    public void CreateWorkItem_SavesFieldsAreaAndIteration()
    {
        // Due Date is given as text but read back as a DateTime. Created By comes from the user
        // name passed to the client.
        var id = Create("Login fails", "Priority=2", "Area=Evmeto\\Api\\Gateway", "Iteration Path=Evmeto\\Sprint 2", "Due Date=2026-12-24");
        var item = client.GetWorkItemById("DefaultCollection", id);
        Assert.Equal("Login fails", item["Title"]);
        Assert.Equal(2, item["Priority"]);
        Assert.Equal("Evmeto\\Api\\Gateway", item.AreaPath);
        Assert.Equal("Evmeto\\Sprint 2", item.IterationPath);
        Assert.Equal(new DateTime(2026, 12, 24), item["Due Date"]);
        Assert.Equal("ada", item["Created By"]);
    }

    [Fact]
    public void CreateWorkItem_RefusesValueOutsideAllowedList()
    {
        var e = Assert.Throws<ApplicationException>(() => Create("x", "State=Done"));
        // The refusal lists the allowed values quoted and comma-separated, in this order.
        Assert.Contains("\"New\",\"Active\",\"Resolved\",\"Closed\"", e.Message);
    }

    [Fact]
    public void CreateWorkItem_RefusesReadOnlyFieldAndUnknownPath()
    {
        Assert.Contains("not editable", Assert.Throws<ApplicationException>(() => Create("x", "Created By=eve")).Message);
        // The Area refusal is matched exactly, not just by a fragment.
        Assert.Equal("Specified Area path not found", Assert.Throws<ApplicationException>(() => Create("x", "Area=Evmeto\\Nowhere")).Message);
    }

    [Fact]
    public void CreateWorkItemCustom_CreatesFromInputs()
    {
        // Each value is converted by field type, so "1.5" becomes a double and "true" becomes a
        // bool.
        var response = Run(new CreateWorkItemCustomCommand(), In("Collection=DefaultCollection", "Project=Evmeto", "Work Item Type=Task", "Title=Patch", "Remaining Work=1.5", "Blocked=true"));
        var item = client.GetWorkItemById("DefaultCollection", (int)Value(response, "Work Item Id"));
        Assert.Equal("Task", item["Work Item Type"]);
        Assert.Equal(1.5, item["Remaining Work"]);
        Assert.Equal(true, item["Blocked"]);
    }

    [Fact]
    public void UpdateWorkItem_ChangesOnlyGivenFields()
    {
        var id = Create("Old", "Priority=3");
        // Update takes "Area Path", where Create takes "Area". Fields not named here keep their
        // values.
        Run(new UpdateWorkItemCommand(), In("Collection=DefaultCollection", "Project=Evmeto", "Work Item Type=Bug", "Work Item Id=" + id, "State=Active", "Area Path=Evmeto\\Web"));
        var item = client.GetWorkItemById("DefaultCollection", id);
        Assert.Equal("Active", item["State"]);
        Assert.Equal("Old", item["Title"]);
        Assert.Equal(3, item["Priority"]);
        Assert.Equal("Evmeto\\Web", item.AreaPath);
    }

    [Fact]
    public void UpdateWorkItemCustom_UpdatesById()
    {
        var id = Create("Old");
        Run(new UpdateWorkItemCustomCommand(), In("Collection=DefaultCollection", "Project=Evmeto", "Work Item Type=Bug", "Work Item Id=" + id, "Title=New"));
        Assert.Equal("New", client.GetWorkItemById("DefaultCollection", id)["Title"]);
    }

    [Fact]
    public void GetWorkItem_FiltersWithWiqlAndPublishesFieldsInLine()
    {
        Create("Alpha", "Priority=1");
        var beta = Create("Beta", "Priority=3");
        Create("Gamma", "Priority=4");
        // The filters are joined with AND. Priority >= 3 keeps Beta and Gamma, and "does not
        // contain mm" then drops Gamma.
        var response = Run(new GetWorkItemCommand(), In("Collection=DefaultCollection"),
            new FilterCriteria("Priority", Relation.GreaterThanOrEqualTo, "3"), new FilterCriteria("Title", Relation.DoesNotContain, "mm"));
        Assert.Equal(1, Value(response, "Count"));
        // The id is published as text, either as a single value or as a list, so both shapes are
        // accepted.
        Assert.Equal(beta.ToString(), Value(response, "Work Item Id") is IEnumerable<object> ids ? ids.Single() : Value(response, "Work Item Id"));
    }

    [Fact]
    public void GetWorkItem_DateFilterAfterIsStrict()
    {
        Create("Early", "Due Date=2026-12-01");
        Create("Late", "Due Date=2026-12-20");
        // After is strict, so the item due on the boundary date is not counted.
        var response = Run(new GetWorkItemCommand(), In("Collection=DefaultCollection"), new FilterCriteria("Due Date", Relation.After, "2026-12-01"));
        Assert.Equal(1, Value(response, "Count"));
    }

    [Fact]
    public void GetWorkItem_RejectsTextForNumericFilter()
    {
        var e = Assert.Throws<ApplicationException>(() => Run(new GetWorkItemCommand(), In("Collection=DefaultCollection"), new FilterCriteria("Work Item Id", Relation.EqualTo, "one")));
        Assert.Contains("expecting numeric value", e.Message);
    }

    [Fact]
    public void DeleteWorkItem_RemovesIt()
    {
        var id = Create("Gone");
        Run(new DeleteWorkItemCommand(), In("Collection=DefaultCollection", "Work Item Id=" + id));
        Assert.ThrowsAny<Exception>(() => client.GetWorkItemById("DefaultCollection", id));
    }

    [Fact]
    public void MonitorWorkItem_PublishesNewItemsOnce()
    {
        var id = Create("Watched");
        // A polling interval of 0 means no wait. The second run reports only the item created
        // since the first, so an item already published is not reported again.
        var first = Run(new MonitorWorkItemCommand(), In("Collection=DefaultCollection", "Monitor Type=New", "Polling Interval=0"));
        Assert.Equal(1, Value(first, "Count"));
        var next = Create("Next");
        var second = Run(new MonitorWorkItemCommand(), In("Collection=DefaultCollection", "Monitor Type=New", "Polling Interval=0"));
        Assert.Equal(1, Value(second, "Count"));
        Assert.NotEqual(id, next);
    }

    [Fact]
    public void Attachments_AddGetSaveDelete()
    {
        var id = Create("With file");
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, "log.txt");
        File.WriteAllText(file, "trace");

        var added = Run(new AddAttachmentCommand(), In("Collection=DefaultCollection", "Work Item Id=" + id, "File Path=" + file, "Comment=first"));
        var attachmentId = Value(added, "Attachment Id").ToString();

        var got = Run(new GetAttachmentsCommand(), In("Collection=DefaultCollection", "Work Item Id=" + id));
        Assert.Equal(1, Value(got, "Count"));

        // log.txt already exists in the target folder, so Rename writes "log (1).txt". Ignore then
        // returns the existing file's path.
        var save = In("Collection=DefaultCollection", "Work Item Id=" + id, "Attachment Id=" + attachmentId, "Folder Path=" + dir, "If Attachment Exists=Rename");
        var saved = (string)Value(Run(new SaveAttachmentCommand(), save), "File Path");
        Assert.Equal(Path.Combine(dir, "log (1).txt"), saved);
        Assert.Equal("trace", File.ReadAllText(saved));
        save["If Attachment Exists"] = "Ignore";
        Assert.Equal(file, Value(Run(new SaveAttachmentCommand(), save), "File Path"));

        Run(new DeleteAttachmentCommand(), In("Collection=DefaultCollection", "Work Item Id=" + id, "Attachment Id=" + attachmentId));
        Assert.Empty(client.GetAttachments("DefaultCollection", id));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void GetProject_PublishesTreesDepthFirst()
    {
        var response = Run(new GetProjectCommand(), In("Collection=DefaultCollection"));
        Assert.Equal(1, Value(response, "Count"));
        var project = response.Items.Single().ToDictionary(p => p.Key, p => p.Value);
        // Areas are flattened depth-first and joined with ';'. Each child follows its parent, so
        // Gateway comes straight after Api.
        Assert.Equal("Evmeto;Evmeto\\Web;Evmeto\\Api;Evmeto\\Api\\Gateway", project["Areas"]);
        Assert.Equal("Bug;Task;User Story", project["Work Item Types"]);
    }

    [Fact]
    public void Connection_ThatValidatesCertificates_AfterOneThatSkipped_NoLongerAcceptsAny()
    {
        // ServerCertificateValidationCallback is process-wide. A connection that skips validation
        // installs one, and a later validating connection must clear it, or the skip would carry
        // over to every connection.
        TfsClient Connect(bool skip) => new TfsClient(new Uri("https://localhost/tfs-" + Guid.NewGuid()), "ada", "pw", null, skip, "Windows Authentication", null, false);
        Connect(true);
        Assert.NotNull(System.Net.ServicePointManager.ServerCertificateValidationCallback);
        Connect(false);
        Assert.Null(System.Net.ServicePointManager.ServerCertificateValidationCallback);
    }
}
