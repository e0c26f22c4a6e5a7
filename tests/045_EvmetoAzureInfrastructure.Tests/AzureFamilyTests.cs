using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Management.Common.Exception;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;
using InfrastructureFilterConverter = Evmeto.Azure.Infrastructure.Common.FilterConverter;
using MonitorFilterConverter = Evmeto.Azure.Monitor.Common.FilterConverter;

/// <summary>
/// Parts 017, 018, 045 and 046: the cmdlets' licence check, the designers and finalizers that need no
/// subscription, and the library's resource ids, filters and templates that the jobs rest on.
/// </summary>
public class AzureFamilyTests
{
    /// <summary>
    /// Infrastructure designers sit in the same assembly as its cmdlets, while Monitor's designers
    /// sit in an assembly of their own.
    /// </summary>
    static readonly Assembly Infrastructure = typeof(Evmeto.Azure.Infrastructure.Command.AzureCmdBase).Assembly;
    static readonly Assembly Monitor = typeof(Evmeto.Azure.Monitor.Command.AzureCmdBase).Assembly;
    static readonly Assembly MonitorDiscovery = typeof(Evmeto.Azure.Monitor.Discovery.Gateway.DiscoveryGateway).Assembly;
    /// <summary>
    /// The same values serve as designer properties and, with a licence key added, as a cmdlet's
    /// Connection.
    /// </summary>
    static readonly Dictionary<string, object> Connection = new Dictionary<string, object>
        { ["SubscriptionId"] = "s1", ["TenantId"] = "t1", ["ClientId"] = "c1", ["ClientSecret"] = "x" };

    static Hashtable ConnectionTable(string licenseKey) =>
        new Hashtable(Connection.ToDictionary(p => p.Key, p => p.Value)) { ["LicenseKey"] = licenseKey };

    [Theory]
    [InlineData("Get-AzureKaResourceGroup", true, null, null)]
    [InlineData("Remove-AzureKaVm", true, "VmId", "/subscriptions/s1/resourceGroups/rg1/providers/Microsoft.Compute/virtualMachines/vm1")]
    [InlineData("Get-AzureKaAlert", false, null, null)]
    [InlineData("Get-AzureKaAlertHistory", false, "AlertId", "a1")]
    public void CmdletRefusesWithoutAValidLicence(string cmdlet, bool infrastructure, string parameter, string value)
    {
        var type = CmdletHost.Find(infrastructure ? Infrastructure : Monitor, cmdlet);
        var parameters = new Dictionary<string, object> { ["Connection"] = ConnectionTable("not-a-licence") };
        // These cmdlets take arrays, so the single value is wrapped in one.
        if (parameter != null) parameters[parameter] = new[] { value };
        var error = Record.Exception(() => CmdletHost.Invoke(type, parameters));
        // The licence failure may come directly or wrapped by reflection, so either form is
        // accepted, along with any LicensingException subtype.
        Assert.IsAssignableFrom<LicensingException>(error is TargetInvocationException t ? t.InnerException : error);
    }

    [Fact]
    public void CmdletAsksForTheLicenceKey()
    {
        var type = CmdletHost.Find(Infrastructure, "Get-AzureKaResource");
        // An empty licence key gets an error that names the LicenseKey field.
        var error = Record.Exception(() => CmdletHost.Invoke(type, new Dictionary<string, object> { ["Connection"] = ConnectionTable("") }));
        Assert.Contains("LicenseKey", error.Message);
    }

