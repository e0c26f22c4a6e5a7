using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evmeto.IntegrationPack.BMC.Remedy.Activities;
using Evmeto.IntegrationPack.BMC.Remedy.Domain;
using Evmeto.IntegrationPack.BMC.Remedy.Exceptions;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Evmeto.IntegrationPack.BMC.Remedy.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using RemedyServer;
using Xunit;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

/// <summary>The AR System stand-in with seed.json, and what RemedyActivityBase.Execute does behind its licence check.</summary>
public class ArFixture : IDisposable
{
    public readonly ArServer Server = new ArServer("Demo", "secret", 0).Start();
    public readonly Dictionary<string, string> Settings;

    /// <summary>
    /// xUnit builds one fixture per test class, so every test in the class shares this server, its
    /// seed and the requests earlier tests created; that is why each test filters on an id or a
    /// description only it uses.
    /// </summary>
    public ArFixture()
    {
        Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        Settings = new Dictionary<string, string> { ["Remedy Server"] = Server.Server, ["User Name"] = "Demo", ["Password"] = "secret" };
    }

    public void Dispose() => Server.Dispose();

    /// <summary>
    /// Each pair is split at its first '=', so a value may itself contain '=' (the Search Criteria
    /// below). A pair with no '=' makes Substring throw, and a repeated name makes ToDictionary
    /// throw.
    /// </summary>
    public static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    /// <summary>Fills the activity as the host does, then runs its own Validate and Execute on the session and context the base class builds.</summary>
    public (ActivityResponse, RemedyActivityBase) Run(string name, Dictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        // The application is always forced to "Help Desk", but the form is only defaulted, so a
        // caller can still name another form. The caller's dictionary is changed in place.
        inputs["Remedy Application"] = "Help Desk";
        if (!inputs.ContainsKey("Remedy Form")) inputs["Remedy Form"] = "HPD:Help Desk";
        var activity = (RemedyActivityBase)ActivityHost.Create(ActivityHost.Find(typeof(RemedyActivityBase).Assembly, name), Settings);
        ActivityHost.Fill(activity, inputs);
        var request = new ActivityRequest(inputs, filters);
        var response = new ActivityResponse(request.Filters);
        // Validate runs before the session is created, so an input it refuses throws before the
        // session exists.
        Call(activity, "Validate", new ValidationContext(request.Inputs));
        // The session is disposed whether Execute returns or throws.
        using (var session = new SessionOnDemand(activity.Configuration))
        {
            var context = new ExecuteContext(session, request, response);
            typeof(RemedyActivityBase).GetProperty("Form").SetValue(activity, context.GetInputValue("Remedy Form").AsString());
            Call(activity, "Execute", context);
        }
        return (response, activity);
    }

    /// <summary>
    /// Single throws if the base class has no non-public method of that name, or more than one.
    /// Reflection wraps whatever the method throws in TargetInvocationException. Rethrowing the
    /// inner exception through ExceptionDispatchInfo keeps its type and stack trace, so
    /// Assert.Throws&lt;RemedyServiceException&gt; and the stack-trace checks see the real error.
    /// </summary>
    private static void Call(object activity, string method, object context)
    {
        try
        {
            typeof(RemedyActivityBase).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.Name == method).Invoke(activity, new[] { context });
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    /// <summary>
    /// Submitter is always supplied because a create without it is refused (see
    /// CreateRequest_Refusals). Passing Submitter or Short Description again in more would be a
    /// duplicate key.
    /// </summary>
    public string Create(string description, params string[] more)
    {
        var (_, activity) = Run("Create Request", Inputs(new[] { "Submitter=Demo", "Short Description=" + description }.Concat(more).ToArray()));
        return ((CreateRequestActivity)activity).RequestId;
    }

    /// <summary>
    /// Each output item becomes one dictionary keyed by output name.
    /// </summary>
    public List<Dictionary<string, object>> Get(params IFilterCriteria[] filters) =>
        Run("Get Requests", Inputs(), filters).Item1.Items.Select(i => i.ToDictionary(o => o.Key, o => o.Value)).ToList();

    public static IFilterCriteria Filter(string name, Relation relation, string value) => new Orchestrator.Host.FilterCriteria(name, relation, value);
}

public class RemedyJobTests : IClassFixture<ArFixture>
{
    private readonly ArFixture ar;

