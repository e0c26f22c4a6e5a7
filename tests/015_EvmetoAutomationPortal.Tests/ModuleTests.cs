using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.AutomationPortal.Commands;
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.Management.Common.Exception;
using PowerShell.Host;
using Xunit;

/// <summary>Module 015's cmdlets behind the licence check: DoProcessRecord with the portal service that ProcessRecord builds.</summary>
public class ModuleTests : IClassFixture<PortalFixture>
{
    private readonly PortalFixture portal;

    public ModuleTests(PortalFixture portal) { this.portal = portal; }

    /// <summary>
    /// A new table on every read, so no test sees changes another test made. DoProcessRecord runs
    /// past the licence check, so the key only decides the outcome of the host test.
    /// </summary>
    private Hashtable Connection => new Hashtable { ["PortalUrl"] = portal.Url, ["TenantId"] = "tenant", ["ClientId"] = "client", ["ClientSecret"] = "secret", ["LicenseKey"] = "none" };

    private List<object> Run(AutomationPortalCmd cmdlet, string parameterSet = null, params string[] bound)
    {
        var result = new CommandResult();
        cmdlet.CommandRuntime = result;
        cmdlet.Connection = Connection;
        cmdlet.ParameterSetName = parameterSet;
        // Each name in bound becomes a bound parameter. This is how a cmdlet tells a value given
        // on purpose, such as an empty Message, from one left unset.
        cmdlet.MyInvocation = new InvocationInfo("cmdlet", bound.ToDictionary(b => b, b => (object)true));
        var service = new AutomationPortalService(new IssuedToken(portal.Server.IssueToken("portal\\runbook")), new AutomationPortalServiceConfig { PortalUrl = portal.Url, TenantId = "tenant" });
        // ProcessRecord would set this non-public property after the licence check. Setting it
        // here lets DoProcessRecord run against the portal server.
        typeof(AutomationPortalCmd).GetProperty("PortalService", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cmdlet, service);
        PortalFixture.Invoke(cmdlet, "DoProcessRecord");
        return result.Output;
    }

    /// <summary>
    /// A fresh pending request per test, with a reject reason allowed and no field data, so no test
    /// depends on another's changes.
    /// </summary>
    private int NewRequest() =>
        portal.Server.Add("requests", new Newtonsoft.Json.Linq.JObject { ["offeringId"] = 20, ["state"] = "Pending Approval", ["canSetRejectReason"] = true, ["data"] = new Newtonsoft.Json.Linq.JArray() });

    [Fact]
    public void Host_RunsEveryCmdlet_IntoTheLicenceRefusal()
    {
        var module = typeof(AutomationPortalCmd).Assembly;
        foreach (var name in new[] { "Approve-AutomationRequest", "Deny-AutomationRequest", "Get-AutomationRequest", "Get-AutomationRequestData", "New-AutomationRequestHistory", "Set-AutomationRequest" })
        {
            // Every listed cmdlet, bound as the host binds it, must end in a LicensingException.
            Assert.ThrowsAny<LicensingException>(() => CmdletHost.Invoke(CmdletHost.Find(module, name), new Dictionary<string, object> { ["Connection"] = Connection, ["RequestId"] = "30" }));
        }
    }

    [Fact]
    public void GetRequest_ByIdAndByOrder_AndGetRequestData_WithOrWithoutSecureData()
    {
        var byId = (PSObject)Run(new GetRequestCmd { RequestId = new[] { 30 } }, "ByRequestId").Single();
        Assert.Equal("Developer", byId.Properties["Model"].Value);

        var listed = Run(new GetRequestCmd { OrderBy = "Id", Limit = 1 }, "ByFilter");
        Assert.Single(listed);

        var plain = (PSObject)Run(new GetRequestDataCmd { RequestId = new[] { 30 } }).Single();
        Assert.Null(plain.Properties["Admin Password"].Value);
        var secure = (PSObject)Run(new GetRequestDataCmd { RequestId = new[] { 30 }, IncludeSecureData = true }).Single();
        Assert.Equal("s3cret", secure.Properties["Admin Password"].Value);
        // ValidateOfferingId is named in the bound set as well, and with 21 the call must throw.
        Assert.ThrowsAny<Exception>(() => Run(new GetRequestDataCmd { RequestId = new[] { 30 }, ValidateOfferingId = 21 }, null, "ValidateOfferingId"));
    }

    [Fact]
    public void ApproveDenySetAndHistory_ChangeTheRequest()
    {
        var approved = NewRequest();
        Assert.Equal(new object[] { approved }, Run(new ApproveRequestCmd { RequestId = new[] { approved } }));
        Assert.Equal("Approved", portal.Server.Get("requests", approved)["state"].ToString());

        var denied = NewRequest();
        Run(new RejectRequestCmd { RequestId = new[] { denied }, Reason = "Over budget" });
        Assert.Equal("Over budget", portal.Server.Get("requests", denied)["stateReason"].ToString());

        // Message is bound explicitly, so the empty string is written to the request instead of
        // being left out.
        Run(new SetRequestCmd { RequestId = new[] { approved }, State = "In Progress", Message = "" }, null, "Message");
        Assert.Equal("In Progress", portal.Server.Get("requests", approved)["state"].ToString());
        Assert.Equal("", portal.Server.Get("requests", approved)["message"].ToString());

        Assert.Equal(new object[] { approved }, Run(new NewRequestHistoryCmd { RequestId = new[] { approved }, Action = "Shipped" }));
    }
}
