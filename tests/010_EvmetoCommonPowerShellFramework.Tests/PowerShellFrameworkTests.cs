using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using ActivityLogger = Evmeto.Common.Integration.Activity.Log.ActivityLogger;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.PowerShellFramework;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

public class PowerShellFrameworkTests
{
    /// <summary>
    /// Filters name the published name ("Group Name"), and the builder emits the bound PowerShell
    /// property ($_.Name). Only names listed here can be filtered.
    /// </summary>
    static readonly OutputBinding[] Outputs =
    {
        BindOutput.StringProperty("Name").To("Group Name"),
        BindOutput.StringListProperty("Members").To("Members"),
        BindOutput.IntegerProperty("Size").To("Size"),
        BindOutput.BoolProperty("Enabled").To("Enabled"),
        BindOutput.DateTimeProperty("Created").To("Created"),
    };

    /// <summary>
    /// Each pair splits at its first '=', so "Name=S*" gives key "Name" and value "S*", and a value
    /// may itself contain '='. A pair with no '=' makes Substring throw, and a repeated key makes
    /// ToDictionary throw.
    /// </summary>
    static InputContext Inputs(params string[] pairs) =>
        new InputContext(new ActivityRequest(pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1))));

    /// <summary>
    /// Values are escaped for a double-quoted PowerShell string: a backtick goes before " and $,
    /// and a StartsWith value escapes its own wildcard ("a*" becomes "a``*") before the trailing
    /// "*". "$NULL" becomes $null, "True" becomes $true, integers stay unquoted and dates go
    /// through DateTime.Parse. Every operator is the case-sensitive form.
    /// </summary>
    [Theory]
    [InlineData("Group Name", Relation.EqualTo, "a\"b$c", "($_.Name -ceq \"a`\"b`$c\")")]
    [InlineData("Group Name", Relation.StartsWith, "a*", "($_.Name -cLike \"a``**\")")]
    [InlineData("Group Name", Relation.DoesNotContain, "x", "($_.Name -cNotLike \"*x*\")")]
    [InlineData("Members", Relation.Contains, "ann", "($_.Members -cContains \"ann\")")]
    [InlineData("Size", Relation.IsGreaterThanOrEqualTo, "5", "($_.Size -cge 5)")]
    [InlineData("Size", Relation.DoesNotEqual, "$NULL", "($_.Size -cne $null)")]
    [InlineData("Enabled", Relation.EqualTo, "True", "($_.Enabled -ceq $true)")]
    [InlineData("Created", Relation.IsBefore, "2024-01-02", "($_.Created -clt [System.DateTime]::Parse(\"2024-01-02\"))")]
    public void FilterBuilder_ConvertsEachRelationToPowerShell(string name, Relation relation, string value, string expected)
    {
        Assert.Equal(expected, FilterBuilder.Instance(Outputs).Build(new[] { new FilterCriteria(name, relation, value) }));
    }

    [Fact]
    public void FilterBuilder_JoinsKnownFiltersWithAnd_AndSkipsUnknownNames()
    {
        // "Owner" has no output binding, so it is dropped without error and the other two are
        // joined with -and in their given order.
        var filters = new[] { new FilterCriteria("Group Name", Relation.EqualTo, "a"), new FilterCriteria("Owner", Relation.EqualTo, "b"), new FilterCriteria("Size", Relation.IsLessThan, "3") };
        Assert.Equal("($_.Name -ceq \"a\") -and ($_.Size -clt 3)", FilterBuilder.Instance(Outputs).Build(filters));
    }

    /// <summary>
    /// A non-integer value for an integer property fails with FormatException. DoesNotStartWith on
    /// a string property has no PowerShell form and is refused.
    /// </summary>
    [Theory]
    [InlineData("Size", Relation.EqualTo, "many", typeof(FormatException))]
    [InlineData("Group Name", Relation.DoesNotStartWith, "a", typeof(PowerShellFrameworkException))]
    public void FilterBuilder_RejectsBadValuesAndUnsupportedRelations(string name, Relation relation, string value, Type error)
    {
        Assert.Throws(error, () => FilterBuilder.Instance(Outputs).Build(new[] { new FilterCriteria(name, relation, value) }));
    }

    [Fact]
    public void RequestBuilder_BindsInputsToCommandParameters()
    {
        var bindings = new InputBinding[]
        {
            BindInput.StringParameter("Identity").To("Name"),
            BindInput.IntegerParameter("ResultSize").To("Max"),
            BindInput.StringListParameter("Members").To("Members"),
            BindInput.SwitchParameter("Force").To("Force"),
            BindInput.SwitchParameter("Confirm").To("Confirm"),
            BindInput.CredentialParameter("Credential").To("User", "Password"),
            BindInput.StringParameter("RecipientType").To("Kind").WithValue("MailUniversalSecurityGroup").FromValue("Security"),
            BindInput.StringParameter("ManagedBy").To("Manager").WithValue("admin").FromValue("Administrator"),
            BindInput.IndirectStringParameter("Attribute Name").To("Attribute Value"),
            BindInput.StringParameter("Notes").To("Description"),
        };
        var ctx = Inputs("Name=Sales", "Max=5", "Members=ann, bob", "Force=true", "Confirm=false", "User=admin", "Password=pw",
            "Kind=Security", "Manager=Nobody", "Attribute Name=CustomAttribute1", "Attribute Value=x");

        PsRequest request = new PsRequestBuilder("Set-Group").BindInputs(bindings, ctx);

        var parameters = request.Parameters.Keys.Cast<string>().ToDictionary(k => k, k => request.Parameters[k]);
        // Parameters keep binding order. Confirm=false adds no switch. Notes is absent because
        // "Description" was not supplied. ManagedBy is absent because "Nobody" does not match its
        // FromValue. The indirect binding takes its parameter name from the "Attribute Name"
        // input.
        Assert.Equal(new[] { "Identity", "ResultSize", "Members", "Force", "Credential", "RecipientType", "CustomAttribute1" }, parameters.Keys);
        Assert.Equal(5, parameters["ResultSize"]);
        // The list input "ann, bob" is split on commas with the spaces trimmed.
        Assert.Equal(new[] { "ann", "bob" }, (IEnumerable<string>)parameters["Members"]);
        Assert.Equal(true, parameters["Force"]);
        Assert.Equal("admin", ((PSCredential)parameters["Credential"]).UserName);
        Assert.Equal("MailUniversalSecurityGroup", parameters["RecipientType"]);
        Assert.Equal("x", parameters["CustomAttribute1"]);
    }

    [Fact]
    public void RemoteGateway_RunsRegisteredCommand_AndPublishesThroughBindings()
    {
        IDictionary<string, object> bound = null;
        // The module name must match one of the gateway's allowed patterns ("EvmetoTest.*") for
        // the command to be reachable.
        CommandRegistry.Register("Get-EvmetoTestGroup", p =>
        {
            bound = p;
            return new object[]
            {
                new { Name = "Sales", Members = new[] { "ann", "bob" }, Size = 2, Enabled = true, Created = new DateTime(2024, 1, 2) },
                new WarningRecord("1 group hidden"),
                new WarningRecord("Your connection has been redirected"),
                new { Name = "Ops", Members = new string[0], Size = 0, Enabled = false, Created = new DateTime(2024, 3, 4) },
            };
        }, "EvmetoTest.Groups");
        var response = new ActivityResponse();

        using (var gateway = PsGatewayFactory.CreateRemoteGateway(PsConnectionInfo.Create("127.0.0.1", 5985, "admin", "secret"),
                   new ActivityLogger("Test", response), new[] { "EvmetoTest.*" }, null))
        {
            // Ignoring a warning only keeps it out of the log. It is still published with the
            // others, as the later asserts show.
            gateway.IgnorePsWarning("redirected");
            var request = new PsRequestBuilder("Get-EvmetoTestGroup")
                .BindInputs(new[] { BindInput.StringParameter("Identity").To("Name") }, Inputs("Name=S*"));
            // Warning records are kept apart from the result items, so only the two groups are
            // published as items and the count is 2.
            new PsObjectPublisher(gateway.Execute(request), Outputs) { ItemCountPublishName = "Group Count" }.Publish(response);
        }

        Assert.Equal("S*", bound["Identity"]);
        Assert.Equal(new[] { "Sales", "Ops" }, response.Items.Select(i => i.Single(o => o.Key == "Group Name").Value));
        // By default a string list is published as JSON array text.
        Assert.Equal("[\"ann\",\"bob\"]", response.Items[0].Single(o => o.Key == "Members").Value);
        Assert.Equal(2, response.Items[0].Single(o => o.Key == "Size").Value);
        var published = response.Published.ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal("[\"1 group hidden\",\"Your connection has been redirected\"]", published["PowerShell Warnings"]);
        Assert.Equal(2, published["Group Count"]);
        Assert.Single(response.Log, l => l.StartsWith("event warning") && l.Contains("1 group hidden") && !l.Contains("redirected"));
    }

    [Fact]
    public void Publishers_KeepASingleStringWhole_AndPublishANullPropertyAsJsonNull()
    {
        CommandRegistry.Register("Get-EvmetoTestMailbox", p => new object[] { new { Name = "Sales", Aliases = "sales", Manager = (string)null } });
        var response = new ActivityResponse();

        using (var gateway = PsGatewayFactory.CreateRemoteGateway(PsConnectionInfo.Create("127.0.0.1", 5985, "admin", "secret"), NullActivityLogger.Instance))
        {
            var psResponse = gateway.Execute(PsRequest.Create("Get-EvmetoTestMailbox"));
            // With Csv serialisation, a property holding one plain string is kept whole, not split
            // into characters.
            new PsObjectPublisher(psResponse, new[] { BindOutput.StringListProperty("Aliases", OutputSerializeType.Csv).To("Aliases") }).Publish(response);
            // The whole result object is published as JSON, and a null property stays a JSON null
            // rather than being dropped.
            new PsResponsePublisher(psResponse, NullActivityLogger.Instance).Publish(response);
        }

        Assert.Equal("sales", response.Items.Single().Single(o => o.Key == "Aliases").Value);
        var json = (string)response.Published.Single(p => p.Key == PsResponsePublisher.ResultObject).Value;
        var result = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
        Assert.Equal("Sales", result["Name"]);
        Assert.Null(result["Manager"]);
    }

    [Theory]
    [InlineData("Get-EvmetoMissingGroup", "FullyQualifiedErrorId: CommandNotFoundException")]
    [InlineData("Get-EvmetoFailingGroup", "group store offline")]
    public void Gateway_TurnsCommandFailuresIntoPsGatewayException(string command, string expected)
    {
        // Both cases register this command. "Get-EvmetoMissingGroup" is never registered, so that
        // case reports CommandNotFoundException, while a thrown exception surfaces with its own
        // message.
        CommandRegistry.Register("Get-EvmetoFailingGroup", p => throw new InvalidOperationException("group store offline"));
        using (var gateway = PsGatewayFactory.CreateRemoteGateway(PsConnectionInfo.Create("127.0.0.1", 5985, "admin", "secret"), NullActivityLogger.Instance))
        {
            var error = Assert.Throws<PsGatewayException>(() => gateway.Execute(PsRequest.Create(command)));
            Assert.Contains(expected, error.Message);
        }
    }
}
