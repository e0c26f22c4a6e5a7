using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Client;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using RemedyServer;
using Xunit;
using FilterCriteria = Orchestrator.Host.FilterCriteria;

/// <summary>The AR System stand-in with atrium.json, and what AtriumActivityBase.Execute does behind its licence check.</summary>
public class AtriumFixture : IDisposable
{
    public readonly ArServer Server = new ArServer("Demo", "secret", 0).Start();
    public readonly Dictionary<string, string> Settings;

    public AtriumFixture()
    {
        Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "atrium.json")));
        Settings = new Dictionary<string, string> { ["Server Address"] = Server.Server, ["User Name"] = "Demo", ["Password"] = "secret" };
    }

    public void Dispose() => Server.Dispose();

    public static Dictionary<string, string> Inputs(params string[] pairs)
    {
        var inputs = new Dictionary<string, string> { ["Namespace"] = "BMC.CORE", ["Class Name"] = "BMC_ComputerSystem", ["Dataset Name"] = "BMC Asset" };
        foreach (var p in pairs) inputs[p.Substring(0, p.IndexOf('='))] = p.Substring(p.IndexOf('=') + 1);
        return inputs;
    }

    /// <summary>Runs the steps of AtriumActivityBase.Execute that follow VerifyLicense, with the classes it builds.</summary>
    public (ActivityResponse, AtriumActivityBase) Run(string name, Dictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        var activity = (AtriumActivityBase)ActivityHost.Create(ActivityHost.Find(typeof(AtriumActivityBase).Assembly, name), Settings);
        var request = new ActivityRequest(inputs, filters);
        var response = new ActivityResponse(request.Filters);
        var verify = new VerifyContext(request.Inputs);
        verify.VerifyThat("Namespace").IsNotNullOrEmpty();
        verify.VerifyThat("Class Name").IsNotNullOrEmpty();
        verify.VerifyThat("Dataset Name").IsNotNullOrEmpty();
        Call(activity, "Verify", verify);
        Call(activity, "UpdateInputs", request.Inputs);
        using (var client = (IAtriumClient)Call(activity, "CreateAtriumClient"))
            Call(activity, "Execute", new ExecuteContext(client, request, response));
        return (response, activity);
    }

    private static object Call(object activity, string method, params object[] arguments)
    {
        try
        {
            return typeof(AtriumActivityBase).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.Name == method).Invoke(activity, arguments);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    public string Create(string name, params string[] more) =>
        ((CreateInstanceActivity)Run("Create Instance", Inputs(new[] { "Name=" + name }.Concat(more).ToArray())).Item2).InstanceId;

    public List<Dictionary<string, object>> Get(Dictionary<string, string> inputs, params IFilterCriteria[] filters) =>
        Run("Get Instances", inputs, filters).Item1.Items.Select(i => i.ToDictionary(o => o.Key, o => o.Value)).ToList();
}

public class AtriumJobTests : IClassFixture<AtriumFixture>
{
    private readonly AtriumFixture cmdb;

    public AtriumJobTests(AtriumFixture cmdb) { this.cmdb = cmdb; }

