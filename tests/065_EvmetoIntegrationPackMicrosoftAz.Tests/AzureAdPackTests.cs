/*
 * Runs the Azure AD pack's commands against an in-process GraphServer loaded from seed.json,
 * building the contexts the activity base would (AdService, ExecuteContext, ActivityLogger) but
 * calling CommandFactory directly, so the licence check is not on the path. xUnit creates a new
 * instance per test, so each test gets a fresh server on a newly picked loopback port, which the
 * pack finds through two environment variables. Tests check published items and values and, for
 * writes, the users and members the server stores. Only the first test goes through ActivityHost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Graph.Stub;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Xunit;

/// <summary>
/// Pack 065 behind its licence check: the contexts ActivityBase.Execute builds (AdService signing in, ExecuteContext,
/// ActivityLogger), against the Microsoft Graph stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class AzureAdPackTests : IDisposable
{
    /// <summary>
    /// Used as a licence SKU id; the server is expected to report it with SKU part number
    /// ENTERPRISEPACK.
    /// </summary>
    const string E3 = "6fd2c87f-b296-42f0-b197-1e91e994b900";
    /// <summary>
    /// Used as a disabled plan id when a licence is added.
    /// </summary>
    const string Exchange = "efb87545-963c-4e0d-99df-69c6916d9eb0";
    readonly GraphServer _server = new GraphServer();
    /// <summary>
    /// SignInWithSecretOrPassword changes these credentials; each test has its own instance, so the
    /// change does not reach other tests.
    /// </summary>
    readonly AdServiceConfiguration _config = new AdServiceConfiguration { TenantId = "stand-in-tenant", ClientId = "app", ClientSecret = "secret" };

    public AzureAdPackTests()
    {
        // Binding to port 0 lets the operating system pick a free port; the listener is stopped so
        // GraphServer can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Registers the same client id and secret that _config signs in with.
        _server.AddApplication("app", "secret");
        _server.Seed(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        _server.Start(port);
        // These variables are process-wide and are set before any command runs, so every AdService
        // created later uses this server.
        Environment.SetEnvironmentVariable("AZURE_AD_LOGIN_URL", $"http://127.0.0.1:{port}");
        Environment.SetEnvironmentVariable("AZURE_AD_GRAPH_URL", $"http://127.0.0.1:{port}/v1.0");
    }

    public void Dispose() => _server.Stop();

    ActivityResponse Run(string activity, string[] inputs, params IFilterCriteria[] filters)
    {
        // The logger writes into the same response the command publishes to.
        var response = new ActivityResponse(new FilterCollection(filters));
        var logger = new ActivityLogger("Evmeto.Azure.AD.IP", response);
        // Inputs split at their first '=', so "Object ID=" gives an empty value rather than a
        // missing key.
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        // Failures surface as CommandFailureException, which several tests expect.
        CommandFactory.CreateCommand(activity).Execute(new ExecuteContext(new AdService(_config, logger), request, response, logger));
        return response;
    }

    static object Value(IEnumerable<KeyValuePair<string, object>> item, string name) => item.Single(o => o.Key == name).Value;

    /// <summary>
    /// The server's User lookup takes a UPN here and an object id elsewhere; ["id"] is the object
    /// id.
    /// </summary>
    string Id(string upn) => (string)_server.User(upn)["id"];

    [Fact]
    public void HostDesignsEveryActivityAndRunEndsInLicenceRefusal()
    {
        var settings = new Dictionary<string, string> { ["Azure AD Tenant ID"] = "stand-in-tenant", ["Azure AD Client ID"] = "app", ["Azure AD Client Secret"] = "secret" };
        var activities = ActivityHost.Activities(typeof(ActivityBase).Assembly).ToList();
        // The assembly is expected to hold exactly 14 activities.
        Assert.Equal(14, activities.Count);
        foreach (var activity in activities)
        {
            Assert.NotEmpty(ActivityHost.Design(activity, settings, null).Lines());
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
        // A redesign on "Identify By" asks for the chosen identifier instead of the Object ID.
        var redesigned = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Get User"), settings,
            new Dictionary<string, string> { ["Identify By"] = "User Principal Name" }).Lines().ToList();
        // Design lines are compared by prefix, with two spaces after "input".
        Assert.Contains(redesigned, l => l.StartsWith("input  User Principal Name"));
        Assert.DoesNotContain(redesigned, l => l.StartsWith("input  Object ID"));
    }

    [Fact]
    public void GetUserByObjectIdOrUserPrincipalName()
    {
        var byId = Run("Get User", new[] { "Identify By=Object ID", "Object ID=" + Id("ada@contoso.example") });
        var item = byId.Items.Single();
        Assert.Equal("Ada Lovelace", Value(item, "Display Name"));
        Assert.Equal(E3, Value(item, "Assigned Licenses"));
        Assert.Equal("+44 20 7946 0000", Value(item, "Phone Number"));
        var byUpn = Run("Get User", new[] { "Identify By=User Principal Name", "User Principal Name=alan@contoso.example" });
        // Block Credential is compared as lowercase text, so the test passes whether the value is
        // published as a bool or as a string.
        Assert.Equal("true", Value(byUpn.Items.Single(), "Block Credential").ToString().ToLowerInvariant());
    }

    [Fact]
    public void GetUsersSendsInputsAndFiltersToTheServerAndPages()
    {
        // Department and Enabled Status are sent to the server, and exactly one seeded user is
        // expected to match both.
        var research = Run("Get Users", new[] { "Department=Research", "Enabled Status=Enabled" });
        Assert.Equal("Ada Lovelace", Value(research.Items.Single(), "Display Name"));

        var filtered = Run("Get Users", new string[0], new FilterCriteria("City", Relation.StartsWith, "Man"));
        Assert.Equal("alan@contoso.example", Value(filtered.Items.Single(), "User Principal Name"));

        var notResearch = Run("Get Users", new[] { "Order By=Display Name", "Descending=true" }, new FilterCriteria("Department", Relation.NotEqualTo, "Research"));
        Assert.Equal("Grace Hopper", Value(notResearch.Items.Single(), "Display Name"));

        // A page size of 1 puts each user on its own page, so the three results below are only
        // reached by following next links.
        _server.PageSize = 1;
        var all = Run("Get Users", new[] { "Order By=User Principal Name", "Descending=false" });
        Assert.Equal(new object[] { "ada@contoso.example", "alan@contoso.example", "grace@contoso.example" }, all.Items.Select(i => Value(i, "User Principal Name")));
        // User Count covers all pages: 3, not the page size of 1.
        Assert.Equal(3, Value(all.Published, "User Count"));
        // Return Max Results stops after 2 items even though more pages follow.
        Assert.Equal(2, Run("Get Users", new[] { "Return Max Results=2" }).Items.Count);
    }

    [Fact]
    public void PublisherOfAnAdResponsePublishesItsRows()
    {
        var response = new ActivityResponse(new FilterCollection(new IFilterCriteria[0]));
        var rows = new List<Dictionary<string, object>> { new Dictionary<string, object> { ["DisplayName"] = "Ada Lovelace" } };
        // The binding maps the row key "DisplayName" to the output "Display Name";
        // ItemCountPublishName is the name the row count is published under.
        new Publisher(new AdResponse(rows), new[] { new OutputBinding("DisplayName", typeof(string), "Display Name") }) { ItemCountPublishName = "User Count" }.Publish(response, null);
        Assert.Equal("Ada Lovelace", Value(response.Items.Single(), "Display Name"));
        Assert.Equal(1, Value(response.Published, "User Count"));
    }

    [Fact]
    public void UserLifecycleAddUpdateRenamePasswordRemove()
    {
        var added = Run("Add User", new[] { "Display Name=Edsger Dijkstra", "Mail Alias=edsger", "Password=Pw-1!", "Password Confirm=Pw-1!",
            "User Principal Name=edsger@contoso.example", "Block Credential=false", "Password Never Expires=true", "Strong Password Required=false",
            "Alternate Email Addresses=e@example.org, d@example.org", "City=Austin", "Force Change Password=false" });
        var id = (string)Value(added.Items.Single(), "Object ID");
        var user = _server.User(id);
        // Block Credential=false is stored inverted, as accountEnabled = true.
        Assert.True((bool)user["accountEnabled"]);
        // Password Never Expires=true and Strong Password Required=false become these two
        // policies, joined with ", ".
        Assert.Equal("DisablePasswordExpiration, DisableStrongPassword", (string)user["passwordPolicies"]);
        // The comma-separated input is split and trimmed into two addresses, keeping their order.
        Assert.Equal(new[] { "e@example.org", "d@example.org" }, user["otherMails"].Select(m => (string)m));
        Assert.Equal("Pw-1!", (string)user["passwordProfile"]["password"]);

        Run("Update User", new[] { "Identify By=User Principal Name", "User Principal Name=edsger@contoso.example", "Department=Algorithms", "Block Credential=true" });
        Assert.Equal("Algorithms", (string)_server.User(id)["department"]);
        Assert.False((bool)_server.User(id)["accountEnabled"]);
        // City is absent from this update and keeps its earlier value, so the update sends only
        // the given fields.
        Assert.Equal("Austin", (string)_server.User(id)["city"]);

        Run("Update User UPN", new[] { "Identify By=Object ID", "Object ID=" + id, "New User Principal Name=ewd@contoso.example" });
        Assert.Equal("ewd@contoso.example", (string)_server.User(id)["userPrincipalName"]);

        Run("Update User Password", new[] { "Identify By=Object ID", "Object ID=" + id, "New Password=Pw-2!", "New Password Confirm=Pw-2!", "Force Change Password=true" });
        Assert.Equal("Pw-2!", (string)_server.User(id)["passwordProfile"]["password"]);
        Assert.True((bool)_server.User(id)["passwordProfile"]["forceChangePasswordNextSignIn"]);

        // Remove User publishes the Object ID it removed.
        Assert.Equal(id, Value(Run("Remove User", new[] { "Object ID=" + id }).Published, "Object ID"));
        Assert.Null(_server.User(id));
    }

    [Fact]
    public void LicencesAreAddedReadAndRemoved()
    {
        var grace = Id("grace@contoso.example");
        Run("Add User License", new[] { "Identify By=Object ID", "Object ID=" + grace, "License SKU ID=" + E3, "Disabled Plans=" + Exchange });
        var details = Run("Get User License", new[] { "Identify By=User Principal Name", "User Principal Name=grace@contoso.example" });
        var item = details.Items.Single();
        Assert.Equal("ENTERPRISEPACK", Value(item, "SKU Part Number"));
        Assert.Equal(1, Value(details.Published, "License Count"));
        Assert.Equal(E3, Value(item, "License SKU ID").ToString());
        Assert.Equal("grace@contoso.example", Value(details.Published, "User Principal Name"));
        // The disabled plan is stored on the user's first assigned licence.
        Assert.Equal(new[] { Exchange }, _server.User(grace)["assignedLicenses"][0]["disabledPlans"].Select(p => (string)p));

        Run("Remove User License", new[] { "Identify By=Object ID", "Object ID=" + grace, "License SKU ID=" + E3 });
        Assert.Empty(_server.User(grace)["assignedLicenses"]);
        // After removal, License Count is published as 0 rather than the activity failing.
        Assert.Equal(0, Value(Run("Get User License", new[] { "Identify By=Object ID", "Object ID=" + grace }).Published, "License Count"));
    }

    [Fact]
    public void GroupsAndMembers()
    {
        var groups = Run("Get Groups", new[] { "Group Type=Microsoft365" });
        var all = groups.Items.Single();
        Assert.Equal("All Company", Value(all, "Display Name"));
        var allId = (string)Value(all, "Object ID");
        Assert.Equal("DistributionList", Value(Run("Get Groups", new[] { "Group Type=DistributionList" }).Items.Single(), "Group Type"));
        Assert.Equal(new object[] { "Newsletter", "Research" },
            Run("Get Groups", new[] { "Order By=Display Name", "Descending=true", "Search String=" }, new FilterCriteria("Display Name", Relation.DoesNotContain, "All")).Items.Select(i => Value(i, "Display Name")).Reverse());

        // Member type picks users or groups from the same group's members.
        var users = Run("Get Group Members", new[] { "Group Object ID=" + allId, "Group Member Type=User" });
        Assert.Equal("Grace Hopper", Value(users.Items.Single(), "Display Name"));
        var groupsIn = Run("Get Group Members", new[] { "Group Object ID=" + allId, "Group Member Type=Group" });
        Assert.Equal("Research", Value(groupsIn.Items.Single(), "Display Name"));

        var ada = Id("ada@contoso.example");
        Run("Add Group Member", new[] { "Group Object ID=" + allId, "Group Member Object ID=" + ada });
        Assert.Contains(ada, _server.Members(allId));
        Run("Remove Group Member", new[] { "Group Object ID=" + allId, "Group Member Object ID=" + ada });
        Assert.DoesNotContain(ada, _server.Members(allId));
    }

    // GetUsersFilterBuilder rewrites outputs that Graph has no property for; the search string matches either name.
    [Fact]
    public void GetUsersRewritesDerivedFiltersForTheServer()
    {
        // The UPNs are sorted and joined, so the comparisons do not depend on server order; no
        // match gives "".
        string Upns(string[] inputs, params IFilterCriteria[] filters) =>
            string.Join(",", Run("Get Users", inputs, filters).Items.Select(i => Value(i, "User Principal Name")).OrderBy(u => u));
        // Is Licensed has no Graph property of its own, so the builder must rewrite it; one seeded
        // user is expected to hold a licence.
        Assert.Equal("ada@contoso.example", Upns(new string[0], new FilterCriteria("Is Licensed", Relation.EqualTo, "true")));
        Assert.Equal("alan@contoso.example,grace@contoso.example", Upns(new string[0], new FilterCriteria("Is Licensed", Relation.NotEqualTo, "true")));
        Assert.Equal("alan@contoso.example", Upns(new string[0], new FilterCriteria("Block Credential", Relation.EqualTo, "true")));
        Assert.Equal("ada@contoso.example", Upns(new string[0], new FilterCriteria("Phone Number", Relation.EqualTo, "+44 20 7946 0000")));
        Assert.Equal("grace@contoso.example", Upns(new[] { "Search String=gr" }));
        // Unlicensed Users = true keeps the users with no licence.
        Assert.Equal("alan@contoso.example,grace@contoso.example", Upns(new[] { "Unlicensed Users=true" }));
        // No seeded user was created before this date, and all three were created after it.
        Assert.Equal("", Upns(new string[0], new FilterCriteria("When Created", Relation.LessThan, "2001-01-01")));
        Assert.Equal(3, Run("Get Users", new string[0], new FilterCriteria("When Created", Relation.GreaterThan, "2001-01-01")).Items.Count);
    }

    // Inputs are checked before any call; the directory's own error message ends a failed call.
    [Fact]
    public void FailuresNameTheActivityAndTheReason()
    {
        // The confirmation check runs before any call, so no user is created.
        var mismatch = Assert.Throws<CommandFailureException>(() => Run("Add User", new[] { "Display Name=X", "User Principal Name=x@contoso.example", "Password=a", "Password Confirm=b" }));
        Assert.Contains("Password fields 'Password' and 'Password Confirm' must match.", mismatch.Message);
        Assert.Null(_server.User("x@contoso.example"));

        // An empty Object ID is rejected, as is a value that does not parse as a GUID.
        Assert.Throws<CommandFailureException>(() => Run("Get User", new[] { "Identify By=Object ID", "Object ID=" }));
        var notGuid = Assert.Throws<CommandFailureException>(() => Run("Get User", new[] { "Identify By=Object ID", "Object ID=nobody" }));
        Assert.Contains("not a valid GUID", notGuid.Message);
        var nobody = Guid.NewGuid().ToString();
        // Get User turns "not found" into a count of 0; other activities end in the directory's message.
        Assert.Equal(0, Value(Run("Get User", new[] { "Identify By=Object ID", "Object ID=" + nobody }).Published, "User Count"));
        var missing = Assert.Throws<CommandFailureException>(() => Run("Remove User", new[] { "Object ID=" + nobody }));
        // The message is the activity name, " failure. ", then the server's own error text.
        Assert.Equal($"Remove User failure. Resource '{nobody}' does not exist or one of its queried reference-property objects are not present.", missing.Message);
        var duplicate = Assert.Throws<CommandFailureException>(() => Run("Add User", new[] { "Display Name=Ada", "Mail Alias=ada2", "Password=p", "Password Confirm=p", "User Principal Name=ada@contoso.example" }));
        Assert.Contains("already exists", duplicate.Message);
        // Two SKUs, "a,b", together with Disabled Plans must be rejected.
        var twoSkus = Assert.Throws<CommandFailureException>(() => Run("Add User License", new[] { "Identify By=Object ID", "Object ID=" + Id("grace@contoso.example"), "License SKU ID=a,b", "Disabled Plans=" + Exchange }));
        Assert.Contains("Disabled Plans are not supported", twoSkus.Message);
    }

    // Client credentials or, with no secret, the user's own sign-in; a refused sign-in shows at the first call.
    [Fact]
    public void SignInWithSecretOrPassword()
    {
        // With no client secret, AdService signs in with the user name and password instead.
        _config.ClientSecret = null;
        _config.Username = "ada@contoso.example";
        _config.Password = "Stand-in-1!";
        Assert.Single(Run("Get User", new[] { "Identify By=User Principal Name", "User Principal Name=ada@contoso.example" }).Items);
        _config.Password = "wrong";
        // A wrong password causes no error until the first call, which then fails with the
        // access-token message.
        var refused = Assert.Throws<CommandFailureException>(() => Run("Get User", new[] { "Identify By=User Principal Name", "User Principal Name=ada@contoso.example" }));
        Assert.Contains("Access token is empty or not valid.", refused.Message);
    }
}
