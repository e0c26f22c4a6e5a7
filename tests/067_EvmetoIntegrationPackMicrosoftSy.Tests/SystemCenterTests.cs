using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Activities;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using SystemCenter.Stub;
using Xunit;
using ActivityLogger = Evmeto.Common.Integration.Activity.Log.ActivityLogger;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs begin behind the licence check, where ActivityBase.Execute hands over: the activity's own gateway, the
/// ExecuteContext it builds, and its Execute (SCOM) or, past the SCCM module preamble that the stand-in engine's
/// script language can't run, the command the factory picks for the task.
/// </summary>
public class SystemCenterTests
{
    /// <summary>
    /// Exposes the activity's own CreatePsGateway, so a job runs on the gateway built from the
    /// Configuration set on this instance.
    /// </summary>
    class Sccm : SccmActivity
    {
        public IPsGateway Gateway(ActivityLogger logger) => CreatePsGateway(logger);
    }

    /// <summary>
    /// Also exposes Execute, so the SCOM jobs run the activity's own dispatch rather than calling
    /// the factory directly.
    /// </summary>
    class Scom : ScomActivity
    {
        public IPsGateway Gateway(ActivityLogger logger) => CreatePsGateway(logger);
        public void Run(IExecuteContext ctx) => Execute(ctx);
    }

    /// <summary>Keeps the scripts the SCOM script tasks send, which the stand-in engine's script language can't run.</summary>
    class ScriptRecorder : IPsGateway
    {
        /// <summary>
        /// Keeps every script in the order it is sent; the first is expected to be the module
        /// import and the last the task's own script.
        /// </summary>
        public readonly List<string> Scripts = new List<string>();
        /// <summary>
        /// Answers with an empty result so that a task which only sends a script carries on to its
        /// end.
        /// </summary>
        public PsResponse ExecuteScript(string script) { Scripts.Add(script); return new PsResponse(new Collection<PSObject>()); }
        /// <summary>
        /// Every other way of calling the engine throws, so a script task that took another path
        /// fails the test instead of passing unseen.
        /// </summary>
        public PsResponse ExecuteScript(string script, IDictionary<string, object> parameters) => throw new NotSupportedException();
        public PsResponse Execute(PsRequest request) => throw new NotSupportedException();
        public PsResponse Execute(IEnumerable<PsStatement> statements) => throw new NotSupportedException();
        public void OpenRunspace(ICollection<string> snapIns, ICollection<string> modules) { }
        public void IgnorePsWarning(string substring) { }
        public DateTime LastInvokeTime => DateTime.Now;
        public void Dispose() { }
    }

    /// <summary>
    /// xUnit builds this class anew for each test, so every test starts with an empty site and
    /// management group.
    /// </summary>
    readonly ConfigurationManagerSite site = new ConfigurationManagerSite("PS1");
    readonly OperationsManagerGroup group = new OperationsManagerGroup("scom01", "MG1");

    public SystemCenterTests()
    {
        // Registered before any task runs, so the commands see this test's site and group.
        site.Register();
        group.Register();
    }

