using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using Azure.Stub;
using Evmeto.Azure.Infrastructure.CustomAppDomain;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.CustomAppDomain;
using Xunit;

/// <summary>
/// One Azure stand-in for the class: the SDK's sign-in and ARM endpoints are set once a process
/// (AZURE_AUTHORITY_HOST, AZURE_RESOURCE_MANAGER_URL), so the stand-in is started once and stopped at the end.
/// </summary>
public class AzureStandIn : IDisposable
{
    public readonly AzureServer Server = new AzureServer();
    public readonly string Vm;

    public AzureStandIn()
    {
        ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
            errors == System.Net.Security.SslPolicyErrors.None || certificate.GetCertHashString() == AzureServer.Certificate.GetCertHashString();
        Server.Start(0);
        Environment.SetEnvironmentVariable("AZURE_AUTHORITY_HOST", Server.Url + "/");
        Environment.SetEnvironmentVariable("AZURE_RESOURCE_MANAGER_URL", Server.Url);
        Server.AddResourceGroup("web", "westeurope", new Dictionary<string, string> { ["env"] = "prod" });
        Server.AddResourceGroup("test", "northeurope", new Dictionary<string, string> { ["env"] = "test" });
        Vm = Server.AddResource("web", "Microsoft.Compute/virtualMachines", "vm1", "westeurope", new Dictionary<string, string> { ["env"] = "prod" });
        Server.AddResource("test", "Microsoft.Storage/storageAccounts", "st1", "northeurope");
    }

    public AzureServiceConfig Config(string secret = null) => new AzureServiceConfig
        { SubscriptionId = Server.SubscriptionId, TenantId = Server.TenantId, ClientId = Server.ClientId, ClientSecret = secret ?? Server.ClientSecret };

    public void Dispose() => Server.Stop();
}

/// <summary>
/// The jobs behind the licence check: each cmdlet's processor, as the cmdlet builds it, against the stand-in.
/// </summary>
public class AzureStandInTests : IClassFixture<AzureStandIn>
{
    readonly AzureStandIn _azure;
    public AzureStandInTests(AzureStandIn azure) { _azure = azure; }

    static object Get(PSObject o, string name) => o.Properties[name].Value;

    [Fact]
    public void WrongSecretIsRefusedAtSignIn()
    {
        var error = Assert.ThrowsAny<Exception>(() => new GetAzureResourceGroupCmdProcessor().WithServiceConfig(_azure.Config("wrong")).ProcessCmd("Default").ToList());
        Assert.Contains("ClientSecretCredential authentication failed", error.ToString());
    }

    [Fact]
    public void ResourceTypesListEachProviderType()
    {
        var types = new GetResourceTypesCmdProcessor().WithServiceConfig(_azure.Config()).ProcessCmd();
        Assert.Equal(new[] { "Microsoft.Compute/virtualMachines", "Microsoft.Storage/storageAccounts" }, types);
    }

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
}