    public RemedyJobTests(ArFixture ar) { this.ar = ar; }

    /// <summary>
    /// The licence refusal is recognised by the LicenseValidator frame on the stack, not by an
    /// exception type, so any exception is accepted here.
    /// </summary>
    [Fact]
    public void Host_DesignsAndRedesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(RemedyActivityBase).Assembly))
        {
            Assert.Equal(new[] { "Help Desk" }, ActivityHost.Design(activity, ar.Settings, null).Inputs.Single(i => i.Name == "Remedy Application").Options);
            var redesigned = ActivityHost.Design(activity, ar.Settings, ArFixture.Inputs("Remedy Application=Help Desk", "Remedy Form=HPD:Help Desk"));
            Assert.Contains("HPD:Help Desk", redesigned.Inputs.Single(i => i.Name == "Remedy Form").Options);
            Assert.DoesNotContain("HPD:Summary", redesigned.Inputs.Single(i => i.Name == "Remedy Form").Options);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, ar.Settings, ArFixture.Inputs("Remedy Application=Help Desk", "Remedy Form=HPD:Help Desk", "Request ID=1"), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void CreateRequest_StoresInputsByField_WithEnumNamesAsNumbers()
    {
        var id = ar.Create("Laptop will not boot", "Priority=High", "Hours=3");
        var item = ar.Get(ArFixture.Filter("Request ID", Relation.EqualTo, id)).Single();
        Assert.Equal("Laptop will not boot", item["Short Description"]);
        Assert.Equal("High", item["Priority"]);
        Assert.Equal(3, item["Hours"]);
        Assert.Equal("Demo", item["Submitter"]);
        Assert.IsType<DateTime>(item["Create Date"]);
    }

    [Fact]
    public void GetRequests_FiltersSortsAndPages()
    {
        ar.Create("Paging one", "Hours=10");
        ar.Create("Paging two", "Hours=30");
        ar.Create("Paging three", "Hours=20");
        // Worked example: all three "Paging" requests pass Hours > 5. Descending by Hours they are
        // 30, 20, 10, and with Starting At=1 and one row the page holds "Paging three" (20), so
        // Starting At counts from zero. RequestCount is the size of the page (1), not the 3
        // matches.
        var (response, activity) = ar.Run("Get Requests", ArFixture.Inputs("Order By=Hours", "Ascending Order=false", "Starting At=1", "Maximum Requests=1"),
            ArFixture.Filter("Short Description", Relation.StartsWith, "Paging"), ArFixture.Filter("Hours", Relation.GreaterThan, "5"));
        Assert.Equal(new object[] { "Paging three" }, response.Items.Select(i => i.Single(o => o.Key == "Short Description").Value));
        Assert.Equal(1, ((GetRequestsActivity)activity).RequestCount);
    }

    [Fact]
    public void UpdateRequest_SetsGivenFieldsOnly_AndAppendsToTheDiary()
    {
        var id = ar.Create("Update me", "Assigned To=Ana");
        ar.Run("Update Request", ArFixture.Inputs("Request ID=" + id, "Work Log=first note"));
        ar.Run("Update Request", ArFixture.Inputs("Request ID=" + id, "Work Log=second note", "Priority=Low"));
        var item = ar.Get(ArFixture.Filter("Request ID", Relation.EqualTo, id)).Single();
        Assert.Equal("Ana", item["Assigned To"]);
        Assert.Equal("Low", item["Priority"]);
        // Diary entries are joined by Environment.NewLine, and each entry begins with the note and
        // then the submitting user.
        var log = ((string)item["Work Log"]).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        Assert.Equal(2, log.Length);
        Assert.StartsWith("first note,Demo,", log[0]);
        Assert.StartsWith("second note,Demo,", log[1]);
    }

    [Fact]
    public void UpdateRequest_DiaryNoteWithACommaOrALineBreak_IsQuotedAsOneCsvField()
    {
        var id = ar.Create("Quote my note");
        ar.Run("Update Request", ArFixture.Inputs("Request ID=" + id, "Work Log=rebooted, then\nfixed"));
        var item = ar.Get(ArFixture.Filter("Request ID", Relation.EqualTo, id)).Single();
        // The note holds a comma and a bare "\n", so it must stay one quoted field with its quotes
        // around it.
        Assert.StartsWith("\"rebooted, then\nfixed\",Demo,", (string)item["Work Log"]);
    }

    [Fact]
    public void DeleteRequest_RemovesIt_AndASecondDeleteFails()
    {
        var id = ar.Create("Delete me");
        ar.Run("Delete Request", ArFixture.Inputs("Request ID=" + id));
        Assert.Empty(ar.Get(ArFixture.Filter("Request ID", Relation.EqualTo, id)));
        var error = Assert.Throws<RemedyServiceException>(() => ar.Run("Delete Request", ArFixture.Inputs("Request ID=" + id)));
        // The message of the second delete carries error number 302.
        Assert.Contains("302", error.Message);
    }

    [Fact]
    public void AdvancedSearch_RunsTheQualificationAsWritten()
    {
        ar.Create("Search target", "Hours=77", "Priority=Low");
        // The qualification goes through untouched, including $NULL$ and the quoted "Low". Inputs
        // keeps everything after the first '='.
        var (response, activity) = ar.Run("Advanced Search", ArFixture.Inputs("Search Criteria='Hours' = 77 AND ('Priority' = \"Low\" OR 'Priority' = $NULL$)"));
        Assert.Equal("Search target", response.Items.Single().Single(o => o.Key == "Short Description").Value);
        Assert.Equal(1, ((AdvancedSearchActivity)activity).RequestCount);
    }

    [Fact]
    public void UploadAndDownloadAttachment_FollowIfFileExists()
    {
        // A fresh folder per run keeps downloads from earlier runs from triggering If File Exists,
        // and the finally removes it even when an assertion fails.
        var folder = Path.Combine(Path.GetTempPath(), "i33-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            var file = Path.Combine(Path.GetTempPath(), "i33-report-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "screen text");
            var id = ar.Create("With attachment");
            ar.Run("Upload Attachment", ArFixture.Inputs("Request ID=" + id, "Remedy Field=Screenshot", "File Path=" + file, "Assigned To=Bo"));
            // The source is gone before any download, so the downloaded file can only come from
            // the stored attachment. Its name still matches the uploaded file name.
            File.Delete(file);

            string Download(string ifExists)
            {
                var published = ar.Run("Download Attachment", ArFixture.Inputs("Request ID=" + id, "Remedy Field=Screenshot", "Download Folder=" + folder, "If File Exists=" + ifExists)).Item1.Published;
                // Last takes the final "File Path" published.
                return (string)published.Last(p => p.Key == "File Path").Value;
            }

            var first = Download("Skip");
            Assert.Equal(Path.Combine(folder, Path.GetFileName(file)), first);
            Assert.Equal("screen text", File.ReadAllText(first));
            // Downloading again with Skip, when the file already exists, publishes an empty path.
            Assert.Equal("", Download("Skip"));
            var unique = Download("Create a file with unique name");
            Assert.NotEqual(first, unique);
            Assert.Equal("screen text", File.ReadAllText(unique));
            // The upload's other input (Assigned To) is written to the request as well.
            Assert.Equal("Bo", ar.Get(ArFixture.Filter("Request ID", Relation.EqualTo, id)).Single()["Assigned To"]);

            var bare = ar.Create("No attachment");
            var error = Assert.Throws<InvalidActivityException>(() => ar.Run("Download Attachment", ArFixture.Inputs("Request ID=" + bare, "Remedy Field=Screenshot", "Download Folder=" + folder, "If File Exists=Skip")));
            Assert.Contains("No attachment found", error.Message);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void MonitorRequests_ReturnsARequestCreatedWhileItWaits()
    {
        var monitor = Task.Run(() => ar.Run("Monitor Requests", ArFixture.Inputs("Monitor Interval (seconds)=1"),
            ArFixture.Filter("Short Description", Relation.Contains, "monitored")));
        // 1.5 s is longer than the 1 s interval, so at least one poll has a chance to run before
        // the request exists. The test then shows the monitor returns a request created after it
        // started.
        Thread.Sleep(1500);
        ar.Create("A monitored request");
        // The bounded wait fails the test instead of hanging it. Result rethrows a failure of Run
        // wrapped in AggregateException.
        Assert.True(monitor.Wait(TimeSpan.FromSeconds(20)));
        var (response, activity) = monitor.Result;
        Assert.Equal("A monitored request", response.Items.Single().Single(o => o.Key == "Short Description").Value);
        Assert.Equal(1, ((MonitorRequestsActivity)activity).RequestCount);
    }
}

public class RemedyRuleTests : IClassFixture<ArFixture>
{
    private readonly ArFixture ar;

    public RemedyRuleTests(ArFixture ar) { this.ar = ar; }

    private static readonly RemedyField[] Fields =
    {
        new RemedyField(8, "Short Description") { DataType = RemedyDataType.Character },
        new RemedyField(536870915, "Hours") { DataType = RemedyDataType.Integer },
        new RemedyField(536870914, "Work Log") { DataType = RemedyDataType.Diary },
    };

    /// <summary>
    /// Names and numeric ids both map to the quoted field id. Character values are double-quoted
    /// with inner quotes doubled, while Integer values stay bare. Contains, StartsWith and EndsWith
    /// add the % wildcards, Matches uses the pattern as given, and $USER$ is quoted as plain text.
    /// </summary>
    [Theory]
    [InlineData("Short Description", Relation.EqualTo, "say \"hi\"", "'8' = \"say \"\"hi\"\"\"")]
    [InlineData("Short Description", Relation.NotEqualTo, "x", "'8' != \"x\"")]
    [InlineData("Hours", Relation.LessThan, "4", "'536870915' < 4")]
    [InlineData("536870915", Relation.GreaterThanOrEqualTo, "4", "'536870915' >= 4")]
    [InlineData("Short Description", Relation.Contains, "%disk%", "'8' LIKE \"%disk%\"")]
    [InlineData("Short Description", Relation.DoesNotContain, "disk", "NOT '8' LIKE \"%disk%\"")]
    [InlineData("Short Description", Relation.StartsWith, "disk", "'8' LIKE \"disk%\"")]
    [InlineData("Short Description", Relation.EndsWith, "disk", "'8' LIKE \"%disk\"")]
    [InlineData("Work Log", Relation.Matches, "a%b", "'536870914' LIKE \"a%b\"")]
    [InlineData("Work Log", Relation.DoesNotMatch, "a%b", "NOT '536870914' LIKE \"a%b\"")]
    [InlineData("Short Description", Relation.EqualTo, "$USER$", "'8' = \"$USER$\"")]
    public void Filters_BecomeQualifications(string name, Relation relation, string value, string expected)
    {
        Assert.Equal(expected, ArFixture.Filter(name, relation, value).GenerateQuery(Fields));
    }

    [Fact]
    public void Filters_OnAnUnknownFieldOrRelation_AreRefused()
    {
        Assert.Throws<InvalidActivityException>(() => ArFixture.Filter("Nope", Relation.EqualTo, "x").GenerateQuery(Fields));
        // An unknown field and an unsupported relation fail with different exception types.
        Assert.Throws<ArgumentException>(() => ArFixture.Filter("Hours", Relation.After, "1").GenerateQuery(Fields));
    }

    [Fact]
    public void CreateRequest_Refusals()
    {
        // The first refusal comes from the server (326). The second fails while the input is being
        // set, because "Urgent" is not one of Priority's choices.
        Assert.Contains("326", Assert.Throws<RemedyServiceException>(() => ar.Run("Create Request", ArFixture.Inputs("Short Description=no submitter"))).Message);
        Assert.Contains("Failed to set input 'Priority'", Assert.Throws<ApplicationException>(() => ar.Create("bad choice", "Priority=Urgent")).Message);
    }

    [Fact]
    public void Session_WithAWrongPassword_IsRefused()
    {
        var session = RemedySessionFactory.Instance.CreateSession();
        var error = Assert.Throws<RemedyServiceException>(() => session.Initialize(new RemedyConfiguration { RemedyServer = ar.Server.Server, UserName = "Demo", Password = "wrong" }));
        Assert.Contains("623", error.Message);
    }

    [Fact]
    public void MonitorRequests_WithNoTrigger_IsInvalid()
    {
        Assert.Throws<InvalidActivityException>(() => ar.Run("Monitor Requests", ArFixture.Inputs("Monitor New Requests=false", "Monitor Updated Requests=false")));
    }
}