    /// <summary>
    /// Splits at the first '=' only, so a value may itself hold '=' and "MAC Address=" gives an
    /// empty value. A pair with no '=' throws, and a repeated key makes ToDictionary throw.
    /// </summary>
    static Dictionary<string, string> Inputs(string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    /// <summary>Runs one SCCM task as SccmActivity.Execute does after its preamble.</summary>
    static ActivityResponse RunSccm(params string[] pairs) => RunSccm(null, pairs);

    /// <summary>
    /// Skips SccmActivity.Execute's module preamble and hands the task straight to the command the
    /// factory picks for it.
    /// </summary>
    static ActivityResponse RunSccm(FilterCriteria[] filters, params string[] pairs)
    {
        var response = new ActivityResponse();
        var logger = new ActivityLogger("Evmeto.SystemCenter.IP", response);
        var activity = new Sccm { Configuration = new SccmConfiguration { Server = "127.0.0.1", Port = 5985, User = "admin", Password = "pw", Drive = "PS1", OpenTimeoutSeconds = 60 } };
        // Each run opens and disposes its own gateway, so no session state carries over from one
        // task to the next.
        using (var gateway = activity.Gateway(logger))
        {
            var ctx = new ExecuteContext(gateway, new ActivityRequest(Inputs(pairs), filters), response, logger);
            // The task name comes from the inputs; a name outside the factory's SCCM table throws
            // ArgumentException before anything runs.
            CommandFactory.CreateCommand("SCCM", ctx.GetInputValue<string>("Task")).Execute(ctx);
        }
        return response;
    }

    static ActivityResponse RunScom(params string[] pairs) => RunScom(null, pairs);

    /// <summary>
    /// Unlike RunSccm, this goes through the activity's own Execute, module import included.
    /// </summary>
    static ActivityResponse RunScom(FilterCriteria[] filters, params string[] pairs)
    {
        var response = new ActivityResponse();
        var logger = new ActivityLogger("Evmeto.SystemCenter.IP", response);
        var activity = new Scom { Configuration = new ScomConfiguration { Server = "scom01", User = "ops", Password = "pw" } };
        using (var gateway = activity.Gateway(logger))
            activity.Run(new ExecuteContext(gateway, new ActivityRequest(Inputs(pairs), filters), response, logger));
        return response;
    }

    /// <summary>
    /// Single throws if the name is missing or was published twice, so every lookup also checks
    /// that the name was published exactly once.
    /// </summary>
    static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    /// <summary>
    /// One value for each published item; each item must carry the name exactly once.
    /// </summary>
    static IEnumerable<object> Items(ActivityResponse response, string name) =>
        response.Items.Select(i => i.Single(o => o.Key == name).Value);

    [Fact]
    public void Sccm_CreatesPackageAndDeviceProgram_ThenGetsAndDistributesIt()
    {
        var created = RunSccm("Task=Create Package", "Name=Office", "Version=16", "Manufacturer=Contoso");
        var id = (string)Items(created, "Package ID").Single();
        Assert.Equal("Office", Items(created, "Package Name").Single());

        var program = RunSccm("Task=Create Program", "Program Type=Device", "Program Name=Install", "Package ID=" + id, "Command Line=setup.exe /q");
        Assert.Equal(new object[] { "Install" }, Items(program, "Program Name"));
        Assert.Equal("Office", Items(program, "Package Name").Single());

        RunSccm("Task=Start Content Distribution", "Content Type=Package", "Find Content By=ID", "Package ID=" + id, "Distribution Point Name=dp01.contoso.com");
        Assert.Equal(new[] { "dp01.contoso.com" }, (List<string>)site.Packages.Single().Get("DistributedTo"));

        // Visio gets no version and falls outside "Off*", so the lookup below has to single out
        // Office.
        RunSccm("Task=Create Package", "Name=Visio");
        var got = RunSccm("Task=Get Package", "Package Name=Off*");
        Assert.Equal(1, Published(got, "Package Count"));
        Assert.Equal("16", Items(got, "Version").Single());
    }

    [Fact]
    public void Sccm_UpdatePackageByName_RenamesIt_AndPublishesItUnderTheNewName()
    {
        RunSccm("Task=Create Package", "Name=Office");

        var updated = RunSccm("Task=Update Package", "Update By=Name", "Package Name=Office", "New Name=Office 2024", "Distribution Priority=High",
            "Multicast Allow=true", "Multicast Encrypt=true");

        Assert.Equal(new object[] { "Office 2024" }, Items(updated, "Package Name"));
        // The site keeps the priority as a uint, and High is expected to be stored as 1.
        Assert.Equal(1u, site.Packages.Single().Get("Priority"));
    }

    [Fact]
    public void Sccm_SoftwareUpdateGroup_IsCreatedFromKnownUpdates_AndAnUnknownUpdateFailsTheTask()
    {
        var kb1 = site.AddSoftwareUpdate("5001", "Cumulative Update 1");
        var kb2 = site.AddSoftwareUpdate("5002", "Cumulative Update 2");

        // Several update IDs go in one input, separated by ", ".
        var created = RunSccm("Task=Create Software Update Group", "Name=Patch Tuesday", "Update ID=" + kb1.Get("CI_ID") + ", " + kb2.Get("CI_ID"));
        Assert.Equal("Patch Tuesday", Items(created, "Name").Single());

        var updates = RunSccm("Task=Get Software Update", "Update Group Name=Patch*");
        Assert.Equal(new object[] { "5001", "5002" }, Items(updates, "Article ID"));

        // Update 99 is unknown to the site, so the task fails.
        var error = Assert.Throws<CommandFailureException>(() => RunSccm("Task=Create Software Update Group", "Name=Broken", "Update ID=99"));
        Assert.StartsWith("SCCM: Create Software Update Group failure.", error.Message);
        // The failed run still leaves "Broken" behind, so the group exists before the unknown
        // update makes the task fail.
        Assert.Equal(new object[] { "Patch Tuesday", "Broken" }, Items(RunSccm("Task=Get Software Update Group"), "Name"));
    }

    [Fact]
    public void Sccm_UpdateAddAndGroupChange_RunUnderTheGroupsLock_WhichIsReleasedAfterwards()
    {
        var kb1 = site.AddSoftwareUpdate("5001", "Cumulative Update 1");
        var kb2 = site.AddSoftwareUpdate("5002", "Cumulative Update 2");
        var id = Items(RunSccm("Task=Create Software Update Group", "Name=Patch Tuesday", "Update ID=" + kb1.Get("CI_ID")), "ID").Single();
        var group = site.Groups.Single();
        var seen = new List<object>();
        // Replaces the site's cmdlet to record the lock state at the moment of the call, and the
        // name it was given.
        CommandRegistry.Register("Set-CMSoftwareUpdateGroup", p => { seen.Add(group.Get("LockState")); seen.Add(p["NewName"]); return null; }, ConfigurationManagerSite.Module);

        RunSccm("Task=Add Software Update To Group", "Software Update Group ID=" + id, "Software Update ID=" + kb2.Get("CI_ID"));
        RunSccm("Task=Update Software Update Group", "ID=" + id, "New Name=Patch Wednesday");

        // The added update is appended after the one the group was created with.
        Assert.Equal(new[] { kb1.Get("CI_ID"), kb2.Get("CI_ID") }, ((List<uint>)group.Get("Updates")).Cast<object>());
        // The lock is expected to be held (1) while the cmdlet runs; the check below shows it
        // released (0) afterwards.
        Assert.Equal(new object[] { 1, "Patch Wednesday" }, seen);
        Assert.Equal(0, group.Get("LockState"));
    }

    [Fact]
    public void Sccm_GroupLockedByAnotherSession_FailsTheTask_AndStaysLocked()
    {
        var kb1 = site.AddSoftwareUpdate("5001", "Cumulative Update 1");
        var id = Items(RunSccm("Task=Create Software Update Group", "Name=Patch Tuesday", "Update ID=" + kb1.Get("CI_ID")), "ID").Single();
        // Stands in for another session's lock by setting the state directly on the site's group.
        site.Groups.Single().Set("LockState", 1);

        Assert.Throws<CommandFailureException>(() => RunSccm("Task=Update Software Update Group", "ID=" + id, "New Name=Patch Wednesday", "Clear Software Updates=true"));

        // Neither the rename nor the clearing reached the group.
        Assert.Equal("Patch Tuesday", site.Groups.Single().Get("LocalizedDisplayName"));
        // The failing run leaves the other session's lock in place.
        Assert.Equal(1, site.Groups.Single().Get("LockState"));
    }

    [Fact]
    public void Sccm_ImportedComputer_IsFoundInItsCollection_AndRemovedByResourceId()
    {
        site.AddCollection("Kiosks", "PS100010");
        RunSccm("Task=Import Computer", "Computer Name=KIOSK01", "MAC Address=00:11:22:33:44:55", "Collection Name=Kiosks");
        // DESK01 joins no collection, so the lookup by collection must leave it out.
        RunSccm("Task=Import Computer", "Computer Name=DESK01", "MAC Address=00:11:22:33:44:66");

        var kiosks = RunSccm("Task=Get Device", "Collection Name=Kiosks");
        Assert.Equal(new object[] { "KIOSK01" }, Items(kiosks, "Name"));

        // Removal takes the numeric Resource ID that Get Device published, not the computer name.
        RunSccm("Task=Remove Device", "Device ID=" + Items(kiosks, "Resource ID").Single());
        Assert.Equal(new[] { "DESK01" }, site.Devices.Select(d => d.Get("Name")));

        // Merge If Exists defaults to true in the designer; a run that clears it meets the existing record.
        Assert.Throws<CommandFailureException>(() => RunSccm("Task=Import Computer", "Computer Name=DESK01", "MAC Address=00:11:22:33:44:77", "Merge If Exists=false"));
    }

    [Fact]
    public void Sccm_GetDevice_KeepsTheDevicesItsFilterMatches()
    {
        // All three share one MAC address and differ only in name.
        foreach (var name in new[] { "KIOSK01", "kiosk02", "DESK01" })
            RunSccm("Task=Import Computer", "Computer Name=" + name, "MAC Address=00:11:22:33:44:55");

        // StartsWith compares case-sensitively here: "kiosk02" is expected to stay out.
        var got = RunSccm(new[] { new FilterCriteria("Name", Relation.StartsWith, "KIOSK") }, "Task=Get Device");
        Assert.Equal(new object[] { "KIOSK01" }, Items(got, "Name"));
        Assert.Equal(1, Published(got, "Device Count"));
    }

    [Theory]
    [InlineData("Create Program", "Program Type=Standard", "Program Name=Install", "Command Line=setup.exe", "Package ID")]
    [InlineData("Import Computer", "Computer Name=PC1", "MAC Address=", "", "MAC Address")]
    [InlineData("Create Package", "Description=x", "", "", "Name")]
    public void Sccm_MissingRequiredInput_FailsBeforeAnythingReachesTheSite(string task, string a, string b, string c, string missing)
    {
        // Blank pairs are dropped so that each case can pass fewer inputs. "MAC Address=" still
        // arrives, with an empty value, and still counts as missing.
        var error = Assert.Throws<CommandFailureException>(() => RunSccm(new[] { "Task=" + task, a, b, c }.Where(p => p != "").ToArray()));
        Assert.StartsWith("SCCM: " + task + " failure.", error.Message);
        Assert.Contains(missing, error.Message);
        // The input check must fail before any package or device is created.
        Assert.Empty(site.Packages);
        Assert.Empty(site.Devices);
    }

    [Fact]
    public void Sccm_RemoveDevice_RejectsAnIdThatIsNoNumber()
    {
        // The Device ID must parse as a number; a computer name fails the task.
        Assert.Throws<CommandFailureException>(() => RunSccm("Task=Remove Device", "Device ID=KIOSK01"));
    }

    [Theory]
    [InlineData("Task=Start Content Distribution|Content Type=Boot Image|Find Content By=Name", "Boot Image Name", "Disable Detect Associated Content Dependencies")]
    [InlineData("Task=Update Package|Update By=Name", "Package Name", "Package ID")]
    [InlineData("Task=Create Program|Program Type=Device", "Program Name", "Run Mode")]
    public void Sccm_Redesign_DrawsTheInputsOfTheChosenTaskAndOptions(string inputs, string shown, string hidden)
    {
        // Design is given the task and option inputs already chosen, and must draw only the inputs
        // that go with them.
        var names = ActivityHost.Design(typeof(SccmActivity), new Dictionary<string, string>(), Inputs(inputs.Split('|'))).Inputs.Select(i => i.Name).ToList();
        Assert.Contains(shown, names);
        Assert.DoesNotContain(hidden, names);
    }

    [Fact]
    public void Scom_TaskList_OffersGetAlert()
    {
        // With no inputs chosen, Design offers the full task list.
        var task = ActivityHost.Design(typeof(ScomActivity), new Dictionary<string, string>(), null).Inputs.Single(i => i.Name == "Task");
        Assert.Contains("Get Alert", task.Options);
    }

    [Theory]
    [InlineData("SCCM", "Reboot Device")]
    [InlineData("SCCM", "get device")]
    [InlineData("SCOM", "Get Device")]
    public void CommandFactory_RejectsTasksOutsideItsTable(string category, string task)
    {
        // Tasks are looked up exactly as written, case included: "get device" is refused, and "Get
        // Device" is not in the SCOM table.
        var error = Assert.Throws<ArgumentException>(() => CommandFactory.CreateCommand(category, task));
        Assert.Contains(category + ": " + task, error.Message);
    }

    [Fact]
    public void Scom_GetClass_ImportsTheModule_AndPublishesTheClassesOfTheManagementServer()
    {
        group.Add("Class", "Name", "Microsoft.Windows.Computer", "DisplayName", "Windows Computer", "Abstract", false);
        group.Add("Class", "Name", "Microsoft.Windows.Server.Computer", "DisplayName", "Windows Server", "Abstract", false);
        // System.Entity falls outside "Microsoft.Windows.*", so two classes are expected.
        group.Add("Class", "Name", "System.Entity", "DisplayName", "Object", "Abstract", true);

        var response = RunScom("Task=Get Class", "Name=Microsoft.Windows.*", "Computer Name=scom01", "SCOM User=ops", "SCOM User Password=pw");

        Assert.Equal(2, Published(response, "Class Count"));
        Assert.Equal(new object[] { "Windows Computer", "Windows Server" }, Items(response, "Display Name"));
        // The management group comes from the registered group, MG1, not from the server name.
        Assert.Equal("MG1", Items(response, "Management Group").First());
    }

    [Fact]
    public void Scom_GetClassInstance_FiltersLastModifiedByAsTheUserName()
    {
        group.Add("ClassInstance", "Name", "web01", "LastModifiedBy", "CONTOSO\\ann", "LastModified", new DateTime(2024, 5, 1));
        group.Add("ClassInstance", "Name", "web02", "LastModifiedBy", "CONTOSO\\bob", "LastModified", new DateTime(2024, 5, 2));

        var response = RunScom(new[] { new FilterCriteria("Last Modified By", Relation.EqualTo, "CONTOSO\\ann") }, "Task=Get Class Instance");

        Assert.Equal(new object[] { "web01" }, Items(response, "Name"));
    }

    [Fact]
    public void Scom_GetAlert_SelectsByEachGivenInput()
    {
        group.Add("Alert", "Name", "Disk full", "Severity", "Error", "ResolutionState", 0, "Owner", "ann");
        group.Add("Alert", "Name", "Disk slow", "Severity", "Warning", "ResolutionState", 0, "Owner", "ann");
        // Matches the name and severity but has another resolution state; the second alert differs
        // by severity. Each given input narrows the result.
        group.Add("Alert", "Name", "Disk full", "Severity", "Error", "ResolutionState", 255, "Owner", "bob");

        var response = RunScom("Task=Get Alert", "Name=Disk*", "Severity=Error", "Resolution State=0");

        Assert.Equal(new object[] { "ann" }, Items(response, "Owner"));
    }

    [Fact]
    public void Scom_RuleFilter_ComparesConditionDetectionByItsName()
    {
        var outputs = new[] { BindOutput.StringProperty("ConditionDetection").To("Condition Detection"), BindOutput.StringProperty("Name").To("Name") };
        var filters = new[] { new FilterCriteria("Condition Detection", Relation.EqualTo, "Threshold"), new FilterCriteria("Name", Relation.StartsWith, "Disk") };

        // EqualTo on Condition Detection compares its Name as -ceq, and StartsWith becomes -cLike
        // with a trailing '*'. Both are case-sensitive, and the clauses are joined by -and in
        // filter order.
        Assert.Equal("($_.ConditionDetection.Name -ceq \"Threshold\") -and ($_.Name -cLike \"Disk*\")", GetScomRuleCmd.RuleFilterBuilder.Instance(outputs).Build(filters));
    }

    [Fact]
    public void Scom_FailsWithTheTaskName_WhenTheManagementServerIsAnother()
    {
        // The configured server is scom01, so naming scom02 must fail, and the message must carry
        // the task name.
        var error = Assert.Throws<CommandFailureException>(() => RunScom("Task=Get Monitor", "Computer Name=scom02"));
        Assert.StartsWith("SCOM: Get Monitor failure.", error.Message);
    }

    static string ScomScript(params string[] pairs)
    {
        var recorder = new ScriptRecorder();
        var response = new ActivityResponse();
        // The password holds an ASCII apostrophe and a U+2019 right quotation mark. PowerShell
        // treats both as single quotes in a single-quoted string, so both must be doubled.
        new Scom().Run(new ExecuteContext(recorder, new ActivityRequest(Inputs(pairs.Concat(new[] { "Computer Name=scom01", "SCOM User=ops", "SCOM User Password=O'Neil\u2019s" }).ToArray())),
            response, new ActivityLogger("Evmeto.SystemCenter.IP", response)));
        // The module import goes out as a script of its own before the task's script.
        Assert.Equal("Import-Module OperationsManager", recorder.Scripts[0]);
        return recorder.Scripts.Last();
    }

    [Theory]
    [InlineData("Task=Start Task", "Instance Id=i'1", "Task Id=t1")]
    [InlineData("Task=Reset Monitoring State", "Monitoring Rule Id=r1", "Monitoring Class Id=c1", "Monitoring Object Id=i'1")]
    [InlineData("Task=Install Agent", "Dns Host Name=i'1", "", "")]
    public void Scom_ScriptTasks_QuoteEveryValueTheySplice(string task, string a, string b, string c = "")
    {
        // Each case passes "i'1" through a different input, and that input must come out as
        // 'i''1'.
        var script = ScomScript(new[] { task, a, b, c }.Where(p => p != "").ToArray());
        Assert.Contains("$pwStr = 'O''Neil\u2019\u2019s';", script);
        Assert.Contains("'i''1'", script);
        Assert.Contains("$computer = 'scom01';", script);
    }

    [Fact]
    public void Scom_InstallAgent_NamesAnAccountOnlyWhenItsUserAndPasswordAreBothGiven()
    {
        // Action Account User is given without its password, so no -ActionAccount may be written.
        // The agent account has both, so it is named.
        var script = ScomScript("Task=Install Agent", "Dns Host Name=web01", "Action Account User=svc", "Agent Action Account User=agent", "Agent Action Account Password=pw",
            "Primary Management Server Name=ms01");
        Assert.DoesNotContain("-ActionAccount", script);
        Assert.Contains("-AgentActionAccount $AgentAccount", script);
        Assert.Contains("-Name $primaryMgmtServerName", script);
    }

    [Fact]
    public void Scom_StartTask_NeedsInstanceAndTask()
    {
        // Instance Id alone is not enough; the missing Task Id must be named in the failure.
        var error = Assert.Throws<CommandFailureException>(() => RunScom("Task=Start Task", "Instance Id=1"));
        Assert.Contains("Task Id", error.Message);
    }
}
