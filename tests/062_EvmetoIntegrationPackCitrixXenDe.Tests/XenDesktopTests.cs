using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Activities;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using XenDesktop.Stub;
using Xunit;

/// <summary>Behind the licence check: the gateway and ExecuteContext each activity builds, against a freshly seeded Broker stand-in.</summary>
public class XenDesktopTests
{
    private readonly Broker broker;

    /// <summary>
    /// xUnit builds a new instance per test, so every test starts from a freshly read seed.json.
    /// </summary>
    public XenDesktopTests()
    {
        var seed = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        broker = new Broker(seed);
        broker.Register();
    }

    private static ActivityResponse Run(string activity, string[] inputs, params IFilterCriteria[] filters)
    {
        var response = new ActivityResponse();
        // Server and port are always set; an input with the same name replaces them.
        var all = new Dictionary<string, string> { ["XenDesktop Server"] = "ddc01", ["XenDesktop Server Port"] = "80" };
        foreach (var input in inputs)
            all[input.Split('=')[0]] = input.Substring(input.IndexOf('=') + 1);
        var request = new ActivityRequest(all, filters);
        // The gateway is disposed after each run.
        using (var gateway = PsGatewayFactory.CreateRemoteGateway("127.0.0.1", "5985", "CORP\\admin", "secret", false, false, false, false, new ActivityLogger("XenDesktop", response)))
            new ExecuteContext(gateway, response).Execute(new ActivityCommand(activity, request.Inputs, request.Filters));
        return response;
    }

    private static List<string> Column(ActivityResponse response, string name) =>
        response.Items.Select(i => Convert.ToString(i.First(p => p.Key == name).Value)).ToList();

    private Dictionary<string, object> Machine(string name) => broker.Records["Machine"].Single(m => (string)m["MachineName"] == name);

    [Fact]
    public void Get_machine_filters_on_the_server_and_publishes_each_machine()
    {
        // "CORP\FIN" with wildcard-right matches names starting with it. The power state then
        // leaves only FIN-001.
        var response = Run("Get Machine", new string[0], new FilterCriteria("Machine Name", Relation.EqualsWildcardRight, "CORP\\FIN"), new FilterCriteria("Power State", Relation.Equals, "On"));
        Assert.Equal(new[] { "CORP\\FIN-001" }, Column(response, "Machine Name"));
        Assert.Equal("Finance Desktops", Column(response, "Desktop Group Name").Single());
    }

    [Fact]
    public void Get_machine_catalog_desktop_group_and_session_by_input()
    {
        Assert.Equal(new[] { "Win10 Static" }, Column(Run("Get Machine Catalog", new[] { "Name=*Static" }), "Name"));
        Assert.Equal(new[] { "Engineering" }, Column(Run("Get Desktop Group", new[] { "Name=Engineering" }), "Name"));
        Assert.Equal(new[] { "CORP\\grace" }, Column(Run("Get Session", new[] { "Desktop Group Name=Finance Desktops" }), "User Name"));
    }

    [Fact]
    public void Return_total_record_count_publishes_the_count_the_server_reports_beyond_a_page()
    {
        // One record per page, while the total still counts all four machines.
        var response = Run("Get Machine", new[] { "Return Total Record Count=true", "Max Record Count=1" });
        Assert.Single(response.Items);
        Assert.Contains(response.Published, p => p.Key == "Total Record Count" && (int)p.Value == 4);
    }

    [Fact]
    public void Filter_values_are_escaped_and_unknown_filters_refused()
    {
        // The quote and "-or" must stay part of the value, so nothing matches rather than more.
        var response = Run("Get Machine", new string[0], new FilterCriteria("Machine Name", Relation.Equals, "CORP\\FIN-001\" -or \"1"));
        Assert.Empty(response.Items);
        Assert.ThrowsAny<Exception>(() => Run("Get Machine", new string[0], new FilterCriteria("No Such Output", Relation.Equals, "x")));
    }

