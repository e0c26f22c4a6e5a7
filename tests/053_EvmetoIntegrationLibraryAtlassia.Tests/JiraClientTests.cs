using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Service;
using Jira.Stub;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Library 053's JiraClient over its RestClient, against the Jira stand-in (REST API v2) started in-process on a free port.
/// </summary>
public class JiraClientTests : IDisposable
{
    /// <summary>
    /// Deployment type "Server" makes watchers and users go by user name.
    /// </summary>
    readonly JiraServer _server = new JiraServer { DeploymentType = "Server" };
    readonly JiraClient _client;

    public JiraClientTests()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        _client = Client(_server.Token);
    }

    public void Dispose() => _server.Stop();

    /// <summary>
    /// The server's token is sent as the password. Passing another token produces a client that the
    /// server refuses.
    /// </summary>
    JiraClient Client(string token) => new JiraClient(new RestClient(new JiraConfiguration
    {
        WebServiceUrl = _server.BaseUrl + "/rest/api/2", UserName = _server.User, Password = token
    }));

    // Create metadata read page by page (server paging), then an issue made from it, edited, searched and deleted.
    [Fact]
    public void IssueLifecycleFromCreateMetadata()
    {
        // A page size of 4 spreads the create metadata over several pages. customfield_10020 is
        // found only if every page is read.
        _server.PageSize = 4;
        var fields = _client.GetCreateFieldMeta("DEMO", "Bug").ToDictionary(f => f.Id);
        Assert.Equal("10002", _client.GetIssueTypeId("DEMO", "Bug"));
        Assert.Contains("customfield_10020", fields.Keys);

        // Project, issue type and priority are given by name, not by id or key. The field metadata
        // is what the request factory builds the request from.
        var values = new Dictionary<string, object> { ["summary"] = "Printer", ["project"] = "Demo", ["issuetype"] = "Bug", ["priority"] = "High" };
        var key = (string)_client.CreateIssue(RequestFactory.BuildCreateOrEditIssueRequest(values, fields, DeploymentType.Server))["key"];
        _client.UpdateIssue(key, RequestFactory.BuildCreateOrEditIssueRequest(new Dictionary<string, object> { ["summary"] = "Printer fixed" }, fields, DeploymentType.Server));
        var found = _client.GetIssues(RequestFactory.BuildGetIssueRequest("project = DEMO AND summary ~ \"fixed\"", 0, 10));

        Assert.Equal(("Printer fixed", "High", "Bug"), ((string)found.Issues.Single().Fields["summary"], (string)found.Issues.Single().Fields["priority"]["name"],
            (string)_client.GetIssue(key)["fields"]["issuetype"]["name"]));
        var psObjects = found.ToPsObjectList(_client.GetFields(), DeploymentType.Server);
        Assert.Single(psObjects);
        _client.DeleteIssue(key, false);
        Assert.Null(_server.Issue(key));
    }

    // A due date and a work log start sent from a machine with Thai regional settings (Buddhist calendar).
    [Fact]
    public void DatesUnderThaiCulture()
    {
        var key = _server.AddIssue("Build");
        var fields = _client.GetCreateFieldMeta("DEMO", "Task").ToDictionary(f => f.Id);
        // The Thai culture counts years in the Buddhist era: 2026 is 2569. The due date and work
        // log start must still reach the server in Gregorian form.
        var start = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Local);
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            _client.UpdateIssue(key, RequestFactory.BuildCreateOrEditIssueRequest(new Dictionary<string, object> { ["duedate"] = "2026-12-24" }, fields, DeploymentType.Server));
            _client.AddWorkLog(key, "leave", null, RequestFactory.BuildWorkLogRequest(start, TimeSpan.FromHours(2), "Coding", null));
        }
        finally
        {
            // The culture is restored even on failure, so later tests run under the original one.
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal("2026-12-24", (string)_server.Issue(key)["fields"]["duedate"]);
        // Both sides are compared in UTC, whatever offset the server returns.
        Assert.Equal(start.ToUniversalTime(), ((DateTime)_server.Issue(key)["fields"]["worklog"]["worklogs"].Single()["started"]).ToUniversalTime());
    }

    // Comments, work logs with the estimate moved as asked, watchers by user name (server), transitions.
    [Fact]
    public void CommentsWorklogsWatchersAndTransitions()
    {
        var key = _server.AddIssue("Build", fields: new JObject { ["timetracking"] = new JObject { ["remainingEstimate"] = "1d" } });

        var comment = _client.AddComment(key, RequestFactory.BuildAddCommentRequest("First", null));
        _client.UpdateComment(key, (string)comment["id"], RequestFactory.BuildAddCommentRequest("Edited", null));
        // "manual" reduces the remaining estimate by the given amount: 1d (8h) less 3h leaves 5h,
        // independent of the 2h logged.
        var log = _client.AddWorkLog(key, "manual", "3h", RequestFactory.BuildWorkLogRequest(DateTime.UtcNow, TimeSpan.FromHours(2), "Coding", null));
        _client.AddWatcher(key, "mia");
        _client.DeleteWatcher(key, "mia");
        var transition = _client.GetTransitions(key).Single(t => t.Name == "Done");
        _client.TransitionIssue(key, RequestFactory.BuildTransitionIssueRequest(transition.Id, null, null, new Dictionary<string, object>(), new Dictionary<string, FieldMeta>(), DeploymentType.Server));

        Assert.Equal("Edited", (string)_client.GetComments(key)["comments"].Single()["body"]);
        Assert.Equal(("2h", "5h"), ((string)log["timeSpent"], (string)_server.Issue(key)["fields"]["timetracking"]["remainingEstimate"]));
        // "new" sets the remaining estimate to the given value, 30m, when the log is deleted.
        _client.DeleteWorkLog(key, (string)log["id"], "new", "30m");
        Assert.Equal(("30m", 0), ((string)_server.Issue(key)["fields"]["timetracking"]["remainingEstimate"], (int)_client.GetWorkLogs(key)["total"]));
        Assert.Equal((0, "Done"), ((int)_client.GetWatchers(key)["watchCount"], (string)_client.GetIssue(key)["fields"]["status"]["name"]));
    }

    // Attachments uploaded within the server's limit, downloaded into a folder by their name, deleted.
    [Fact]
    public void AttachmentsUploadAndDownload()
    {
        var key = _server.AddIssue("Printer");
        // A fresh folder per run, so an earlier download cannot satisfy the read.
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        var attachment = _client.UploadAttachment(key, new byte[] { 1, 2, 3 }, "log.bin").Single();
        _client.DownloadAttachment((string)attachment["id"], folder);

        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, "log.bin")));
        _client.DeleteAttachment((string)attachment["id"]);
        Assert.Empty(_client.GetIssue(key)["fields"]["attachment"]);
        Directory.Delete(folder, true);
    }

    // Metadata lists and users; the server's error messages come back in the exception.
    [Fact]
    public void MetadataUsersAndErrors()
    {
        Assert.Equal("DEMO", _client.GetProjectKey("Demo"));
        Assert.Equal(new[] { "High", "Medium", "Low" }, _client.GetPriorities().Select(p => p.Name));
        Assert.Equal(new[] { "Administrators", "Developers" }, _client.GetProjectRoles("DEMO"));
        Assert.Equal(new[] { "admin@example.com", "mia" }.Select(n => n.Split('@')[0]), _client.GetAssignableUsersByProjectKey("DEMO", 10));
        // Field names containing spaces are offered quoted, as a JQL clause needs them.
        Assert.Contains(_client.AutoCompleteData(), a => a.Value == "\"Story Points\"");
        Assert.Equal(DeploymentType.Server, _client.GetDeploymentType());

        var error = Assert.Throws<ApplicationException>(() => _client.GetIssue("DEMO-99"));
        Assert.Contains("Issue does not exist", error.Message);
        // With a wrong token any exception type is accepted.
        Assert.ThrowsAny<Exception>(() => Client("wrong").GetProjects());
    }
}
