using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Evmeto.IntegrationPack.Atlassian.Jira.Activities;
using Jira.Stub;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Xunit;

/// <summary>
/// Pack 009's activities as the Orchestrator host designs and runs them (the pack checks no licence), against the Jira
/// stand-in (REST API v2, a server deployment) started in-process on a free 127.0.0.1 port.
/// </summary>
public class JiraPackTests : IDisposable
{
    /// <summary>
    /// This value is passed unchanged wherever an activity takes a project.
    /// </summary>
    const string Project = "Demo - DEMO";
    readonly JiraServer _server = new JiraServer { DeploymentType = "Server" };
    readonly Dictionary<string, string> _settings;

    public JiraPackTests()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        _settings = new Dictionary<string, string> { ["Server URL"] = _server.BaseUrl + "/rest/api/2", ["User Name"] = _server.User, ["Password"] = _server.Token };
    }

    public void Dispose() => _server.Stop();

    static Type Activity(string name) => ActivityHost.Find(typeof(JiraActivityBase).Assembly, name);

    ActivityResponse Run(string activity, params string[] inputs) => Run(activity, inputs, null);

    /// <summary>
    /// Only the first '=' splits an input, so values may contain '='. A repeated input name throws
    /// in ToDictionary.
    /// </summary>
    ActivityResponse Run(string activity, string[] inputs, IFilterCriteria[] filters) =>
        ActivityHost.Run(Activity(activity), _settings, inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);

    /// <summary>
    /// A key that was not published reads as null, the same as a key published with null.
    /// </summary>
    static object Published(ActivityResponse response, string name) => response.Published.FirstOrDefault(p => p.Key == name).Value;

    static IEnumerable<object> Items(ActivityResponse response, string name) => response.Items.Select(i => i.FirstOrDefault(p => p.Key == name).Value);

    /// <summary>
    /// A deleted issue yields null here instead of throwing.
    /// </summary>
    JToken Stored(string key, string field) => _server.Issue(key)?["fields"][field];

    // Create Issue: the inputs designed from the create metadata are sent as the issue's fields.
    [Fact]
    public void CreateIssueSendsDesignedFields()
    {
        var response = Run("Create Issue", "Project=" + Project, "Issue Type=Bug", "Summary=Printer jam", "Priority=High", "Team=Blue", "Story Points=5", "Labels=hw,floor2");

        var key = (string)Published(response, "Issue Key");
        // Team goes as an option value and Story Points as a number: 5 reads back as 5.0.
        Assert.Equal(("Bug", "High", "Blue", 5.0), ((string)Stored(key, "issuetype")["name"], (string)Stored(key, "priority")["name"],
            (string)Stored(key, "customfield_10020")["value"], (double)Stored(key, "customfield_10010")));
        // A comma-separated input becomes a label array.
        Assert.Equal(new[] { "hw", "floor2" }, Stored(key, "labels").Values<string>());
    }

    // Create Issue (Custom) and Update Issue (Custom): the inputs come from the field file of the connection.
    [Fact]
    public void CustomActivitiesReadTheFieldFile()
    {
        _settings["Custom Configuration File"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Jira.CustomFields.json");
        var design = ActivityHost.Design(Activity("Create Issue (Custom)"), _settings, new Dictionary<string, string>());
        Assert.Contains(design.Inputs, i => i.Name == "Priority" && i.Optional);

        var key = (string)Published(Run("Create Issue (Custom)", "Project=" + Project, "Issue Type=Task", "Summary=Printer", "Priority=Low"), "Issue Key");
        // Only Summary is given, so the priority set at creation must remain.
        Run("Update Issue (Custom)", "Project=" + Project, "Issue Type=Task", "Issue Id=" + key, "Summary=Printer fixed");

        Assert.Equal(("Printer fixed", "Low"), ((string)Stored(key, "summary"), (string)Stored(key, "priority")["name"]));
        _settings["Custom Configuration File"] = "no-such-file.json";
        Assert.Contains("not found", Assert.ThrowsAny<Exception>(() => ActivityHost.Design(Activity("Create Issue (Custom)"), _settings, new Dictionary<string, string>())).Message);
    }

    // Get Issue: the filters become JQL; the issue found is published with its fields by name. Delete Issue removes it.
    [Fact]
    public void GetIssueByFiltersAndDeleteIssue()
    {
        // The quotes in the summary must survive the JQL built from the filters.
        var key = _server.AddIssue("Printer \"A\" jam", fields: new JObject { ["customfield_10010"] = 3 });
        _server.AddIssue("Scanner down");

        var response = Run("Get Issue", new string[0], new IFilterCriteria[] { new FilterCriteria("Summary", Relation.Contains, "Printer"), new FilterCriteria("Story Points", Relation.IsBefore, "5") });
        // Story Points 3 is before 5 and Scanner does not contain "Printer", so exactly one issue
        // matches.
        Assert.Equal((key, "Printer \"A\" jam", 1), (Published(response, "Issue Key"), Published(response, "Summary"), Published(response, "Count")));

        Run("Delete Issue", "Issue Id=" + key, "Delete Subtasks=false");
        Assert.Null(_server.Issue(key));
    }

    // Add, Update, Get and Delete Comment.
    [Fact]
    public void CommentLifecycle()
    {
        var key = _server.AddIssue("Printer");

        var id = (string)Published(Run("Add Comment", "Project=" + Project, "Issue Id=" + key, "Comment=First", "Viewable By=Developers"), "Comment Id");
        Assert.Equal("Developers", (string)Stored(key, "comment")["comments"][0]["visibility"]["value"]);
        Run("Update Comment", "Project=" + Project, "Issue Id=" + key, "Comment Id=" + id, "Comment=Edited", "Viewable By=All Users");
        var listed = Run("Get Comment", "Project=" + Project, "Issue Id=" + key);

        // "All Users" clears the visibility restriction.
        Assert.Equal(("Edited", null), ((string)Stored(key, "comment")["comments"][0]["body"], (string)Stored(key, "comment")["comments"][0]["visibility"]["value"]));
        Assert.Equal(new object[] { id }, Items(listed, "Comment Id"));
        Run("Delete Comment", "Project=" + Project, "Issue Id=" + key, "Comment Id=" + id);
        Assert.Empty(Stored(key, "comment")["comments"]);
    }

    // Add, Update, Get and Delete Work Log, each moving the remaining estimate as chosen.
    [Fact]
    public void WorkLogLifecycleMovesTheEstimate()
    {
        var key = _server.AddIssue("Build", fields: new JObject { ["timetracking"] = new JObject { ["originalEstimate"] = "1d", ["remainingEstimate"] = "1d" } });
        string Remaining() => (string)Stored(key, "timetracking")["remainingEstimate"];

        var id = (string)Published(Run("Add Work Log", "Project=" + Project, "Issue Id=" + key, "Time Spent=2h", "Date Started=2026-12-01 10:00", "Work Description=Coding", "Remaining Estimate=Reduce by", "Reduce by Value=3h"), "Work Log Id");
        // Counting 1d as 8h, reducing by 3h (not by the 2h spent) leaves 5h.
        Assert.Equal("5h", Remaining());
        Run("Update Work Log", "Project=" + Project, "Issue Id=" + key, "Work Log Id=" + id, "Time Spent=3h", "Date Started=2026-12-01 10:00", "Remaining Estimate=Set to", "Set to Value=4h");
        Assert.Equal("4h", Remaining());
        Assert.Equal(new object[] { id }, Items(Run("Get Work Log", "Project=" + Project, "Issue Id=" + key), "Work Log Id"));

        Run("Delete Work Log", "Project=" + Project, "Issue Id=" + key, "Work Log Id=" + id, "Adjust Estimate=Increase by", "Increase By Value=1h");
        // Deleting with "Increase by" 1h takes the estimate from 4h to 5h.
        Assert.Equal("5h", Remaining());
        // "Set to" without its value fails, and the error names the missing input.
        Assert.Contains("Set to Value", Assert.ThrowsAny<Exception>(() => Run("Delete Work Log", "Project=" + Project, "Issue Id=" + key, "Work Log Id=1", "Adjust Estimate=Set to")).Message);
    }

    // Add and Update Work Log on a runbook server with Thai regional settings (Buddhist calendar).
    [Fact]
    public void WorkLogUnderThaiCulture()
    {
        var key = _server.AddIssue("Build");
        var culture = CultureInfo.CurrentCulture;
        // The Buddhist calendar changes how the year is shown. The culture is restored in finally
        // so other tests are not affected.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            var id = (string)Published(Run("Add Work Log", "Project=" + Project, "Issue Id=" + key, "Time Spent=2h", "Date Started=2026-12-01 10:00", "Remaining Estimate=Use existing estimate"), "Work Log Id");
            Run("Update Work Log", "Project=" + Project, "Issue Id=" + key, "Work Log Id=" + id, "Time Spent=3h", "Date Started=2026-12-01 10:00", "Remaining Estimate=Use existing estimate");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // The update replaced the logged time rather than adding a second entry.
        Assert.Equal("3h", (string)Stored(key, "worklog")["worklogs"].Single()["timeSpent"]);
    }

    // An author whose email address is hidden: comments, work logs and attachments are still published, without the address.
    [Fact]
    public void AuthorWithHiddenEmailAddress()
    {
        _server.HideEmailAddress();
        var key = _server.AddIssue("Printer");
        var file = Path.GetTempFileName();

        var comment = Run("Add Comment", "Project=" + Project, "Issue Id=" + key, "Comment=First", "Viewable By=All Users");
        var updated = Run("Update Comment", "Project=" + Project, "Issue Id=" + key, "Comment Id=" + Published(comment, "Comment Id"), "Comment=Edited", "Viewable By=All Users");
        var log = Run("Add Work Log", "Project=" + Project, "Issue Id=" + key, "Time Spent=2h", "Date Started=2026-12-01 10:00", "Remaining Estimate=Use existing estimate");
        var logUpdated = Run("Update Work Log", "Project=" + Project, "Issue Id=" + key, "Work Log Id=" + Published(log, "Work Log Id"), "Time Spent=3h", "Date Started=2026-12-01 10:00", "Remaining Estimate=Use existing estimate");
        var upload = Run("Upload Attachment", "Issue Id=" + key, "Attachments=" + file);
        File.Delete(file);

        foreach (var response in new[] { comment, updated, log, logUpdated, upload })
        {
            // The key must be published with a null value; a missing key would fail this check.
            Assert.Contains(new KeyValuePair<string, object>("Author Email Address", null), response.Published);
        }
    }

    // Add, Get and Delete Watcher (by user name on a server), and Get User of a project.
    [Fact]
    public void WatchersAndUsers()
    {
        var key = _server.AddIssue("Printer");

        // On a server deployment the watcher is given by user name.
        Run("Add Watcher", "Issue Id=" + key, "Watcher=mia");
        Assert.Equal(new object[] { "Mia Krystof" }, Items(Run("Get Watcher", "Issue Id=" + key), "Watcher Display Name"));
        Run("Delete Watcher", "Issue Id=" + key, "Watcher=mia");

        Assert.Empty(Stored(key, "watches")["watchers"]);
        Assert.Contains("Mia Krystof", Items(Run("Get User", "Project=" + Project), "Display Name"));
    }

    // Upload, Get, Download and Delete Attachment.
    [Fact]
    public void AttachmentLifecycle()
    {
        var key = _server.AddIssue("Printer");
        // A unique folder keeps parallel or repeated runs apart.
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        var file = Path.Combine(folder, "log.txt");
        File.WriteAllText(file, "paper jam");

        var id = (string)Published(Run("Upload Attachment", "Issue Id=" + key, "Attachments=" + file), "Attachment Id");
        Assert.Equal(new object[] { "log.txt" }, Items(Run("Get Attachment", "Issue Id=" + key), "Filename"));
        // The "out" folder is not created here, so the download has to create it.
        Run("Download Attachment", "Attachment Id=" + id, "Destination Folder=" + Path.Combine(folder, "out"));
        Assert.Equal("paper jam", File.ReadAllText(Path.Combine(folder, "out", "log.txt")));

        Run("Delete Attachment", "Attachment Id=" + id);
        Assert.Empty(Stored(key, "attachment"));
        Directory.Delete(folder, true);
    }

    // Get Transition lists what the issue can take; Transition Issue takes one by name with a comment.
    [Fact]
    public void TransitionIssueByName()
    {
        var key = _server.AddIssue("Deploy");

        var transitions = Items(Run("Get Transition", "Issue Id=" + key), "Transition Name");
        // Transitions are listed before the issue moves, so both are offered.
        Run("Transition Issue", "Project=" + Project, "Issue Type=Task", "Issue Id=" + key, "Transition Name=Done", "Transition Comment=Shipped");

        Assert.Equal(new object[] { "Start Progress", "Done" }, transitions);
        Assert.Equal(("Done", "Shipped"), ((string)Stored(key, "status")["name"], (string)Stored(key, "comment")["comments"][0]["body"]));
    }

    // Every activity designs against the stand-in; a wrong password ends the run in the server's refusal.
    [Fact]
    public void EveryActivityDesignsAndBadCredentialsAreRefused()
    {
        var activities = ActivityHost.Activities(typeof(JiraActivityBase).Assembly).ToList();
        // The custom activities cannot design without the field file.
        _settings["Custom Configuration File"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Jira.CustomFields.json");
        foreach (var activity in activities)
        {
            Assert.NotNull(ActivityHost.Design(activity, _settings, new Dictionary<string, string> { ["Project"] = Project, ["Issue Type"] = "Task" }));
        }

        _settings["Password"] = "wrong";
        // The count pins the number of activities the pack exposes.
        Assert.Equal(24, activities.Count);
        Assert.ThrowsAny<Exception>(() => Run("Get Watcher", "Issue Id=DEMO-1"));
    }
}
