using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Reflection;
using Azure.Stub;
using Evmeto.Azure.Infrastructure.Command;
using Evmeto.Azure.Infrastructure.CustomAppDomain;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.CustomAppDomain;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using Xunit;

/// <summary>
/// One Azure stand-in for the class: the SDK's sign-in and ARM endpoints are set once a process
/// (AZURE_AUTHORITY_HOST, AZURE_RESOURCE_MANAGER_URL), so the stand-in is started once and stopped at the end.
/// </summary>
public class AzureStandIn : IDisposable
{
    public readonly AzureServer Server = new AzureServer();
    public readonly string Vm, Alert1, Alert2;

    public AzureStandIn()
    {
        // This applies to the whole process: it accepts a chain that validates, or else exactly
        // the test server's certificate, compared by hash.
        ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
            errors == System.Net.Security.SslPolicyErrors.None || certificate.GetCertHashString() == AzureServer.Certificate.GetCertHashString();
        // The certificate is trusted before the server starts, so no client call can come ahead of
        // it.
        TrustCertificate();
        Server.Start(0);
        // Server.Url is read only after Start. The authority host ends in "/" and the resource
        // manager URL does not.
        Environment.SetEnvironmentVariable("AZURE_AUTHORITY_HOST", Server.Url + "/");
        Environment.SetEnvironmentVariable("AZURE_RESOURCE_MANAGER_URL", Server.Url);
        // Tags are arranged so searches have known answers: env exists on both groups, env=prod
        // only on "web", and among resources only vm1 has a tag.
        Server.AddResourceGroup("web", "westeurope", new Dictionary<string, string> { ["env"] = "prod" });
        Server.AddResourceGroup("test", "northeurope", new Dictionary<string, string> { ["env"] = "test" });
        Vm = Server.AddResource("web", "Microsoft.Compute/virtualMachines", "vm1", "westeurope", new Dictionary<string, string> { ["env"] = "prod" });
        Server.AddResource("test", "Microsoft.Storage/storageAccounts", "st1", "northeurope");
        // Both alerts are within the last day, so the "1d" time range covers both. Only disk-full
        // is Sev3.
        Alert1 = Server.AddAlert("cpu-high", "Sev1", "New", "Platform", Vm, DateTime.UtcNow.AddHours(-2));
        Alert2 = Server.AddAlert("disk-full", "Sev3", "New", "Platform", Vm, DateTime.UtcNow.AddHours(-1));
    }

    /// <summary>
    /// A secret can be passed in so that one test can sign in with a wrong one.
    /// </summary>
    public AzureServiceConfig Config(string secret = null) => new AzureServiceConfig
        { SubscriptionId = Server.SubscriptionId, TenantId = Server.TenantId, ClientId = Server.ClientId, ClientSecret = secret ?? Server.ClientSecret };

    // The alerts' RestSharp client checks the certificate against Mono's trust store (it reads no
    // ServicePointManager callback), so the stand-in's certificate is trusted for the run and taken
    // out again at the end.
    static readonly string MonoFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono");
    /// <summary>
    /// Only the files cert-sync added during this run, and only these are deleted at Dispose.
    /// </summary>
    string[] _trusted = new string[0];

    static string[] TrustFiles() => System.IO.Directory.Exists(MonoFolder)
        ? System.IO.Directory.GetFiles(MonoFolder, "*", System.IO.SearchOption.AllDirectories) : new string[0];

