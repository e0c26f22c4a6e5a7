using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Activities;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Exchange.Stub;
using Orchestrator.Host;
using SharePoint.Stub;
using Xunit;
using ActivityLogger = Evmeto.Common.Integration.Activity.Log.ActivityLogger;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs begin behind the licence check, where the activities hand over: Run Exchange Task's execute context
/// on the WinRM gateway that ExchangeOnlineGateway opens (its Connect-ExchangeOnline script is past what the
/// stand-in engine's script language runs), and Run SharePoint Task's context on SharePointService.
/// </summary>
public class Office365Tests : IDisposable
{
    /// <summary>
    /// Sites, users and claims all live under this root URL; RunSharePoint always uses it as the
    /// resource URL.
    /// </summary>
    const string Root = "https://contoso.sharepoint.example";
    /// <summary>
    /// Claim encoding goes through this admin URL; the last test passes Root in its place and
    /// expects the task to fail.
    /// </summary>
    const string Admin = "https://contoso-admin.sharepoint.example";

    readonly ExchangeOrganization exchange = new ExchangeOrganization("contoso.example");
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh organization and
    /// tenant. Parallelization is off for the assembly, so only one tenant is registered at a time,
    /// and Dispose unregisters it.
    /// </summary>
    readonly SharePointTenant tenant = new SharePointTenant(Root, Admin).AddAccount("admin@contoso.example", "pw").Register();

    public Office365Tests()
    {
        // Order matters: the litigation hold test reads Mailboxes[0] as this mailbox, and the
        // members test expects this alias first.
        exchange.AddMailbox("ann", "Ann Lee");
        exchange.AddMailbox("bob", "Bob Ray");
        exchange.Register();
    }

    public void Dispose() => tenant.Unregister();

    /// <summary>
    /// Splits at the first '=' only, so "Name=a=b" gives key "Name" and value "a=b". A pair with no
    /// '=' throws, and so does a repeated key.
    /// </summary>
    static Dictionary<string, string> Inputs(string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    /// <summary>
    /// Null filters mean the request carries no filter criteria.
    /// </summary>
    static ActivityResponse RunExchange(params string[] pairs) => RunExchange(null, pairs);

    static ActivityResponse RunExchange(FilterCriteria[] filters, params string[] pairs)
    {
        var response = new ActivityResponse();
        var logger = new ActivityLogger("Evmeto.Office365.IP", response);
        // Each run opens and disposes its own gateway and runspace, so no session state carries
        // from one task to the next.
        using (var gateway = new RemoteGateway(PsConnectionInfo.Create("127.0.0.1", 5986, "winrm", "pw", useSsl: true), logger))
        {
            gateway.OpenRunspace(null, null);
            var ctx = new ExecuteContextPs(gateway, new ActivityRequest(Inputs(pairs), filters), response, logger);
            // The Task input alone picks the command, so each call must supply it.
            CommandFactory.CreateCommand("Exchange", ctx.GetInputValue<string>("Task")).Execute(ctx);
        }
        return response;
    }

    static ActivityResponse RunSharePoint(string user, string adminUrl, params string[] pairs) => RunSharePoint(user, adminUrl, null, pairs);

    static ActivityResponse RunSharePoint(string user, string adminUrl, FilterCriteria[] filters, params string[] pairs)
    {
        var response = new ActivityResponse();
        var logger = new ActivityLogger("Evmeto.Office365.IP", response);
        var configuration = new SharePointConfiguration
        {
            SharePointAdminUser = user, SharePointAdminPassword = "pw", SharePointResourceUrl = Root, SharePointTenantAdminUrl = adminUrl,
            ConfigurationFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SharePointConfiguration.ConfigFileName)
        };
        // No gateway here: the SharePoint context talks to SharePointService directly.
        var ctx = new ExecuteContextSp(new SharePointService(configuration.SharePointServiceConfig, logger), new ActivityRequest(Inputs(pairs), filters), response, logger);
        CommandFactory.CreateCommand("SharePoint", ctx.GetInputValue<string>("Task")).Execute(ctx);
        return response;
    }

    /// <summary>
    /// Published values are searched before item values, so a response-level value wins over an
    /// item value with the same key. First throws if the name appears nowhere.
    /// </summary>
    static object Published(ActivityResponse response, string name) =>
        response.Published.Concat(response.Items.SelectMany(i => i)).First(p => p.Key == name).Value;