    [Fact]
    public void Power_actions_send_the_broker_action_that_each_activity_and_force_choose()
    {
        Run("Start Machine", new[] { "Machine Name=CORP\\FIN-002" });
        Run("Shutdown Machine", new[] { "Machine Name=CORP\\FIN-001", "Force=true" });
        Run("Restart Machine", new[] { "Machine Name=CORP\\ENG-001", "Force=false" });
        // Actions are recorded in call order. Shutdown with Force true sends TurnOff; Restart with
        // Force false sends Restart.
        Assert.Equal(new[] { "CORP\\FIN-002:TurnOn", "CORP\\FIN-001:TurnOff", "CORP\\ENG-001:Restart" }, broker.PowerActions);
        Assert.Equal("On", Machine("CORP\\FIN-002")["PowerState"]);
    }

    [Fact]
    public void Set_maintenance_mode_and_stop_session()
    {
        Run("Set Maintenance Mode", new[] { "Machine Name=CORP\\FIN-001", "Maintenance Mode Enabled=true" });
        Assert.Equal(true, Machine("CORP\\FIN-001")["InMaintenanceMode"]);
        Run("Stop Session", new[] { "Session UID=501" });
        // Session 501 is expected to be the only seeded session.
        Assert.Empty(broker.Records["Session"]);
    }

    [Fact]
    public void Add_machine_to_a_catalog_then_to_a_group_and_remove_it_again()
    {
        var added = Run("Add Machine", new[] { "Add Machine To=Machine Catalog", "Machine Name=CORP\\NEW-01", "Hosted Machine ID=vm-77", "Machine Catalog UID=1", "Hypervisor Connection Name=vSphere Lab" });
        // Catalog UID 1 is "Win10 Pooled" in the seed.
        Assert.Equal("Win10 Pooled", Machine("CORP\\NEW-01")["CatalogName"]);
        Assert.NotEmpty(added.Items.Concat(new[] { added.Published }));
        Run("Add Machine", new[] { "Add Machine To=Desktop (Delivery) Group", "Machine Name=CORP\\NEW-01", "Desktop Group UID=1" });
        Assert.Equal(1, Machine("CORP\\NEW-01")["DesktopGroupUid"]);
        // The machine leaves the group before it leaves the catalog.
        Run("Remove Machine", new[] { "Remove Machine From=Desktop (Delivery) Group", "Machine Name=CORP\\NEW-01", "Desktop Group UID=1" });
        Run("Remove Machine", new[] { "Remove Machine From=Machine Catalog", "Machine Name=CORP\\NEW-01" });
        Assert.DoesNotContain(broker.Records["Machine"], m => (string)m["MachineName"] == "CORP\\NEW-01");
    }

    [Fact]
    public void Unknown_catalog_or_machine_ends_in_an_error()
    {
        // Catalog UID 99 and CORP\NOPE are absent from the seed, and "Elsewhere" is not a target
        // choice.
        Assert.ThrowsAny<Exception>(() => Run("Add Machine", new[] { "Add Machine To=Machine Catalog", "Machine Name=CORP\\NEW-02", "Hosted Machine ID=vm-78", "Machine Catalog UID=99", "Hypervisor Connection Name=vSphere Lab" }));
        Assert.ThrowsAny<Exception>(() => Run("Start Machine", new[] { "Machine Name=CORP\\NOPE" }));
        Assert.ThrowsAny<Exception>(() => Run("Add Machine", new[] { "Add Machine To=Elsewhere", "Machine Name=CORP\\NEW-02" }));
    }

    [Fact]
    public void Assign_and_remove_user_on_a_machine_a_private_desktop_and_a_shared_group()
    {
        Run("Assign User", new[] { "Assign User To=Machine", "User Name=CORP\\grace", "Machine Name=CORP\\SPARE-01" });
        Assert.Contains("CORP\\grace", (string[])Machine("CORP\\SPARE-01")["AssociatedUserNames"]);
        Run("Remove User", new[] { "Remove User From=Private (Static) Desktop", "User Name=CORP\\ada", "Private (Static) Desktop Name=CORP\\ENG-001" });
        Assert.Empty((string[])Machine("CORP\\ENG-001")["AssociatedUserNames"]);
        Run("Assign User", new[] { "Assign User To=Shared (Random) Group", "User Name=CORP\\grace", "Shared (Random) Group UID=1" });
        // Assigning to a shared group touches both the access policy rule and the entitlement
        // rule.
        Assert.Contains("CORP\\grace", (string[])broker.Records["AccessPolicyRule"][0]["IncludedUsers"]);
        Assert.Contains("CORP\\grace", (string[])broker.Records["EntitlementPolicyRule"].Single()["IncludedUsers"]);
        Run("Remove User", new[] { "Remove User From=Shared (Random) Group", "User Name=CORP\\grace", "Shared (Random) Group UID=1" });
        Assert.Empty((string[])broker.Records["EntitlementPolicyRule"].Single()["IncludedUsers"]);
        // Removing a user from group 2 is expected to fail.
        Assert.ThrowsAny<Exception>(() => Run("Remove User", new[] { "Remove User From=Shared (Random) Group", "User Name=CORP\\ada", "Shared (Random) Group UID=2" }));
    }