    [Fact]
    public void Host_DesignsAndRedesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(AtriumActivityBase).Assembly))
        {
            Assert.Equal(new[] { "BMC.CORE", "BMC.CORE.CONFIG" }, ActivityHost.Design(activity, cmdb.Settings, null).Inputs.Single(i => i.Name == "Namespace").Options);
            var redesigned = ActivityHost.Design(activity, cmdb.Settings, AtriumFixture.Inputs());
            Assert.Equal(new[] { "BMC Asset", "BMC Sample" }, redesigned.Inputs.Single(i => i.Name == "Dataset Name").Options);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, cmdb.Settings, AtriumFixture.Inputs("InstanceId=x"), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void CreateInstance_InTheNamedDataset_ReturnsItsInstanceId()
    {
        var id = cmdb.Create("app-01", "Priority=PRIORITY_1", "CPUCount=8", "PurchaseCost=99.50 USD");
        Assert.StartsWith("OI-", id);
        var item = cmdb.Get(AtriumFixture.Inputs(), new FilterCriteria("InstanceId", Relation.EqualTo, id)).Single();
        Assert.Equal("app-01", item["Name"]);
        Assert.Equal("BMC.ASSET", item["DatasetId"]);
        Assert.Equal("PRIORITY_1", item["Priority"]);
        Assert.Equal(8, item["CPUCount"]);
        Assert.Equal("99.50 USD", item["PurchaseCost"].ToString());
        Assert.Empty(cmdb.Get(AtriumFixture.Inputs("Dataset Name=BMC Sample"), new FilterCriteria("InstanceId", Relation.EqualTo, id)));
    }

    [Fact]
    public void GetInstances_FiltersSortsAndPagesWithinTheDataset()
    {
        cmdb.Create("page-a", "CPUCount=10");
        cmdb.Create("page-b", "CPUCount=30");
        cmdb.Create("page-c", "CPUCount=20");
        var (response, activity) = cmdb.Run("Get Instances", AtriumFixture.Inputs("Sort By=CPUCount", "Ascending Order=false", "Starting At=1", "Maximum Instances=1"),
            new FilterCriteria("Name", Relation.StartsWith, "page-"), new FilterCriteria("CPUCount", Relation.GreaterThan, "5"));
        Assert.Equal(new object[] { "page-c" }, response.Items.Select(i => i.Single(o => o.Key == "Name").Value));
        Assert.Equal(1, ((GetInstancesActivity)activity).InstanceCount);
    }

    [Fact]
    public void UpdateInstance_SetsGivenAttributes()
    {
        var id = cmdb.Create("upd-01", "Description=old");
        cmdb.Run("Update Instance", AtriumFixture.Inputs("InstanceId=" + id, "Description=new", "CPUCount=2"));
        var item = cmdb.Get(AtriumFixture.Inputs(), new FilterCriteria("InstanceId", Relation.EqualTo, id)).Single();
        Assert.Equal("new", item["Description"]);
        Assert.Equal(2, item["CPUCount"]);
        Assert.Equal("upd-01", item["Name"]);
    }

    [Fact]
    public void DeleteInstance_RemovesIt_AndOnlyInItsDataset()
    {
        var id = cmdb.Create("del-01");
        Assert.Throws<AtriumClientException>(() => cmdb.Run("Delete Instance", AtriumFixture.Inputs("Dataset Name=BMC Sample", "InstanceId=" + id)));
        cmdb.Run("Delete Instance", AtriumFixture.Inputs("InstanceId=" + id));
        Assert.Empty(cmdb.Get(AtriumFixture.Inputs(), new FilterCriteria("InstanceId", Relation.EqualTo, id)));
    }

    [Fact]
    public void AdvancedSearch_RunsTheQualificationInTheDataset()
    {
        var (response, activity) = cmdb.Run("Advanced Search", AtriumFixture.Inputs("Search Criteria='CPUCount' >= 2 AND 'Name' LIKE \"%-01\"", "Sort By=Name", "Ascending Order=true"));
        var names = response.Items.Select(i => (string)i.Single(o => o.Key == "Name").Value).ToList();
        Assert.Contains("web-01", names);
        Assert.Contains("db-01", names);
        Assert.DoesNotContain("lab-01", names);
        Assert.Equal(names.OrderBy(x => x, StringComparer.Ordinal), names);
        Assert.Equal(names.Count, ((AdvancedSearchActivity)activity).InstanceCount);
    }

    [Fact]
    public void MonitorInstances_ReturnsAnInstanceCreatedWhileItWaits()
    {
        var monitor = Task.Run(() => cmdb.Run("Monitor Instances", AtriumFixture.Inputs("Monitor Interval (seconds)=1", "Monitor New Instances=true", "Monitor Updated Instances=false"),
            new FilterCriteria("Name", Relation.Contains, "watched")));
        Thread.Sleep(2000);
        cmdb.Create("watched-01");
        Assert.True(monitor.Wait(TimeSpan.FromSeconds(60)));
        Assert.Equal("watched-01", monitor.Result.Item1.Items.Single().Single(o => o.Key == "Name").Value);
    }

    [Fact]
    public void MonitorInstances_KeepsItsClassAttributes_WhenAMonitorForAnotherClassIsBuilt()
    {
        using (var client = new AtriumClient())
        {
            client.Open(cmdb.Server.Server, "Demo", "secret", "");
            var computers = new InstanceMonitor(client) { Namespace = "BMC.CORE", ClassName = "BMC_ComputerSystem" };
            new InstanceMonitor(client) { Namespace = "BMC.CORE.CONFIG", ClassName = "BMC_Dataset" };
            Assert.Contains(computers.Attributes, a => a.Name == "InstanceId");
        }
    }

    [Fact]
    public void RunJob_DoesNothingBeyondItsChecks()
    {
        Assert.Empty(cmdb.Run("Run Job", AtriumFixture.Inputs()).Item1.Items);
    }
}

