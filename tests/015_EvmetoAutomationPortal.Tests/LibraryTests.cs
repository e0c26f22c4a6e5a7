using System.Collections.Generic;
using System.Linq;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using DomainService = Evmeto.AutomationPortal.Core.Domain.AutomationPortalService;

/// <summary>A bearer token the stand-in issued, in place of the Entra ID sign-in.</summary>
public sealed class IssuedToken : IAuthenticationService
{
    /// <summary>
    /// Returned unchanged on every Authenticate call; no sign-in takes place.
    /// </summary>
    private readonly string token;

    public IssuedToken(string token) { this.token = token; }

    public string Authenticate() => token;
}

/// <summary>Library 016: the Domain service (older clients) and the resource clients, against the portal stand-in.</summary>
public class LibraryTests : IClassFixture<PortalFixture>
{
    private readonly PortalFixture portal;

    public LibraryTests(PortalFixture portal) { this.portal = portal; }

    private DomainService Domain() =>
        new DomainService(new IssuedToken(portal.Server.IssueToken("portal\\runbook")), new AutomationPortalServiceConfig { PortalUrl = portal.Url, TenantId = "tenant", ClientId = "client" });

    [Fact]
    public void DomainService_ReadsTheCatalogue()
    {
        var service = Domain();
        Assert.Equal("IT Services", service.GetServices().Single().Name);
        Assert.Equal(new[] { "New Laptop" }, service.GetOfferingsByServiceId(1).Select(o => o.Name));
        Assert.Equal(new[] { "Accounts" }, service.GetOfferingFolders(1).Select(f => f.Name));
        Assert.Equal(new[] { "Reset Password" }, service.GetOfferingsByFolderId(10).Select(o => o.Name));
        var details = service.GetOfferingDetails(20);
        Assert.Equal(new[] { "ListSingleSelection", "Date", "SecureTextBox" }, details.Fields.Select(f => f.Type.ToString()));
    }

    [Fact]
    public void DomainService_FollowsThePages()
    {
        // The fixture is shared across the class, so 122 holds only while no other test adds
        // offerings. The two seeded offerings plus 120 added make 122, and the count matches only
        // if every page is read.
        for (var i = 0; i < 120; i++)
            portal.Server.Add("offerings", new JObject { ["name"] = "Bulk " + i, ["serviceId"] = 2, ["offeringType"] = 0, ["active"] = true });
        Assert.Equal(122, Domain().GetOfferings().Count);
    }

    [Fact]
    public void DomainService_GetsFiltersUpdatesAndAddsHistory()
    {
        var service = Domain();
        // With true, the secure field's value comes back as stored rather than withheld.
        var request = service.GetRequest(30, true);
        Assert.Equal("s3cret", request.Data.Single(f => f.Name == "Admin Password").Value.ToString());
        Assert.Equal("Pending Approval", service.GetRequests(new List<Filter> { new Filter("filter.state.eq", "Pending Approval") }, "id", true, 10).First(r => r.Id == 30).State);

        // A fresh request is updated so that the seeded request 30, read by other tests, keeps its
        // state.
        var id = portal.Server.Add("requests", new JObject { ["offeringId"] = 20, ["state"] = "Approved", ["data"] = new JArray() });
        Assert.Equal("Complete", service.UpdateRequest(id, new UpdateRequestResource { State = "Complete", Message = "Delivered" }).State);
        Assert.Equal(id, service.CreateRequestHistory(new NewRequestHistoryResource { RequestId = id, Action = "Delivered" }).RequestId);
        Assert.Equal("Delivered", portal.Server.Get("requests", id)["message"].ToString());
    }

    [Fact]
    public void DomainService_WrapsThePortalsErrors()
    {
        var error = Assert.Throws<AutomationPortalRestRequestException>(() => Domain().GetRequest(999, false));
        Assert.Equal("A resource of type requests with the ID 999 was not found.", error.Message);
        var refused = Assert.Throws<AutomationPortalRestRequestException>(() =>
            new DomainService(new IssuedToken("forged"), new AutomationPortalServiceConfig { PortalUrl = portal.Url, TenantId = "t" }).GetServices());
        Assert.Equal("Unauthorized", refused.Message);
    }