    [Theory]
    [InlineData("Set-AzureKaAlertState", false, "parameter NewState: DisplayName=New State, DataType=System.String, Mandatory=True, Options=[Acknowledged, Closed, New]")]
    [InlineData("Get-AzureKaAlertHistory", false, "output NewAlertState: DisplayName=NewAlertState, DataType=System.String")]
    [InlineData("Remove-AzureKaVm", true, "parameter RemovePublicIps: DisplayName=Remove Public IPs, DataType=System.Boolean, DefaultValue=False, Mandatory=True")]
    [InlineData("Move-AzureKaResource", true, "parameter NewResourceGroupId: DisplayName=New Resource Group ID, DataType=System.String, Mandatory=True")]
    [InlineData("Set-AzureKaResourceTag", true, "parameter WaitSeconds: DisplayName=Wait (seconds), DataType=System.Int32, DefaultValue=60")]
    public void ActivityDesignsAndFinalizes(string activity, bool infrastructure, string expectedLine)
    {
        var gateway = Designer.Gateway(infrastructure ? Infrastructure : MonitorDiscovery);
        var properties = new Dictionary<string, object>(Connection);
        var design = DesignerHost.Design(gateway, activity, properties);
        // Every designed parameter gets a value, "v-" plus its Id, so the finalizer maps all of
        // them.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var final = DesignerHost.Finalize(gateway, activity, properties, set, Enumerable.Empty<FilterValue>());

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(infrastructure ? Infrastructure : Monitor, activity).GetProperties().Select(p => p.Name);
        // Every key the finalizer maps must be a property of the cmdlet, or the generated call
        // would name a parameter that does not exist.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
    }

    [Theory]
    [InlineData(null, "Default")]
    [InlineData("Name", "GetByName")]
    [InlineData("Tag Name", "GetByTagName")]
    [InlineData("Tag Name And Value", "GetByTagNameAndValue")]
    public void GetResourceGroupFinalizesToItsParameterSet(string searchBy, string parameterSet)
    {
        var properties = new Dictionary<string, object>(Connection);
        // With no "Search By" the finalizer falls back to the Default set.
        if (searchBy != null) properties["Search By"] = searchBy;
        var final = DesignerHost.Finalize(Designer.Gateway(Infrastructure), "Get-AzureKaResourceGroup", properties,
            new Dictionary<string, object>(), Enumerable.Empty<FilterValue>());
        Assert.Equal(parameterSet, final.ParameterSet);
        var sets = CmdletHost.Find(Infrastructure, "Get-AzureKaResourceGroup").GetProperties()
            .SelectMany(p => p.GetCustomAttributes<ParameterAttribute>().Select(a => (p.Name, a)))
            .Where(x => x.a.Mandatory && x.a.ParameterSetName == parameterSet).Select(x => x.Name);
        // Every mandatory parameter of the chosen set must be mapped, even when no values were
        // given.
        Assert.Empty(sets.Except(final.Mappings.Select(m => m.Key)));
    }

    [Fact]
    public void GatewayRefusesAnUnknownActivity()
    {
        Assert.ThrowsAny<Exception>(() => DesignerHost.Design(Designer.Gateway(Infrastructure), "Get-AzureKaNothing", new Dictionary<string, object>(Connection)));
        Assert.ThrowsAny<Exception>(() => DesignerHost.Design(Designer.Gateway(MonitorDiscovery), "Get-AzureKaNothing", new Dictionary<string, object>(Connection)));
    }

    [Fact]
    public void ResourceIdParsesAndMovesToAnotherGroup()
    {
        // The string converts implicitly into an id, and a malformed id throws on conversion.
        AzureResourceId id = "/subscriptions/s1/resourceGroups/rg1/providers/Microsoft.Compute/virtualMachines/vm1";
        Assert.Equal("s1", id.SubscriptionId);
        Assert.Equal("rg1", id.ResourceGroup);
        Assert.Equal("vm1", id.ResourceName);
        Assert.Equal("/subscriptions/s1/resourceGroups/rg1", id.ResourceGroupId);
        // Only the subscription and group prefix changes; the provider path and name stay as they
        // were.
        var moved = AzureResourceId.ChangeResourceGroup(id, "/subscriptions/s1/resourceGroups/rg2");
        Assert.Equal("/subscriptions/s1/resourceGroups/rg2/providers/Microsoft.Compute/virtualMachines/vm1", (string)moved);
        Assert.ThrowsAny<Exception>(() => (AzureResourceId)"/subscriptions/s1/resourceGroup");
    }

