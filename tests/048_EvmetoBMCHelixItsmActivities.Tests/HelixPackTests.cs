using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Evmeto.BMC.Helix.Itsm.Activities;
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Evmeto.BMC.Helix.Itsm.Core;
using HelixStub;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>
/// Pack 048 behind its licence check, against the Helix stand-in with seed.json on a free 127.0.0.1 port:
/// what HelixActivityBase.Execute does after ValidateLicense, on the form and context it builds.
/// </summary>
public class HelixPackTests : IDisposable
{
    static readonly Assembly Pack = typeof(HelixActivityBase).Assembly;
    readonly HelixServer _server = new HelixServer("Demo", "secret", 0).Start();
    readonly Dictionary<string, string> _settings;

    public HelixPackTests()
    {
        _server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        _settings = new Dictionary<string, string> { ["Helix ITSM Server"] = _server.Url, ["Username"] = "Demo", ["Password"] = "secret" };
    }

    public void Dispose() => _server.Dispose();

    static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    (ActivityResponse Response, HelixActivityBase Activity) Run(string name, Dictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        if (!inputs.ContainsKey("Helix ITSM Form")) inputs["Helix ITSM Form"] = "Sample:Incident";
        var activity = (HelixActivityBase)ActivityHost.Create(ActivityHost.Find(Pack, name), _settings);
        ActivityHost.Fill(activity, inputs);
        var request = new ActivityRequest(inputs, filters);
        var response = new ActivityResponse(request.Filters);
        var collection = (IHelixFormCollection)Call(activity, "GetFormCollection");
        typeof(HelixActivityBase).GetProperty("FormName").SetValue(activity, inputs["Helix ITSM Form"]);
        Call(activity, "ExecuteActivityCore", new HelixExecuteContext(request, response, collection.GetForm(inputs["Helix ITSM Form"])));
        return (response, activity);
    }

    static object Call(object target, string method, params object[] args)
    {
        try
        {
            return typeof(HelixActivityBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    static object Output(HelixActivityBase activity, string name) =>
        activity.GetType().GetProperties().Single(p => p.GetCustomAttribute<ActivityOutputAttribute>()?.Name == name).GetValue(activity);

    static IEnumerable<object> Values(ActivityResponse response, string name) =>
        response.Items.Select(i => i.Single(o => o.Key == name).Value);

    static IFilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    string Create(params string[] inputs) => (string)Output(Run("Create Request", Inputs(inputs)).Activity, "Request ID");

    // Get Requests by filters: a text and an enum filter become the query.
    [Fact]
    public void GetRequestsFiltersOnTheServer()
    {
        var (response, activity) = Run("Get Requests", Inputs(), Filter("Status", Relation.EqualTo, "New"), Filter("Short Description", Relation.Contains, "floor"));

        Assert.Equal(new object[] { "Printer on floor 2 is jammed" }, Values(response, "Short Description"));
        Assert.Equal(1, Output(activity, "Request Count"));
    }

    // Get Requests: numeric filters, order, and a limit that the client keeps across pages.
    [Fact]
    public void GetRequestsOrdersAndLimits()
    {
        var (response, _) = Run("Get Requests", Inputs("Order By=Hours", "Ascending Order=true", "Limit=2"), Filter("Hours", Relation.GreaterThanOrEqualTo, "1"));

        Assert.Equal(new[] { 1, 2 }, Values(response, "Hours").Select(v => Convert.ToInt32(v)).ToArray());
    }

    // Advanced Search: a qualification written with labels is mapped to field ids.
    [Fact]
    public void AdvancedSearchMapsLabels()
    {
        var (response, _) = Run("Advanced Search", Inputs("Search Criteria='Summary' LIKE \"%slow%\""));

        Assert.Equal(new object[] { "Mail server is slow" }, Values(response, "Short Description"));
    }

    // Create, Update and Delete Request, each checked on the server through Get Requests by id.
    [Fact]
    public void CreateUpdateDeleteRequest()
    {
        var id = Create("Short Description=Disk full", "Priority=High");
        Run("Update Request", Inputs("Request ID=" + id, "Assigned To=Chloe"));

        var (response, _) = Run("Get Requests", Inputs("Search By=Request ID", "Request ID=" + id));
        var entry = response.Items.Single().ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal(("Disk full", "High", "Chloe", "New"), ((string)entry["Short Description"], (string)entry["Priority"], (string)entry["Assigned To"], (string)entry["Status"]));

        Run("Delete Request", Inputs("Request ID=" + id));
        var e = Assert.Throws<HelixClientException>(() => Run("Get Requests", Inputs("Search By=Request ID", "Request ID=" + id)));
        Assert.Contains("Entry does not exist", e.Message);
    }

    // Upload Attachment sends the file; Download Attachment writes it to the folder under its name, or skips it.
    [Fact]
    public void UploadThenDownloadAttachment()
    {
        var id = Create("Short Description=Screen flickers");
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "helix048-" + Guid.NewGuid().ToString("N"))).FullName;
        var source = Path.Combine(folder, "shot.png");
        File.WriteAllBytes(source, new byte[] { 0, 1, 2, 200, 13, 10, 255 });
        var target = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;

        Run("Upload Attachment", Inputs("Request ID=" + id, "Remedy Field=Screenshot", "File Path=" + source));
        var (_, download) = Run("Download Attachment", Inputs("Request ID=" + id, "Remedy Field=Screenshot", "Download Folder=" + target));
        var (_, again) = Run("Download Attachment", Inputs("Request ID=" + id, "Remedy Field=Screenshot", "Download Folder=" + target, "If File Exists=Skip"));

        Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(Path.Combine(target, "shot.png")));
        Assert.Equal((true, false), ((bool)Output(download, "Downloaded"), (bool)Output(again, "Downloaded")));
        Directory.Delete(folder, true);
    }

