/*
 * Runs the Jira module's cmdlets and designer activities against a JiraServer started in this
 * process. The constructor finds a free loopback port, starts the server on it and builds one
 * version 3 DomainMapper; xUnit makes a new instance for each test, so each test gets its own
 * server and mapper, and Dispose releases both. Most tests go through Run, which builds a cmdlet
 * by reflection and calls its DoProcessRecord with a mapper, so the licence check is not reached.
 * Stored then reads the server's own issue JSON to check what was sent. The licence and designer
 * tests instead use CmdletHost.Invoke and DesignerHost, which do reach the licence check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmeto.Atlassian.Jira.Commands;
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Internal;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Exception;
using Jira.Stub;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>
/// Module 013 on library 014 behind the licence check, against the Jira stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class JiraModuleTests : IDisposable
{
    /// <summary>
    /// The assembly that holds the cmdlets; CmdletHost.Find and Designer.Gateway look cmdlet types
    /// and activities up in it.
    /// </summary>
    static readonly Assembly Module = typeof(JiraCommandBase).Assembly;
    readonly JiraServer _server = new JiraServer();
    readonly DomainMapper _mapper;

    public JiraModuleTests()
    {
        // Binding port 0 makes the system pick a free port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // The listener is released before the server starts so that the server can bind the same
        // port.
        listener.Stop();
        _server.Start(port);
        // The mapper used by the Run overload that takes no mapper; tests that need another API
        // version or token build their own.
        _mapper = new DomainMapper(Config(3));
    }

    public void Dispose()
    {
        _mapper.Dispose();
        _server.Stop();
    }

    /// <summary>
    /// The version becomes the last part of the REST path, so Config(2) targets /rest/api/2. A
    /// token, when given, replaces the server's real one; FailuresAreTranslated passes "wrong" to
    /// get a refusal.
    /// </summary>
    JiraConfiguration Config(int version, string token = null) => new JiraConfiguration
    {
        WebServiceUrl = $"{_server.BaseUrl}/rest/api/{version}", UserName = _server.User, Password = token ?? _server.Token
    };

    /// <summary>
    /// The connection keys the cmdlets read, with no LicenseKey. Each read builds a new dictionary,
    /// so a caller can copy it into a Hashtable and add a licence without touching other tests.
    /// </summary>
    Dictionary<string, string> Connection => new Dictionary<string, string>
    {
        ["JiraWebServiceUrl"] = $"{_server.BaseUrl}/rest/api/3", ["Username"] = _server.User, ["ApiToken"] = _server.Token
    };

    // The cmdlet named, with these parameters, run from right after its licence check as ProcessRecord() hands on.
    List<object> Run(string cmdlet, string parameterSet, params object[] pairs) => Run(_mapper, cmdlet, parameterSet, pairs);

    /// <summary>
    /// The pairs alternate a property name and its value, for example "IssueKey", new[] { key }.
    /// Each name must be a public property of the cmdlet type, and each value is converted to that
    /// property's type before it is set.
    /// </summary>
    static List<object> Run(DomainMapper mapper, string cmdlet, string parameterSet, params object[] pairs)
    {
        var type = CmdletHost.Find(Module, cmdlet);
        var command = (JiraCommandBase)Activator.CreateInstance(type);
        for (var i = 0; i < pairs.Length; i += 2)
        {
            var property = type.GetProperty((string)pairs[i]);
            property.SetValue(command, CmdletHost.ConvertTo(pairs[i + 1], property.PropertyType));
        }

        // CommandResult becomes the cmdlet's runtime, so what the cmdlet writes is collected in
        // Output and returned.
        var result = new CommandResult();
        command.CommandRuntime = result;
        // No binder runs here, so the parameter set is set by hand; null is passed for cmdlets the
        // tests run without one.
        command.ParameterSetName = parameterSet;
        try
        {
            // DoProcessRecord is non-public and takes the mapper as its only argument, which is
            // why it is found and called through reflection.
            type.GetMethod("DoProcessRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, new object[] { mapper });
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps whatever the method throws in TargetInvocationException. Rethrowing
            // the inner exception lets Assert.Throws see the library's own exception type.
            throw e.InnerException;
        }

        return result.Output;
    }

    /// <summary>
    /// AsPSObject wraps any object, so both PSObject output and plain objects are read by property
    /// name. A missing property gives null, not an exception.
    /// </summary>
    static object Get(object record, string name) => PSObject.AsPSObject(record).Properties[name]?.Value;

    /// <summary>
    /// An anonymous object with id, op and value, wrapped as a PSObject, which is the shape the
    /// Filters parameter is given here.
    /// </summary>
    static PSObject Filter(string id, string op, object value) => new PSObject(new { id, op, value });

    /// <summary>
    /// Because of the null-conditional operator, the whole chain gives null when the server has no
    /// issue under that key.
    /// </summary>
    JToken Stored(string key, string field) => _server.Issue(key)?["fields"][field];

    // New-JiraIssue: the values mapped by the create metadata (option, number, array, date, document text) and sent.
    [Fact]
    public void NewIssueSendsMappedValues()
    {
        // The issue type is given in lower case, yet the assertions expect the stored name "Bug".
        // The text "5" is expected back as the number 5.0, "Blue" as an option's value, and the
        // description as document text.
        var key = (string)Assert.Single(Run("New-JiraIssue", null, "ProjectKey", "DEMO", "IssueType", "bug", "Values", new Hashtable
        {
            ["summary"] = "Printer jam", ["description"] = "Paper stuck", ["priority"] = "High", ["labels"] = new[] { "hw", "floor2" },
            ["customfield_10010"] = "5", ["customfield_10020"] = "Blue", ["duedate"] = new DateTime(2026, 1, 31)
        }));

        Assert.Equal(("Bug", "High", "Blue", 5.0, "2026-01-31"), ((string)Stored(key, "issuetype")["name"], (string)Stored(key, "priority")["name"],
            (string)Stored(key, "customfield_10020")["value"], (double)Stored(key, "customfield_10010"), (string)Stored(key, "duedate")));
        Assert.Equal(new[] { "hw", "floor2" }, Stored(key, "labels").Values<string>());
        Assert.Equal("Paper stuck", (string)Stored(key, "description").SelectToken("content[0].content[0].text"));
    }

    // Get-JiraIssue: by key, by JQL and by filters turned into JQL; each issue written with its fields by name.
    [Fact]
    public void GetIssueByKeyQueryAndFilters()
    {
        // Only the first issue's summary holds quotes and has a field value below 5. So the filter
        // query must escape the quotes correctly, and must resolve "Story Points" to that field,
        // for exactly one issue to match.
        var first = _server.AddIssue("Printer \"A\" jam", fields: new JObject { ["customfield_10010"] = 3 });
        var second = _server.AddIssue("Scanner down", "Bug", new JObject { ["customfield_10010"] = 8 });

        var byKey = Assert.Single(Run("Get-JiraIssue", "IssueKey", "IssueKey", new[] { second }));
        var byQuery = Run("Get-JiraIssue", "Query", "Query", "project = DEMO ORDER BY created ASC");
        // Story Points is named by display name, not by field id; the filter turns it into a JQL
        // condition.
        var byFilters = Run("Get-JiraIssue", "Filters", "Filters", new[] { Filter("summary", "Contains", "Printer \"A\""), Filter("Story Points", "LessThan", 5) });

        Assert.Equal((second, "Scanner down", "Bug"), (Get(byKey, "IssueKey"), Get(byKey, "Summary"), Get(byKey, "Issue Type")));
        Assert.Equal(new[] { first, second }, byQuery.Select(i => Get(i, "IssueKey")));
        Assert.Equal(first, Get(Assert.Single(byFilters), "IssueKey"));
    }

    // Get-JiraIssue with filters: none given is refused before any call; a limit stops token paging at that many issues.
    [Fact]
    public void GetIssueFiltersAreBoundedAndPaged()
    {
        // With two issues to a page and five issues in all, a limit of 3 needs a second page and
        // then keeps only one issue from it.
        _server.PageSize = 2;
        var keys = Enumerable.Range(1, 5).Select(i => _server.AddIssue("Issue " + i)).ToList();

        // The exception is compared by type name only. An empty filter array must be refused
        // before any request is made.
        Assert.Equal("UnboundedQueryException", Assert.ThrowsAny<Exception>(() => Run("Get-JiraIssue", "Filters", "Filters", new PSObject[0])).GetType().Name);
        // Ascending order makes the first three keys created the expected result.
        var issues = Run("Get-JiraIssue", "Filters", "Filters", new[] { Filter("summary", "Contains", "Issue") }, "Limit", 3, "Ascending", true);

        Assert.Equal(keys.Take(3), issues.Select(i => Get(i, "IssueKey")));
    }

    // Set-JiraIssue and Remove-JiraIssue: values mapped by the issue's edit metadata; an unknown field stops the update.
    [Fact]
    public void SetAndRemoveIssue()
    {
        var key = _server.AddIssue("Old");

        Run("Set-JiraIssue", null, "IssueKey", key, "Values", new Hashtable { ["summary"] = "New", ["assignee"] = "5b10ac8d82e05b22cc7d4ef5" });
        // The unknown field must stop the whole update, so the summary set by the previous call is
        // still "New" on the next line.
        Assert.Throws<IssueFieldNotFoundException>(() => Run("Set-JiraIssue", null, "IssueKey", key, "Values", new Hashtable { ["nosuchfield"] = "x" }));
        Assert.Equal(("New", "Mia Krystof"), ((string)Stored(key, "summary"), (string)Stored(key, "assignee")["displayName"]));

        Run("Remove-JiraIssue", null, "IssueKey", new[] { key });
        Assert.Null(_server.Issue(key));
    }

    // Get-JiraIssueTransition, Invoke-JiraIssueTransition (by name with a comment, by id) and Invoke-JiraAssignIssue.
    [Fact]
    public void TransitionAndAssignIssue()
    {
        var key = _server.AddIssue("Deploy");

        // Transitions are read before any move, so they are the ones offered from the new issue's
        // first status.
        var transitions = Run("Get-JiraIssueTransition", null, "IssueKey", key);
        // The name is given in lower case, yet it must match the transition listed as "Start
        // Progress".
        Run("Invoke-JiraIssueTransition", "TransitionName", "IssueKey", key, "TransitionName", "start progress", "Comment", "Starting");
        Assert.Equal("In Progress", (string)Stored(key, "status")["name"]);
        // The assertions below expect this move by id to leave the issue in status Done with
        // resolution Done.
        Run("Invoke-JiraIssueTransition", "TransitionId", "IssueKey", key, "TransitionId", "21");
        Run("Invoke-JiraAssignIssue", null, "IssueKey", new[] { key }, "AccountId", "5b10ac8d82e05b22cc7d4ef5");

        Assert.Equal(new[] { "Start Progress", "Done" }, transitions.Select(t => Get(t, "Name")));
        // The comment given with the named transition is stored on the issue, and its rendered
        // body is read back.
        Assert.Equal(("Done", "Done", "Starting"), ((string)Stored(key, "status")["name"], (string)Stored(key, "resolution")["name"], (string)Stored(key, "comment")["comments"][0]["renderedBody"]));
        Assert.Equal("5b10ac8d82e05b22cc7d4ef5", (string)Stored(key, "assignee")["accountId"]);
        // "Close" is not one of the issue's transitions, so the library throws instead of sending
        // a request.
        Assert.Throws<IssueTransitionNotFoundException>(() => Run("Invoke-JiraIssueTransition", "TransitionName", "IssueKey", key, "TransitionName", "Close"));
    }

    // Add-, Get-, Set- and Remove-JiraIssueComment: version 3 sends a document, the rendered body comes back.
    [Fact]
    public void CommentLifecycle()
    {
        var key = _server.AddIssue("Printer");

        // The Visibility value comes back as the comment's visibility identifier.
        var added = Assert.Single(Run("Add-JiraIssueComment", null, "IssueKey", key, "Comment", "First", "Visibility", "Developers"));
        var id = (string)Get(added, "Id");
        Run("Set-JiraIssueComment", null, "IssueKey", key, "CommentId", id, "Comment", "Edited");
        var listed = Assert.Single(Run("Get-JiraIssueComment", null, "IssueKey", key));

        Assert.Equal(("First", "Developers", "Edited"), (Get(added, "RenderedBody"), Get(Get(added, "Visibility"), "Identifier"), Get(listed, "RenderedBody")));
        // The stored body has type "doc", which shows that version 3 sends the comment as a
        // document and not as plain text.
        Assert.Equal("doc", (string)Stored(key, "comment")["comments"][0]["body"]["type"]);
        Run("Remove-JiraIssueComment", null, "IssueKey", key, "CommentId", new[] { id });
        Assert.Empty(Run("Get-JiraIssueComment", null, "IssueKey", key));
    }

    // Add-, Get-, Set- and Remove-JiraIssueWorklog: each parameter set adjusts the remaining estimate its own way.
    [Fact]
    public void WorklogLifecycleAdjustsEstimate()
    {
        // The issue starts with one day remaining. The three steps below check the three ways a
        // worklog can change that estimate.
        var key = _server.AddIssue("Build", fields: new JObject { ["timetracking"] = new JObject { ["originalEstimate"] = "1d", ["remainingEstimate"] = "1d" } });
        string Remaining() => (string)Stored(key, "timetracking")["remainingEstimate"];

        // The Default set lowers the estimate by the time spent, and the test expects 1d minus 2h
        // to read 6h.
        var log = Assert.Single(Run("Add-JiraIssueWorklog", "Default", "IssueKey", key, "TimeSpent", "2h", "Comment", "Coding", "Started", DateTimeOffset.UtcNow));
        Assert.Equal("6h", Remaining());
        var id = (string)Get(log, "Id");
        // The NewEstimate set replaces the remaining estimate with 4h, whatever time is spent.
        Run("Set-JiraIssueWorklog", "NewEstimate", "IssueKey", key, "WorklogId", id, "TimeSpent", "3h", "NewEstimate", "4h");
        Assert.Equal("4h", Remaining());
        var listed = Assert.Single(Run("Get-JiraIssueWorklog", null, "IssueKey", key));
        // The edited 3h is read back as 10800 seconds, which is 3 × 3600.
        Assert.Equal(("3h", 10800L), (Get(listed, "TimeSpent"), Convert.ToInt64(Get(listed, "TimeSpentSeconds"))));

        // The IncreaseEstimate set adds 1h back when the worklog is removed, so 4h becomes 5h.
        Run("Remove-JiraIssueWorklog", "IncreaseEstimate", "IssueKey", key, "WorkLogId", new[] { id }, "IncreaseEstimate", "1h");
        Assert.Empty(Run("Get-JiraIssueWorklog", null, "IssueKey", key));
        Assert.Equal("5h", Remaining());
    }

    // Add-, Get- and Remove-JiraIssueWatcher, one call per account id.
    [Fact]
    public void WatcherLifecycle()
    {
        var key = _server.AddIssue("Printer");

        // Each account id is sent in a call of its own. After two adds and one remove, exactly one
        // watcher should be left.
        Run("Add-JiraIssueWatcher", null, "IssueKey", key, "AccountId", new[] { "5b10ac8d82e05b22cc7d4ef5", "5b10a2844c20165700ede21g" });
        Run("Remove-JiraIssueWatcher", null, "IssueKey", key, "AccountId", new[] { "5b10a2844c20165700ede21g" });

        Assert.Equal("Mia Krystof", Get(Assert.Single(Run("Get-JiraIssueWatcher", null, "IssueKey", key)), "DisplayName"));
    }

    // Add-, Get- and Remove-JiraIssueAttachment: the bytes uploaded as multipart come back as the content.
    [Fact]
    public void AttachmentLifecycle()
    {
        var key = _server.AddIssue("Printer");
        // Eight bytes, which the listing must report as Size 8 and the content call must return
        // unchanged.
        var bytes = new byte[] { 0, 1, 2, 250, 13, 10, 45, 45 };

        var added = Assert.Single(Run("Add-JiraIssueAttachment", null, "IssueKey", key, "FileName", "log.bin", "Content", bytes));
        var listed = Assert.Single(Run("Get-JiraIssueAttachment", null, "IssueKey", key));

        Assert.Equal(("log.bin", 8L), (Get(listed, "Filename"), Convert.ToInt64(Get(listed, "Size"))));
        // The content is read through the mapper directly, since the check is on the raw bytes and
        // not on cmdlet output.
        Assert.Equal(bytes, _mapper.GetIssueAttachmentContent((string)Get(added, "Id")));
        Run("Remove-JiraIssueAttachment", null, "AttachmentId", new[] { (string)Get(added, "Id") });
        Assert.Empty(Run("Get-JiraIssueAttachment", null, "IssueKey", key));
    }

    // Get-JiraUser by account id and by project (assignable users, paged), Get-JiraGroup by name.
    [Fact]
    public void GetUsersAndGroups()
    {
        // With one user to a page, two assignable users can only be returned if the cmdlet reads
        // more than one page.
        _server.PageSize = 1;

        var byId = Assert.Single(Run("Get-JiraUser", "AccountId", "AccountId", new[] { "5b10ac8d82e05b22cc7d4ef5" }));
        var assignable = Run("Get-JiraUser", "ProjectKey", "ProjectKey", new[] { "DEMO" });
        var groups = Run("Get-JiraGroup", "Default", "GroupName", new[] { "jira-administrators", "jira-software-users" });

        Assert.Equal(("Mia Krystof", "mia@example.com"), (Get(byId, "DisplayName"), Get(byId, "EmailAddress")));
        Assert.Equal(2, assignable.Count);
        Assert.Equal(new[] { "jira-administrators", "jira-software-users" }, groups.Select(g => Get(g, "Name")));
    }

    // Version 2 of the API takes plain text where version 3 takes documents; a URL that names no version is refused.
    [Fact]
    public void ApiVersionPicksTheBodyShape()
    {
        var key = _server.AddIssue("Printer");
        // The mapper targets /rest/api/2, and the using block disposes it before the stored values
        // are checked.
        using (var v2 = new DomainMapper(Config(2)))
        {
            Run(v2, "Add-JiraIssueComment", null, "IssueKey", key, "Comment", "Plain");
            Run(v2, "Add-JiraIssueWorklog", "Default", "IssueKey", key, "TimeSpent", "1h", "Comment", "Text", "Started", DateTimeOffset.UtcNow);
        }

        // Under version 2 the comment body is stored as a plain string instead of a document
        // object.
        Assert.Equal(JTokenType.String, Stored(key, "comment")["comments"][0]["body"].Type);
        Assert.Equal("Text", (string)Stored(key, "worklog")["worklogs"][0]["comment"]);
        // The path ends in "latest", which names no version number, so reading ApiVersion throws.
        var client = new JiraClient(new JiraConfiguration { WebServiceUrl = _server.BaseUrl + "/rest/api/latest", UserName = _server.User, Password = _server.Token });
        Assert.Equal("Could not resolve Jira API version", Assert.Throws<JiraCoreException>(() => client.ApiVersion).Message);
    }

    // Failures come back as the library's exceptions: a missing issue named, bad credentials, the server's field errors.
    [Fact]
    public void FailuresAreTranslated()
    {
        var key = _server.AddIssue("Printer");

        // The not-found message names the key that was asked for.
        Assert.Equal("Could not find an issue DEMO-99.", Assert.Throws<ResourceNotFoundException>(() => Run("Get-JiraIssue", "IssueKey", "IssueKey", new[] { "DEMO-99" })).Message);
        using (var wrong = new DomainMapper(Config(3, "wrong")))
        {
            Assert.Throws<UnauthorizedException>(() => Run(wrong, "Get-JiraIssueComment", null, "IssueKey", key));
        }

        // A time spent of 0m is refused by the server with status 400. The exception carries the
        // server's field error in its message.
        var error = Assert.Throws<JiraCoreException>(() => Run("Add-JiraIssueWorklog", "Default", "IssueKey", key, "TimeSpent", "0m", "Started", DateTimeOffset.UtcNow));
        Assert.Equal(400, error.StatusCode);
        Assert.Contains("timeLogged: You must indicate the time spent working.", error.Message);
    }

    // The cmdlets stop at the licence check: a missing key before validation, a bad key in it; no issue is made.
    [Theory]
    [InlineData("", typeof(ConnectionException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string licence, Type refusal)
    {
        // An empty key is expected to fail as a ConnectionException before validation; a key that
        // is present but not valid fails as a LicensingException.
        var connection = new Hashtable(Connection) { ["LicenseKey"] = licence };

        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "New-JiraIssue"),
            new Dictionary<string, object> { ["Connection"] = connection, ["ProjectKey"] = "DEMO", ["IssueType"] = "Task", ["Values"] = new Hashtable { ["summary"] = "s" } }));
        // The assertion checks the key the server's first created issue would have, which shows
        // the refused cmdlet created nothing.
        Assert.Null(_server.Issue("DEMO-1"));
    }

    // Each activity designed against the stand-in (with the designer's choices given) and finalized with every designed
    // parameter: each mapping reaches a cmdlet parameter, and where the activity has its own finalizer (or the default one
    // maps its parameter set) every value set reaches a mapping.
    [Theory]
    [InlineData("New-JiraIssue", "", false, "parameter customfield_10020: Dynamic=True, DataType=System.String, DisplayName=Team, Mandatory=False, Options=[Red, Blue]")]
    [InlineData("Get-JiraIssue", "Search By=Filters", true, "filter status: DisplayName=Status, DataType=System.String, Operators=Default, Options=[Done (Done), In Progress (In Progress), To Do (To Do)]")]
    [InlineData("Get-JiraIssue", "Search By=IssueKey", true, "output IssueKey: DataType=System.String")]
    [InlineData("Set-JiraIssue", "", true, "parameter priority: Dynamic=True, DataType=System.String, DisplayName=Priority, Options=[High, Low, Medium]")]
    [InlineData("Invoke-JiraIssueTransition", "", false, "parameter TransitionId: DataType=System.Int32, Mandatory=True")]
    [InlineData("Get-JiraUser", "Search By=ProjectKey", true, "parameter ProjectKey: DisplayName=Project, Mandatory=True, DataType=System.String, Options=[DEMO (Demo)]")]
    [InlineData("Add-JiraIssueComment", "", false, "discovery Project: Value=DEMO, Options=[DEMO (Demo)]")]
    [InlineData("Set-JiraIssueComment", "", false, "parameter Visibility: DisplayName=Visibility, Mandatory=False, DataType=System.String, Options=[Administrators, Developers]")]
    [InlineData("Add-JiraIssueWorklog", "Adjust Estimate=NewEstimate", true, "parameter NewEstimate: DataType=System.String, Mandatory=True")]
    [InlineData("Set-JiraIssueWorklog", "Adjust Estimate=NewEstimate", false, "parameter WorklogId: DisplayName=WorklogId, Mandatory=True, DataType=System.String")]
    [InlineData("Remove-JiraIssueWorklog", "Adjust Estimate=IncreaseEstimate", true, "parameter IncreaseEstimate: DisplayName=IncreaseEstimate, Mandatory=True, DataType=System.String")]
    [InlineData("Get-JiraGroup", "", true, "parameter GroupName: DisplayName=GroupName, Mandatory=False, DataType=System.String")]
    [InlineData("Add-JiraIssueAttachment", "", true, "parameter FileName: DisplayName=FileName, Mandatory=True, DataType=System.String")]
    public void ActivityDesignsAndFinalizes(string activity, string choices, bool finalized, string expectedLine)
    {
        // One issue is added so the server has an issue to report.
        _server.AddIssue("Sample");
        var gateway = Designer.Gateway(Module);
        // Choices come as "Name=Value" pairs separated by ';'. For example "Search By=Filters"
        // sets properties["Search By"] to "Filters", and the empty string adds none.
        var properties = Connection.ToDictionary(p => p.Key, p => (object)p.Value);
        properties["Project"] = "DEMO";
        properties["Issue Type"] = "Task";
        foreach (var choice in choices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            properties[choice.Split('=')[0]] = choice.Split('=')[1];
        }

        var design = DesignerHost.Design(gateway, activity, properties);
        // Every designed parameter except Connection gets the value "v-" plus its id, so each one
        // can be found again in the finalized mappings.
        var set = design.Parameters.Where(p => p.Id != "Connection").ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        // Each filter item the design offers is given an EqualTo condition with a traceable value
        // of the same kind.
        var filters = design.Items.Where(i => i.Kind == "filter").Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id)).ToList();
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);

        // The expected line must match exactly one line of the design's text rendering.
        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // No mapping may name a parameter the cmdlet type lacks as a property.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        if (finalized)
        {
            // When finalized is true, every value set here must appear in single quotes inside
            // some mapping.
            Assert.All(set.Values.Concat(filters.Select(f => f.Value)), v => Assert.Contains(final.Mappings, m => m.Value.Contains("'" + v + "'")));
        }
    }

    // New-JiraIssue, Invoke-JiraIssueTransition and Add-, Set-, Remove-JiraIssueWorklog designed as they open and finalized
    // with each designed parameter set: the command binds to its cmdlet, which runs into the licence check. The connection
    // is the activity's $Connection; other variables name parameters the activity doesn't have and are left out.
    [Theory]
    [InlineData("New-JiraIssue")]
    [InlineData("Invoke-JiraIssueTransition")]
    [InlineData("Add-JiraIssueWorklog")]
    [InlineData("Set-JiraIssueWorklog")]
    [InlineData("Remove-JiraIssueWorklog")]
    public void FinalizedCommandBindsToCmdlet(string activity)
    {
        var gateway = Designer.Gateway(Module);
        var properties = Connection.ToDictionary(p => p.Key, p => (object)p.Value);
        properties["Project"] = "DEMO";
        properties["Issue Type"] = "Task";
        // DateTime parameters get a date string the cmdlet can convert, because "v-" text would
        // fail to bind as a date.
        var set = DesignerHost.Design(gateway, activity, properties).Parameters.Where(p => p.Id != "Connection").ToDictionary(p => p.Id,
            p => (object)(p.Settings.TryGetValue("DataType", out var type) && Equals(type, typeof(DateTime)) ? "2026-01-31" : "v-" + p.Id));
        var final = DesignerHost.Finalize(gateway, activity, properties, set);

        // Values starting with "$" are variables and are left out, except Connection, which is
        // replaced by a Hashtable holding a bad licence. Other values lose their single quotes to
        // become plain strings.
        var bound = final.Mappings.Where(m => m.Key == "Connection" || !m.Value.StartsWith("$")).ToDictionary(m => m.Key,
            m => m.Key == "Connection" ? new Hashtable(Connection) { ["LicenseKey"] = "not-a-licence" } : (object)m.Value.Trim('\''));
        // Reaching a LicensingException shows that every bound parameter was accepted by the
        // cmdlet, since the check comes after binding.
        Assert.Throws<LicensingException>(() => CmdletHost.Invoke(CmdletHost.Find(Module, activity), bound));
    }

    // Set-JiraIssueWorklog with "Set new estimate" finalizes the NewEstimate set it designs, with -NewEstimate, and binds.
    [Fact]
    public void SetWorklogFinalizesChosenEstimateSet()
    {
        var gateway = Designer.Gateway(Module);
        var properties = Connection.ToDictionary(p => p.Key, p => (object)p.Value);
        properties["Project"] = "DEMO";
        properties["Adjust Estimate"] = "NewEstimate";
        var set = DesignerHost.Design(gateway, "Set-JiraIssueWorklog", properties).Parameters.Where(p => p.Id != "Connection").ToDictionary(p => p.Id,
            p => (object)(p.Settings.TryGetValue("DataType", out var type) && Equals(type, typeof(DateTime)) ? "2026-01-31" : "v-" + p.Id));
        var final = DesignerHost.Finalize(gateway, "Set-JiraIssueWorklog", properties, set);

        // The "Adjust Estimate" choice must decide which parameter set the finalized command uses.
        Assert.Equal("NewEstimate", final.ParameterSet);
        Assert.Contains(final.Mappings, m => m.Key == "NewEstimate" && m.Value == "'v-NewEstimate'");
        var bound = final.Mappings.Where(m => m.Key == "Connection" || !m.Value.StartsWith("$")).ToDictionary(m => m.Key,
            m => m.Key == "Connection" ? new Hashtable(Connection) { ["LicenseKey"] = "not-a-licence" } : (object)m.Value.Trim('\''));
        Assert.Throws<LicensingException>(() => CmdletHost.Invoke(CmdletHost.Find(Module, "Set-JiraIssueWorklog"), bound));
    }

    // Values mapped for the create and edit requests: list items are split on commas only, so names with spaces stay whole,
    // and dates are written with the Gregorian year and ':' whatever the thread's culture.
    [Fact]
    public void FieldValuesKeepNamesAndDateFormats()
    {
        // Builds field metadata with only a schema type and, for arrays, an item type, which is
        // what the value mapper reads.
        InputFieldMetadata Field(string type, string items = null) => new InputFieldMetadata { Schema = new FieldSchema { FieldType = type, ItemType = items } };
        var mapper = new FieldValueMapper(3, new Dictionary<string, InputFieldMetadata>
        {
            ["components"] = Field("array", "component"), ["duedate"] = Field("date"), ["customfield_10030"] = Field("datetime")
        });
        // The thread's culture is saved and restored in the finally block, so the cultures set
        // below do not leak into other tests.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // The list is split on commas only, so "Back End" keeps its inner space and the space
            // after the comma is removed.
            var components = JArray.FromObject(mapper.MapFieldValue("components", "Back End, Front End"));
            // Thai uses the Buddhist calendar by default, so a culture-bound format would write a
            // different year.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            var date = mapper.MapFieldValue("duedate", new DateTime(2026, 1, 31));
            // Finnish uses '.' as the time separator, which the expected datetime text must not
            // contain.
            CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
            var time = mapper.MapFieldValue("customfield_10030", new DateTimeOffset(2026, 1, 31, 14, 5, 0, TimeSpan.Zero));

            Assert.Equal(new[] { "Back End", "Front End" }, components.Select(c => (string)c["name"]));
            // Both dates and datetimes must use a fixed format, with milliseconds and a +0000
            // offset on the datetime.
            Assert.Equal(("2026-01-31", "2026-01-31T14:05:00.000+0000"), ((string)date, (string)time));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