    [Fact]
    public void Exchange_EnablesLitigationHold_AndGetsIt()
    {
        RunExchange("Task=Enable Mailbox Litigation Hold", "Mailbox Identity=ann", "Litigation Hold Duration (days)=30");

        // The hold was set by alias and is read back by full address, so lookup must accept both.
        var got = RunExchange("Task=Get Mailbox Litigation Hold", "Mailbox Identity=ann@contoso.example");
        // Convert.ToString compares the published values as text, whatever type the task publishes
        // them as.
        Assert.Equal("True", Convert.ToString(Published(got, "Litigation Hold Enabled")));
        Assert.Equal("30", Convert.ToString(Published(got, "Litigation Hold Duration")));

        RunExchange("Task=Disable Mailbox Litigation Hold", "Mailbox Identity=ann");
        Assert.Equal(false, exchange.Mailboxes[0].Properties["LitigationHoldEnabled"].Value);
    }

    [Fact]
    public void Exchange_UnknownMailbox_FailsTheTask()
    {
        // Only the exception message is pinned: it must name the identity that was not found.
        var ex = Assert.ThrowsAny<Exception>(() => RunExchange("Task=Get Mailbox Litigation Hold", "Mailbox Identity=zed"));
        Assert.Contains("zed", ex.Message);
    }

    [Fact]
    public void Exchange_AddsDistributionGroup_AddsAMember_AndListsMembers()
    {
        var added = RunExchange("Task=Add Distribution Group", "Name=Sales", "Member Identities=ann");
        Assert.Equal("Sales", Published(added, "Name"));

        RunExchange("Task=Add Distribution Group Member", "Distribution Group Identity=Sales", "Member Identity=bob");
        var members = RunExchange("Task=Get Distribution Group Members", "Distribution Group Identity=Sales");
        // Members come back in join order: the one named at creation, then the one added later.
        Assert.Equal(new[] { "ann", "bob" }, members.Items.Select(i => Convert.ToString(i.First(p => p.Key == "Alias").Value)));
    }

    [Fact]
    public void Exchange_GetDistributionGroup_FiltersByName_AndRefusesAnrWithFilters()
    {
        RunExchange("Task=Add Distribution Group", "Name=Sales");
        RunExchange("Task=Add Distribution Group", "Name=Support");
        var filter = new[] { new FilterCriteria("Name", Microsoft.SystemCenter.Orchestrator.Integration.Relation.EqualTo, "Support") };

        var got = RunExchange(filter, "Task=Get Distribution Group");
        Assert.Equal(new object[] { "Support" }, got.Items.Select(i => i.First(p => p.Key == "Name").Value));
        // A filter together with the Name Starts With input must fail the task.
        Assert.ThrowsAny<Exception>(() => RunExchange(filter, "Task=Get Distribution Group", "Name Starts With=S"));
    }

    [Fact]
    public void Exchange_GetDistributionGroup_DoesNotContainLeavesOutTheGroupsWithTheText()
    {
        RunExchange("Task=Add Distribution Group", "Name=Sales");
        RunExchange("Task=Add Distribution Group", "Name=Support");
        // "ale" occurs in "Sales" only, so only "Support" is left.
        var filter = new[] { new FilterCriteria("Name", Microsoft.SystemCenter.Orchestrator.Integration.Relation.DoesNotContain, "ale") };

        var got = RunExchange(filter, "Task=Get Distribution Group");
        Assert.Equal(new object[] { "Support" }, got.Items.Select(i => i.First(p => p.Key == "Name").Value));
    }

    [Fact]
    public void SharePoint_GetSiteUser_KeepsTheUsersTheFilterMatches()
    {
        RunSharePoint("admin@contoso.example", Admin, "Task=Add Site User", "Site URL=" + Root, "Login Name=ann@contoso.example", "User Email=ann@contoso.example");
        RunSharePoint("admin@contoso.example", Admin, "Task=Add Site User", "Site URL=" + Root, "Login Name=bob@contoso.example", "User Email=bob@contoso.example");
        var filter = new[] { new FilterCriteria("Email", Microsoft.SystemCenter.Orchestrator.Integration.Relation.EqualTo, "bob@contoso.example") };

        var got = RunSharePoint("admin@contoso.example", Admin, filter, "Task=Get Site User", "Site URL=" + Root);
        // The user comes back under its encoded claim login name, not the plain login it was added
        // with.
        Assert.Equal(new object[] { "i:0#.f|membership|bob@contoso.example" }, got.Items.Select(i => i.First(p => p.Key == "Login Name").Value));
    }