    void TrustCertificate()
    {
        // Files that were already in the folder are never deleted, because only the files added
        // after this snapshot are kept.
        var before = TrustFiles();
        var pem = System.IO.Path.GetTempFileName();
        // The certificate is written as PEM, its base64 broken into lines between the BEGIN and
        // END markers.
        System.IO.File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(AzureServer.Certificate.RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n");
        // The process is waited on, so its files are in place before the second listing is taken.
        using (var sync = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cert-sync", "--quiet --user " + pem) { UseShellExecute = false }))
            sync.WaitForExit();
        System.IO.File.Delete(pem);
        _trusted = TrustFiles().Except(before).ToArray();
    }

    public void Dispose()
    {
        // The server is stopped first, then the trust files this run added are removed.
        Server.Stop();
        foreach (var file in _trusted) System.IO.File.Delete(file);
    }
}

/// <summary>
/// The jobs behind the licence check: each cmdlet's processor, as the cmdlet builds it, against the stand-in.
/// </summary>
public class AzureStandInTests : IClassFixture<AzureStandIn>
{
    /// <summary>
    /// xUnit shares one server across this class, in no fixed test order. Tests that change state
    /// add their own resources (st-gone, st-move, st-tag, vm2) or read alerts by name only.
    /// </summary>
    readonly AzureStandIn _azure;
    public AzureStandInTests(AzureStandIn azure) { _azure = azure; }

    static object Get(PSObject o, string name) => o.Properties[name].Value;

    static PSObject Filter(string id, string value)
    {
        var filter = new PSObject();
        filter.Properties.Add(new PSNoteProperty("id", id));
        filter.Properties.Add(new PSNoteProperty("op", "EqualTo"));
        filter.Properties.Add(new PSNoteProperty("value", value));
        return filter;
    }

    [Fact]
    public void GetAlertFiltersAndSorts()
    {
        // "1d" covers both alerts, and the Sev3 filter leaves only disk-full.
        var alerts = new GetAzureAlertCmdProcessor().WithServiceConfig(_azure.Config()).WithTimeRange("1d")
            .WithFilters(new[] { Filter("severity", "Sev3") }).ProcessCmd("TimeRange");
        Assert.Equal("disk-full", Get(alerts.Single(), "Name"));

        // Sorting by Name in descending order puts disk-full first.
        var sorted = new GetAzureAlertCmdProcessor().WithServiceConfig(_azure.Config()).WithSortBy("Name").WithAscending(false).ProcessCmd("Default");
        Assert.Equal(new object[] { "disk-full", "cpu-high" }, sorted.Select(a => Get(a, "Name")));
    }

    [Fact]
    public void SetAlertStateThenItsHistory()
    {
        new SetAzureAlertStateCmdProcessor().WithServiceConfig(_azure.Config()).WithAlertId(new[] { _azure.Alert1 }).WithNewState("Acknowledged").ProcessCmd();
        var alert = new GetAzureAlertCmdProcessor().WithServiceConfig(_azure.Config()).WithAlertId(new[] { _azure.Alert1 }).ProcessCmd("GetById").Single();
        Assert.Equal("Acknowledged", Get(alert, "AlertState"));
        // Setting the state it already has is answered 304, which counts as done.
        new SetAzureAlertStateCmdProcessor().WithServiceConfig(_azure.Config()).WithAlertId(new[] { _azure.Alert1 }).WithNewState("Acknowledged").ProcessCmd();

        var history = new GetAzureAlertHistoryCmdProcessor().WithServiceConfig(_azure.Config()).WithAlertId(new[] { _azure.Alert1 }).ProcessCmd();
        // The change from New to Acknowledged must appear in the history.
        Assert.Contains(history, h => (string)Get(h, "NewAlertState") == "Acknowledged" && (string)Get(h, "OldAlertState") == "New");
    }

    // Get-AzureKaAlertHistory: each output discovery 046 designs is a property the history processor publishes (by label).
    [Fact]
    public void AlertHistoryOutputsArePublishedUnderTheirDesignedIds()
    {
        var design = PowerShell.Host.Design.DesignerHost.Design(PowerShell.Host.Designer.Gateway(typeof(Evmeto.Azure.Monitor.Discovery.Gateway.DiscoveryGateway).Assembly),
            "Get-AzureKaAlertHistory", new Dictionary<string, object> { ["SubscriptionId"] = "s1", ["TenantId"] = "t1", ["ClientId"] = "c1", ["ClientSecret"] = "x" });
        var history = new GetAzureAlertHistoryCmdProcessor().WithServiceConfig(_azure.Config()).WithAlertId(new[] { _azure.Alert2 }).ProcessCmd().First();

        // Every designed output id must be a property name on the published history entry.
        // Published extras are allowed.
        Assert.Empty(design.Items.Where(i => i.Kind == "output").Select(i => i.Id).Except(history.Properties.Select(p => p.Name)));
    }

    [Fact]
    public void WrongSecretIsRefusedAtSignIn()
    {
        // ToList forces the call, so sign-in happens inside the assertion. ToString covers inner
        // exceptions, where the credential's message may sit.
        var error = Assert.ThrowsAny<Exception>(() => new GetAzureResourceGroupCmdProcessor().WithServiceConfig(_azure.Config("wrong")).ProcessCmd("Default").ToList());
        Assert.Contains("ClientSecretCredential authentication failed", error.ToString());
    }

    [Fact]
    public void ResourceTypesListEachProviderType()
    {
        var types = new GetResourceTypesCmdProcessor().WithServiceConfig(_azure.Config()).ProcessCmd();
        Assert.Equal(new[] { "Microsoft.Compute/virtualMachines", "Microsoft.Storage/storageAccounts" }, types);
    }

    // The credential also sees a subscription listed before the configured one: the jobs act on the configured one.
    [Fact]
    public void JobsActOnTheConfiguredSubscription()
    {
        // Removed in finally so that other tests on the shared server never see the extra
        // subscription.
        _azure.Server.OtherSubscriptionIds.Add("00000000-0000-0000-0000-0000000000ff");
        try
        {
            var groups = new GetAzureResourceGroupCmdProcessor().WithServiceConfig(_azure.Config()).ProcessCmd("Default");
            // Sorted, because the order the groups come back in is not asserted.
            Assert.Equal("test,web", string.Join(",", groups.Select(g => (string)Get(g, "Name")).OrderBy(n => n)));
        }
        finally
        {
            _azure.Server.OtherSubscriptionIds.Clear();
        }
    }

    /// <summary>
    /// Arguments the set does not use are null; the set name alone picks which ones are read.
    /// </summary>
    [Theory]
    [InlineData("GetByName", "web", null, null, "web")]
    [InlineData("GetByTagName", null, "env", null, "test,web")]
    [InlineData("GetByTagNameAndValue", null, "env", "test", "test")]
    [InlineData("Default", null, null, null, "test,web")]
    public void GetResourceGroupSearches(string set, string name, string tagName, string tagValue, string expected)
    {
        var groups = new GetAzureResourceGroupCmdProcessor().WithServiceConfig(_azure.Config()).WithName(name).WithTagName(tagName).WithTagValue(tagValue).ProcessCmd(set);
        Assert.Equal(expected, string.Join(",", groups.Select(g => (string)Get(g, "Name")).OrderBy(n => n)));
    }

    [Fact]
    public void GetResourceByTagAndById()
    {
        var byTag = new GetAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithTagName("env").WithTagValue("prod").ProcessCmd("GetByTagNameAndValue");
        Assert.Equal("vm1", Get(byTag.Single(), "Name"));
        var byId = new GetAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithResourceId(new[] { _azure.Vm }).ProcessCmd("GetById");
        Assert.Equal("westeurope", Get(byId.Single(), "Location"));
    }

    [Fact]
    public void GetResourceByFilters()
    {
        // All four conditions must match together; only vm1 matches them all.
        var found = new GetAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithFilters(new[] { Filter("ResourceGroup", "web"),
            Filter("ResourceType", "Microsoft.Compute/virtualMachines"), Filter("Name", "vm1"), Filter("Location", "westeurope") }).ProcessCmd("Default");
        Assert.Equal(_azure.Vm, Get(found.Single(), "ResourceId"));
    }

    // Get-AzureKaResource as ProcessRecord() runs it past the licence check: its processor made in an AppDomain of its own, the
    // resource sent back across it as Windows PowerShell deserializes it, its tags a Hashtable.
    [Fact]
    public void GetResourceComesBackAcrossItsAppDomain()
    {
        var config = _azure.Config();
        // CommandResult collects what the cmdlet writes. The Connection carries no licence key.
        var command = new GetAzureResourceCmd { ResourceId = new[] { _azure.Vm }, CommandRuntime = new CommandResult(), ParameterSetName = "GetById",
            Connection = new Hashtable { ["SubscriptionId"] = config.SubscriptionId, ["TenantId"] = config.TenantId, ["ClientId"] = config.ClientId, ["ClientSecret"] = config.ClientSecret } };

        // ProcessCmd is non-public, so it is called through reflection.
        typeof(GetAzureResourceCmd).GetMethod("ProcessCmd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);

        var vm = (PSObject)Assert.Single(((CommandResult)command.CommandRuntime).Output);
        Assert.Equal(("vm1", "westeurope", "Microsoft.Compute/virtualMachines"), (Get(vm, "Name"), Get(vm, "Location"), Get(vm, "ResourceType")));
        // Tags come back as a PSObject wrapping a Hashtable, not as a dictionary.
        Assert.Equal("prod", ((Hashtable)((PSObject)Get(vm, "Tags")).BaseObject)["env"]);
    }

    /// <summary>
    /// True when a lookup by id throws nothing. Any exception counts as "does not exist".
    /// </summary>
    bool Exists(string id) => Record.Exception(() => new GetAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithResourceId(new[] { id }).ProcessCmd("GetById")) == null;

    [Fact]
    public void RemoveResourceDeletesIt()
    {
        var id = _azure.Server.AddResource("test", "Microsoft.Storage/storageAccounts", "st-gone", "northeurope");
        var result = new RemoveAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithResourceId(new[] { id }).ProcessCmd().Single();
        Assert.Equal(("Success", "2023-03-01"), (Get(result, "DeleteStatus").ToString(), (string)Get(result, "ApiVersion")));
        Assert.False(Exists(id));
    }

    [Fact]
    public void MoveResourceGivesItsIdInTheNewGroup()
    {
        var id = _azure.Server.AddResource("test", "Microsoft.Storage/storageAccounts", "st-move", "northeurope");
        var web = "/subscriptions/" + _azure.Server.SubscriptionId + "/resourceGroups/web";
        // The result is the resource's new id; the old id must then be gone.
        var moved = new MoveAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithResourceId(new[] { id }).WithNewResourceGroupId(web).ProcessCmd().Single();
        Assert.Equal(web + "/providers/Microsoft.Storage/storageAccounts/st-move", moved);
        Assert.True(Exists(moved));
        Assert.False(Exists(id));
    }

    [Fact]
    public void SetThenRemoveResourceTag()
    {
        var id = _azure.Server.AddResource("test", "Microsoft.Storage/storageAccounts", "st-tag", "northeurope");
        // A 10-second wait keeps the test short, against the designer's default of 60.
        new SetAzureResourceTagCmdProcessor().WithServiceConfig(_azure.Config()).WithResourceId(new[] { id }).WithTagName("owner").WithTagValue("ops").WithWait(10).ProcessCmd();
        var tagged = new GetAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithTagName("owner").WithTagValue("ops").ProcessCmd("GetByTagNameAndValue");
        Assert.Equal("st-tag", Get(tagged.Single(), "Name"));
        // Removing the tag returns the ids it changed.
        Assert.Equal(new[] { id }, new RemoveAzureResourceTagCmdProcessor().WithServiceConfig(_azure.Config()).WithResourceId(new[] { id }).WithTagName("owner").WithWait(10).ProcessCmd());
        Assert.Empty(new GetAzureResourceCmdProcessor().WithServiceConfig(_azure.Config()).WithTagName("owner").ProcessCmd("GetByTagName"));
    }

    [Fact]
    public void RemoveVmTakesItsNicPublicIpAndDisk()
    {
        var ip = _azure.Server.AddResource("web", "Microsoft.Network/publicIPAddresses", "ip2", "westeurope");
        // The VM refers to its disk and NIC, and the NIC refers to its public IP, so the removal
        // can find all three from the VM.
        var nic = _azure.Server.AddResource("web", "Microsoft.Network/networkInterfaces", "nic2", "westeurope", null,
            JObject.Parse("{ ipConfigurations: [ { properties: { publicIPAddress: { id: '" + ip + "' } } } ] }"));
        var disk = _azure.Server.AddResource("web", "Microsoft.Compute/disks", "disk2", "westeurope");
        var vm = _azure.Server.AddResource("web", "Microsoft.Compute/virtualMachines", "vm2", "westeurope", null,
            JObject.Parse("{ storageProfile: { osDisk: { managedDisk: { id: '" + disk + "' } } }, networkProfile: { networkInterfaces: [ { id: '" + nic + "' } ] } }"));
        var results = new RemoveAzureVmCmdProcessor().WithServiceConfig(_azure.Config()).WithVmId(new[] { vm })
            .WithRemoveDisks(true).WithRemoveNics(true).WithRemovePublicIps(true).ProcessCmd().ToList();
        // The asserted order removes each resource after the one that refers to it: the VM, then
        // the NIC, then its IP, then the disk.
        Assert.Equal(new[] { "vm2", "nic2", "ip2", "disk2" }, results.Select(r => (string)Get(r, "ResourceName")));
        Assert.All(results, r => Assert.Equal("Success", Get(r, "DeleteStatus").ToString()));
        // None of the four may still exist afterwards.
        Assert.DoesNotContain(new[] { vm, nic, ip, disk }, Exists);
    }

    [Fact]
    public void NewDeploymentCreatesTheTemplateResourcesAndGivesItsOutputs()
    {
        var template = @"{ ""$schema"": ""https://schema.management.azure.com/schemas/2019-04-01/deploymentTemplate.json#"", ""contentVersion"": ""1.0.0.0"",
            ""parameters"": { ""accountName"": { ""type"": ""string"" } },
            ""resources"": [ { ""type"": ""Microsoft.Storage/storageAccounts"", ""name"": ""[parameters('accountName')]"", ""location"": ""[resourceGroup().location]"" } ],
            ""outputs"": { ""account"": { ""type"": ""string"", ""value"": ""[parameters('accountName')]"" } } }";
        var result = new NewAzureResourceDeploymentCmdProcessor().WithServiceConfig(_azure.Config()).WithDeploymentName("d1").WithResourceGroup("web")
            .WithTemplate(template).WithParameters(new System.Collections.Hashtable { ["accountName"] = "stdeployed" }).ProcessCmd();
        // The result carries the deployment's id and one property per template output, named after
        // that output.
        Assert.EndsWith("/resourceGroups/web/providers/Microsoft.Resources/deployments/d1", (string)Get(result, "DeploymentId"));
        Assert.Equal("stdeployed", Get(result, "account"));
        Assert.True(Exists("/subscriptions/" + _azure.Server.SubscriptionId + "/resourceGroups/web/providers/Microsoft.Storage/storageAccounts/stdeployed"));
    }
}