    [Fact]
    public void ResourceFilterJoinsConditionsWithAnd()
    {
        // No conditions gives null, not an empty string.
        Assert.Null(ResourceFilterBuilder.Build(new List<Filter>()));
        Assert.Equal("tagName eq 'env' and tagValue eq 'prod'", ResourceFilterBuilder.Build(
            new Filter("tagName", Filter.Operator.EqualTo, "env", typeof(string)),
            new Filter("tagValue", Filter.Operator.EqualTo, "prod", typeof(string))));
        // A non-string value is refused.
        Assert.ThrowsAny<Exception>(() => ResourceFilterBuilder.Build(new Filter("count", Filter.Operator.EqualTo, 1, typeof(int))));
    }

    [Fact]
    public void FilterConvertersTakeOnlyKnownFilterFields()
    {
        var alertFilter = new PSObject();
        alertFilter.Properties.Add(new PSNoteProperty("id", "severity"));
        alertFilter.Properties.Add(new PSNoteProperty("op", "EqualTo"));
        alertFilter.Properties.Add(new PSNoteProperty("value", "Sev1"));
        // Monitor filters use the "op" key, where the SQL module's filters use "operator".
        var converted = new MonitorFilterConverter(Evmeto.Azure.Monitor.Common.AzureObject.AzureAlertInfo.Fields).Convert(new[] { alertFilter }).Single();
        Assert.Equal(("severity", Filter.Operator.EqualTo, (object)"Sev1"), (converted.Name, converted.Op, converted.Value));

        var unknown = new PSObject();
        unknown.Properties.Add(new PSNoteProperty("id", "nothing"));
        unknown.Properties.Add(new PSNoteProperty("op", "EqualTo"));
        unknown.Properties.Add(new PSNoteProperty("value", "x"));
        // ToList forces the conversion, so the unknown field is refused inside the assertion.
        Assert.ThrowsAny<Exception>(() => new InfrastructureFilterConverter(Evmeto.Azure.Infrastructure.Common.AzureObject.AzureResourceInfo.Fields).Convert(new[] { unknown }).ToList());
    }

    [Fact]
    public void TemplateReadsItsParametersAndOutputs()
    {
        var template = new Evmeto.Azure.Infrastructure.Integration.Data.AzureTemplate(@"{
            ""$schema"": ""https://schema.management.azure.com/schemas/2019-04-01/deploymentTemplate.json#"",
            ""contentVersion"": ""1.0.0.0"",
            ""parameters"": { ""size"": { ""type"": ""string"", ""defaultValue"": ""small"", ""allowedValues"": [""small"", ""large""] },
                              ""count"": { ""type"": ""int"" } },
            ""resources"": [],
            ""outputs"": { ""name"": { ""type"": ""string"", ""value"": ""x"" } } }");
        // Sorted, because only the names are asserted and not their order.
        Assert.Equal(new[] { "count", "size" }, template.Parameters.Select(p => p.Name).OrderBy(n => n));
        Assert.Equal(new[] { "name" }, template.Outputs.Select(o => o.Name));
    }

    [Fact]
    public void TemplateTakesObjectDefaultsAndMetadataWithoutDescription()
    {
        var template = new Evmeto.Azure.Infrastructure.Integration.Data.AzureTemplate(@"{
            ""$schema"": ""https://schema.management.azure.com/schemas/2019-04-01/deploymentTemplate.json#"",
            ""contentVersion"": ""1.0.0.0"",
            ""parameters"": { ""tags"": { ""type"": ""object"", ""defaultValue"": { ""env"": ""prod"" }, ""metadata"": { ""displayName"": ""Tags"" } },
                              ""size"": { ""type"": ""string"", ""metadata"": { ""description"": ""VM size"" } } },
            ""resources"": [] }");
        var tags = template.Parameters.Single(p => p.Name == "tags");
        // An object default comes back as compact JSON text.
        Assert.Equal("{\"env\":\"prod\"}", tags.DefaultValue);
        // Metadata without a description gives a null Description.
        Assert.Null(tags.Description);
        Assert.Equal("VM size", template.Parameters.Single(p => p.Name == "size").Description);
    }
}