    [Fact]
    public void Exchange_AddsTransportRule_AndGetsIt()
    {
        RunExchange("Task=Add Transport Rule", "Name=Block", "Comments=no exe", "Rule Mode=Enforce", "Action=Apply Disclaimer to Message",
            "Disclaimer Text (HTML)=<p>external</p>", "Disclaimer Location In Message=Append", "Disclaimer Fallback Action=Wrap");
        var got = RunExchange("Task=Get Trasnport Rule", "Transport Rule Identity=Block");
        Assert.Equal("no exe", Published(got, "Comments"));
        // The HTML disclaimer reaches the rule unchanged, markup included.
        Assert.Equal("<p>external</p>", exchange.Rules.Single().Properties["ApplyHtmlDisclaimerText"].Value);
    }

    [Fact]
    public void SharePoint_AddsSite_ThenGetsItWithItsParent()
    {
        var added = RunSharePoint("admin@contoso.example", Admin, "Task=Add Site", "Parent Site URL=" + Root, "URL Name=hr", "Title=HR",
            "Language=English", "Web Template=Team site (STS#0)");
        // The new site's URL is the parent URL plus "/" plus the URL Name, e.g. Root + "/hr".
        Assert.Equal(Root + "/hr", Published(added, "Site URL"));

        var got = RunSharePoint("admin@contoso.example", Admin, "Task=Get Site", "Site URL=" + Root, "Include Sub-Sites=true", "Recursive=false");
        // With sub-sites on and Recursive off, the parent comes first, followed by its direct
        // children.
        Assert.Equal(new[] { "Root", "HR" }, got.Items.Select(i => (string)i.First(p => p.Key == "Title").Value));
    }

    [Fact]
    public void SharePoint_GetSite_NotContainsRegExpKeepsTheSitesThatDoNotMatch()
    {
        // This site gets a language other than the root's, so the regex filter below drops it and
        // keeps only Root.
        tenant.NewWeb(tenant.Root, Root + "/de", "DE", "STS#0", 1031);
        var filter = new[] { new FilterCriteria("Language", Microsoft.SystemCenter.Orchestrator.Integration.Relation.NotContainsRegExp, "^Ger") };

        var got = RunSharePoint("admin@contoso.example", Admin, filter, "Task=Get Site", "Site URL=" + Root, "Include Sub-Sites=true", "Recursive=false");
        Assert.Equal(new[] { "Root" }, got.Items.Select(i => (string)i.First(p => p.Key == "Title").Value));
    }

    [Fact]
    public void SharePoint_AddsSiteUser_AndAssignsAndRemovesAPermission()
    {
        RunSharePoint("admin@contoso.example", Admin, "Task=Add Site User", "Site URL=" + Root, "Login Name=ann@contoso.example", "User Email=ann@contoso.example");
        RunSharePoint("admin@contoso.example", Admin, "Task=Assign Site Permissions", "Site URL=" + Root, "Assign For=User",
            "Login Name=ann@contoso.example", "Permissions=Read, Contribute");
        var assignment = tenant.Root.Assignments.Single();
        // Roles are kept in the order the Permissions input lists them.
        Assert.Equal(new[] { "Read", "Contribute" }, assignment.Roles.Select(r => (string)r["Name"]));

        RunSharePoint("admin@contoso.example", Admin, "Task=Remove Site Permissions", "Site URL=" + Root, "Remove For=User",
            "Login Name=ann@contoso.example", "Permissions=Read");
        // The assignment fetched earlier is checked again: removing a role changes it in place
        // rather than replacing it.
        Assert.Equal(new[] { "Contribute" }, assignment.Roles.Select(r => (string)r["Name"]));
    }

    [Fact]
    public void SharePoint_ClaimsGoThroughTheAdminSite_AndABadPasswordIsRefused()
    {
        var encoded = RunSharePoint("admin@contoso.example", Admin, "Task=Encode Claim", "Identifier to Encode=ann@contoso.example");
        Assert.Equal("i:0#.f|membership|ann@contoso.example", Published(encoded, "Encoded Claim"));

        Assert.ThrowsAny<Exception>(() => RunSharePoint("admin@contoso.example", Root, "Task=Encode Claim", "Identifier to Encode=ann@contoso.example"));
        // A login the tenant does not know is refused, and the message must say so.
        var refused = Assert.ThrowsAny<Exception>(() => RunSharePoint("mallory@contoso.example", Admin, "Task=Get Site", "Site URL=" + Root, "Include Sub-Sites=false", "Recursive=false"));
        Assert.Contains("Authentication", refused.Message);
    }
}