    // Monitor Requests waits for an entry created after it starts, and publishes only that one.
    [Fact]
    public void MonitorRequestsPublishesANewEntry()
    {
        Thread.Sleep(2000);
        var monitor = Task.Run(() => Run("Monitor Requests", Inputs("Monitor Interval (seconds)=1")));
        Thread.Sleep(1200);
        var id = Create("Short Description=Fan noise");

        Assert.True(monitor.Wait(TimeSpan.FromSeconds(30)));
        Assert.Equal(new object[] { id }, Values(monitor.Result.Response, "Request ID"));
    }

    // The legacy REST API (v1) builds the same form from the AR System Metadata forms.
    [Fact]
    public void LegacyRestApiReadsTheSameEntries()
    {
        _settings["Use Legacy REST API"] = "true";

        var (response, _) = Run("Get Requests", Inputs(), Filter("Priority", Relation.EqualTo, "High"));

        Assert.Equal(new object[] { "Mail server is slow" }, Values(response, "Short Description"));
    }

    // Create and Update Request are designed with the form's writable fields; only Create asks for the required
    // ones, and Update asks for the Request ID.
    [Fact]
    public void CreateAndUpdateDesignTheFormsFields()
    {
        var form = Inputs("Helix ITSM Form=Sample:Incident");
        var create = ActivityHost.Design(ActivityHost.Find(Pack, "Create Request"), _settings, form).Inputs;
        var update = ActivityHost.Design(ActivityHost.Find(Pack, "Update Request"), _settings, form).Inputs;

        Assert.Equal(new[] { "Helix ITSM Form", "Assigned To", "Hours", "Priority", "Short Description", "Status" }, create.Select(i => i.Name));
        Assert.Equal(new[] { "Short Description" }, create.Skip(1).Where(i => !i.Optional).Select(i => i.Name));
        Assert.Equal(new[] { "Request ID" }, update.Skip(1).Where(i => !i.Optional).Select(i => i.Name));
    }

    // Rules the jobs rest on: a required field is asked for before any call; one token serves later calls;
    // the login of a user the server doesn't know is refused.
    [Fact]
    public void RequiredFieldsLoginAndTokenReuse()
    {
        var missing = Assert.Throws<ValidationException>(() => Run("Create Request", Inputs("Hours=2")));
        Assert.Contains("Short Description", missing.Message);

        Run("Get Requests", Inputs());
        Run("Get Requests", Inputs());
        Assert.Equal(1, _server.Logins);

        // Tokens are cached by server and user, so another user logs in afresh.
        _settings["Username"] = "Ana";
        var login = Assert.Throws<AuthenticationException>(() => Run("Get Requests", Inputs()));
        Assert.Contains("Failed to login", login.Message);
    }

    // Under a culture that writes decimal commas, a real-number filter still reaches the server as 1.5.
    [Fact]
    public void NumericFilterIsWrittenInvariant()
    {
        _server.Load(@"{ ""forms"": [ { ""name"": ""Sample:Costs"", ""fields"": [
            { ""id"": 1, ""name"": ""Request ID"", ""type"": 4, ""option"": 3 }, { ""id"": 8, ""name"": ""Short Description"", ""type"": 4, ""option"": 1 },
            { ""id"": 536870920, ""name"": ""Cost"", ""type"": 3, ""option"": 2 } ],
            ""entries"": [ { ""8"": ""Toner"", ""536870920"": 1.25 }, { ""8"": ""Cable"", ""536870920"": 2.5 } ] } ] }");
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var (response, _) = Run("Get Requests", Inputs("Helix ITSM Form=Sample:Costs"), Filter("Cost", Relation.GreaterThan, "1.5"));

            Assert.Equal(new object[] { "Cable" }, Values(response, "Short Description"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // A redesign with field labels keeps the value entered under the label.
    [Fact]
    public void RedesignWithLabelsKeepsEnteredValues()
    {
        var inputs = ActivityHost.Design(ActivityHost.Find(Pack, "Create Request"), _settings,
            Inputs("Helix ITSM Form=Sample:Incident", "Use Field Labels=true", "Summary=Disk full")).Inputs;

        Assert.Equal("Disk full", inputs.Single(i => i.Name == "Summary").Default);
    }
}