    [Fact]
    public void ErrorPagesThatAreNotJson_AreWrappedWithTheHttpMessage()
    {
        // A proxy in front of the portal that answers every call with its own HTML error page.
        var proxy = new System.Net.HttpListener();
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        proxy.Prefixes.Add(url + "/");
        proxy.Start();
        // A background thread doesn't keep the test process alive. Stop makes GetContext throw,
        // which ends the loop.
        new System.Threading.Thread(() =>
        {
            while (proxy.IsListening)
            {
                try
                {
                    var context = proxy.GetContext();
                    // The body is HTML, not JSON, so the error cannot be parsed; the HTTP status
                    // text must still reach the message.
                    var page = System.Text.Encoding.UTF8.GetBytes("<html><body>502 Bad Gateway</body></html>");
                    context.Response.StatusCode = 502;
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
                catch (System.Exception) { return; }
            }
        }) { IsBackground = true }.Start();
        try
        {
            var domain = new DomainService(new IssuedToken("token"), new AutomationPortalServiceConfig { PortalUrl = url, TenantId = "t" });
            Assert.Contains("502", Assert.Throws<AutomationPortalRestRequestException>(() => domain.GetRequest(30, false)).Message);
            Assert.Contains("502", Assert.Throws<AutomationPortalRestRequestException>(() => domain.GetServices()).Message);
            // The resource clients wrap the same failure in their own exception type.
            using (var service = new Evmeto.AutomationPortal.Core.AutomationPortalService(new AutomationPortalSettings { PortalUrl = url, Username = "portal\\runbook", Password = "x" }, new WindowsAuthenticator()))
            {
                Assert.Contains("502", Assert.Throws<AutomationPortalCoreException>(() => service.Services.List()).Message);
            }
        }
        finally
        {
            proxy.Stop();
        }
    }

    [Fact]
    public void ResourceClients_StopAtTheLimitAcrossPages_AndWrongCredentialsAreRefused()
    {
        // These entries accumulate in the shared fixture; with 150 present, a limit of 120 spans
        // pages.
        for (var i = 0; i < 150; i++)
            portal.Server.Add("history", new JObject { ["requestId"] = 30, ["action"] = "Note " + i, ["user"] = "ada" });
        using (var service = portal.Service())
        {
            var history = service.Requests.History(30).List(o => { o.Limit = 120; o.OrderBy = "id"; });
            Assert.Equal(120, history.Count);
            // Distinct ids show that no entry is repeated across a page boundary.
            Assert.Equal(120, history.Select(h => h.Id).Distinct().Count());
        }

        using (var wrong = portal.Service("wrong"))
        {
            Assert.Equal("Unauthorized", Assert.Throws<AutomationPortalCoreException>(() => wrong.Services.List()).Message);
        }
    }

    [Fact]
    public void RequestState_IsReadFromNumberOrDescription_AndWrittenAsDescription()
    {
        // A state is accepted as its description or as its number.
        Assert.Equal(RequestState.PendingApproval, JsonConvert.DeserializeObject<AutomationRequest>("{\"id\":1,\"state\":\"Pending Approval\"}").State);
        Assert.Equal(RequestState.Rejected, JsonConvert.DeserializeObject<AutomationRequest>("{\"id\":1,\"state\":8}").State);
        // A null state is rejected rather than given a default.
        Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<AutomationRequest>("{\"id\":1,\"state\":null}"));
        Assert.Contains("\"state\":\"In Progress\"", JsonConvert.SerializeObject(new AutomationRequest(1) { State = RequestState.InProgress }));
        // "Request Detected" is not one of the states that can be set.
        Assert.DoesNotContain("Request Detected", AutomationRequest.States);
        // Text that names no state leaves State null.
        Assert.Null(new UpdateRequestData { StateText = "Shelved" }.State);
    }
}