public class AtriumRuleTests : IClassFixture<AtriumFixture>
{
    private readonly AtriumFixture cmdb;

    public AtriumRuleTests(AtriumFixture cmdb) { this.cmdb = cmdb; }

    private static readonly AttributeInfo[] Attributes =
    {
        new AttributeInfo("200000020", "Name") { DataType = RemedyDataType.Character },
        new AttributeInfo("OBJSTR_ATTR_ID_CREATE_DATE", "CreateDate") { DataType = RemedyDataType.DateTime },
        new AttributeInfo("200000023", "CPUCount") { DataType = RemedyDataType.Integer },
    };

    [Theory]
    [InlineData("Name", Relation.EqualTo, "a \"b\"", "'Name' = \"a \"\"b\"\"\"")]
    [InlineData("CPUCount", Relation.LessThanOrEqualTo, "4", "'CPUCount' <= 4")]
    [InlineData("OBJSTR_ATTR_ID_CREATE_DATE", Relation.GreaterThan, "1970-01-02 00:00:00", "'CreateDate' > 86400")]
    [InlineData("Name", Relation.Contains, "%web%", "'Name' LIKE \"%web%\"")]
    [InlineData("Name", Relation.DoesNotContain, "web", "NOT 'Name' LIKE \"%web%\"")]
    [InlineData("Name", Relation.StartsWith, "web", "'Name' LIKE \"web%\"")]
    [InlineData("Name", Relation.EndsWith, "web", "'Name' LIKE \"%web\"")]
    [InlineData("Name", Relation.Matches, "w_b%", "'Name' LIKE \"w_b%\"")]
    [InlineData("Name", Relation.DoesNotMatch, "w%", "NOT 'Name' LIKE \"w%\"")]
    public void Filters_BecomeQualifications(string name, Relation relation, string value, string expected)
    {
        Assert.Equal(expected, new[] { (IFilterCriteria)new FilterCriteria(name, relation, value) }.WithAttributes(Attributes).GenerateQualifier());
    }

    [Fact]
    public void Filters_AreJoinedWithAnd_AndUnknownOnesRefused()
    {
        Assert.Equal("'Name' = \"a\" AND 'CPUCount' > 1",
            new IFilterCriteria[] { new FilterCriteria("Name", Relation.EqualTo, "a"), new FilterCriteria("CPUCount", Relation.GreaterThan, "1") }.WithAttributes(Attributes).GenerateQualifier());
        Assert.Throws<RunbookException>(() => new IFilterCriteria[] { new FilterCriteria("Nope", Relation.EqualTo, "a") }.WithAttributes(Attributes).GenerateQualifier());
        Assert.Throws<ArgumentException>(() => new IFilterCriteria[] { new FilterCriteria("Name", Relation.After, "a") }.WithAttributes(Attributes).GenerateQualifier());
    }

    [Fact]
    public void CreateInstance_Refusals()
    {
        Assert.Contains("Not a recognized value", Assert.Throws<RunbookException>(() => cmdb.Create("bad", "Priority=PRIORITY_9")).Message);
        Assert.Contains("326", Assert.Throws<AtriumClientException>(() => cmdb.Run("Create Instance", AtriumFixture.Inputs("Description=no name"))).Message);
        Assert.Throws<RunbookException>(() => cmdb.Create("nowhere", "Dataset Name=No Such Dataset"));
    }

    [Fact]
    public void MonitorInstances_WithNoTrigger_IsRefused()
    {
        Assert.Throws<RunbookException>(() => cmdb.Run("Monitor Instances", AtriumFixture.Inputs("Monitor Interval (seconds)=1", "Monitor New Instances=false", "Monitor Updated Instances=false")));
    }
}