    [Fact]
    public void Run_powershell_script_publishes_what_the_script_returns()
    {
        var response = Run("Run PowerShell Script", new[] { "Script Text=Get-BrokerCatalog -Name 'Win10 Pooled'" });
        Assert.Contains("Win10 Pooled", string.Join(" ", response.Published.Select(p => Convert.ToString(p.Value)).Concat(response.Items.SelectMany(i => i.Select(p => Convert.ToString(p.Value))))));
    }

    /// <summary>
    /// The configuration is set directly. Connection builds the gateway the activity would, then
    /// disposes it and returns its connection info.
    /// </summary>
    private class Designed : GetMachineActivity
    {
        public Designed(bool skipCn, bool skipRevocation) => Configuration = new XenDesktopConfiguration
        {
            XenDesktopServer = "ddc01", XenDesktopServerPort = "80", XenDesktopSdkHost = "127.0.0.1", XenDesktopSdkHostPort = "5985",
            XenDesktopUser = "CORP\\admin", XenDesktopUserPassword = "secret", UseSsl = false, SkipCnCheck = skipCn, SkipRevocationCheck = skipRevocation
        };

        public PsConnectionInfo Connection() { using (var gateway = (PsGatewayBase)CreatePsGateway()) return gateway.ConnectionInfo; }
    }

    [Fact]
    public void Design_lists_the_sites_catalogs_and_groups_on_their_filters()
    {
        var designer = new ActivityDesigner();
        new Designed(false, false).Design(designer);
        // Options are compared in seed order.
        Assert.Equal(new[] { "Win10 Pooled", "Win10 Static" }, designer.Filters.Single(f => f.Name == "Machine Catalog Name").Options);
        Assert.Equal(new[] { "Finance Desktops", "Engineering" }, designer.Filters.Single(f => f.Name == "Desktop Group Name").Options);
    }

    [Fact]
    public void Registration_state_filter_offers_the_broker_registration_states()
    {
        var designer = new ActivityDesigner();
        new Designed(false, false).Design(designer);
        Assert.Equal(new[] { "Unregistered", "Initializing", "Registered", "AgentError" }, designer.Filters.Single(f => f.Name == "Registration State").Options);
    }

    [Fact]
    public void First_design_has_the_input_of_the_default_target()
    {
        // Each activity is paired with the input its default target shows on first design.
        foreach (var (activity, input) in new (ActivityBase, string)[] { (new AddMachineActivity(), "Desktop Group UID"), (new AssignUserActivity(), "Private (Static) Desktop Name") })
        {
            var designer = new ActivityDesigner();
            activity.Configuration = new Designed(false, false).Configuration;
            activity.Design(designer);
            Assert.Contains(designer.Inputs, i => i.Name == input);
        }
    }

    [Fact]
    public void A_missing_configuration_setting_is_refused()
    {
        var activity = new Designed(false, false);
        activity.Configuration.XenDesktopServer = "";
        // The error appears when the gateway is created.
        Assert.Contains("must specify a valid XenDesktop Server", Assert.ThrowsAny<Exception>(() => activity.Connection()).Message);
    }

    [Fact]
    public void The_configurations_cn_and_revocation_checks_reach_the_connection_under_their_own_names()
    {
        // The two flags get different values, so a swap between them would show.
        var connection = new Designed(true, false).Connection();
        Assert.True(connection.SkipCnCheck);
        Assert.False(connection.SkipRevocationCheck);
    }
}
