using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Evmeto.IntegrationPack.SolarWinds;
using Evmeto.Common.Integration.Activity.Null;
using Xunit;

/// <summary>Library 027: the SWQL it builds, and how its service reads the server's answers.</summary>
public class LibraryTests : IDisposable
{
    private readonly Orion orion = new Orion();

    public void Dispose() => orion.Dispose();

    /// <summary>
    /// Password and URL can be overridden so one test can reach the server with wrong credentials,
    /// then with a URL where nothing is listening.
    /// </summary>
    private SolarWindsService Service(string password = "secret", string serverUrl = null)
    {
        var config = orion.Config(password).ServiceConfig;
        if (serverUrl != null) config.ServerUrl = serverUrl;
        return new SolarWindsService(config, new Logger(NullActivityLogger.Instance));
    }

    /// <summary>
    /// Strings double their single quotes. IN lists lose their spaces. != also matches NULL, a null
    /// value with != becomes IS NOT NULL, and "&lt;NULL&gt;" becomes IS NULL. Dates are written in
    /// UTC with milliseconds.
    /// </summary>
    [Theory]
    [InlineData("string", "=", "O'Neil", "(Name = 'O''Neil')")]
    [InlineData("long", "IN", "1, 2", "(Name IN (1,2))")]
    [InlineData("string", "!=", "x", "(Name != 'x' OR Name IS NULL)")]
    [InlineData("string", "!=", null, "(Name IS NOT NULL)")]
    [InlineData("string", "=", "<NULL>", "(Name IS NULL)")]
    [InlineData("bool", "=", true, "(Name = TRUE)")]
    [InlineData("DateTime", ">=", "2026-12-13T10:00:00Z", "(Name >= '2026-12-13T10:00:00.000Z')")]
    [InlineData("string", ">", null, null)]
    public void Filter_RendersValuesByFieldTypeAndOperator(string type, string op, object value, string expected)
    {
        var filter = new Filter(new FieldInfo("Name", type), op, value);
        // The Filter is built outside Assert.Throws, so an unsupported operator such as > with
        // null must fail when rendered, not when constructed.
        if (expected == null) Assert.Throws<SolarWindsServiceException>(() => filter.ToString());
        else Assert.Equal(expected, filter.ToString());
    }

    [Fact]
    public void Query_OrdersByFieldNameAndMapsNullDates()
    {
        var fields = new List<FieldInfo> { new FieldInfo("Nodes.Caption", "Caption", "string"), new FieldInfo("Nodes.UnManageFrom", "From", "DateTime") };
        // RecordLimit 0 adds no row limit. OrderBy names the alias "Caption", but the clause uses
        // the source field Nodes.Caption. DateTime fields come back wrapped in ISNULL with a
        // 1900-01-01 default.
        var text = (string)new Query(fields, "Orion.Nodes Nodes") { RecordLimit = 0, OrderBy = "Caption", Descending = true };
        // Line endings are normalised so the expected text holds whichever newline the environment
        // uses.
        Assert.Equal("SELECT\nNodes.Caption AS [Caption],\nISNULL(Nodes.UnManageFrom, DATETIME('1900-01-01 00:00:00.000')) AS [From]\nFROM\nOrion.Nodes Nodes\n ORDER BY Nodes.Caption DESC\n",
            text.Replace("\r\n", "\n"));
        // Ordering by a name that is not among the selected fields fails when the query is
        // converted to text.
        Assert.Throws<SolarWindsServiceException>(() => (string)new Query(fields, "Orion.Nodes") { OrderBy = "Status" });
    }

    [Fact]
    public void SwisUri_ReadsTheIdAndKind()
    {
        Assert.Equal(4L, SwisUri.GetId("swis://localhost/Orion/Orion.Nodes/NodeID=4"));
        // An id that is not numeric yields null rather than an exception.
        Assert.Null(SwisUri.GetId("swis://localhost/Orion/Orion.Nodes/NodeID=x"));
        // The scheme is matched case-insensitively.
        Assert.True(SwisUri.IsNodeUri("SWIS://h/Orion/Orion.Nodes/NodeID=4"));
        Assert.False(SwisUri.IsPollerUri("swis://h/Orion/Orion.Nodes/NodeID=4"));
    }

    [Fact]
    public void Query_ReadsTypedValuesAndParameters()
    {
        using (var service = Service())
        {
            // The dictionary key carries no '@', but it still binds the @ip parameter in the text.
            var row = service.Query("SELECT NodeID, Caption, UnManaged FROM Orion.Nodes WHERE IPAddress = @ip", new Dictionary<string, object> { ["ip"] = "10.1.0.2" }).Single();
            Assert.Equal((2L, "edge-rtr-1", false), ((long)row["NodeID"], (string)row["Caption"], (bool)row["UnManaged"]));
            Assert.Equal(new[] { "NodeID" }, service.Metadata.GetPrimaryKeys("Orion.Nodes"));
        }
    }

    [Fact]
    public void CreatePoller_KeepsAGivenNetObject()
    {
        using (var service = Service())
        {
            var uri = service.CreatePoller(new Dictionary<string, object> { ["PollerType"] = "V.Status", ["NetObject"] = "V:7", ["NetObjectType"] = "N", ["NetObjectID"] = 1 });
            Assert.Equal("V:7", orion.Server.Rows("Orion.Pollers").Single(r => (string)r["Uri"] == uri)["NetObject"]);
        }
    }

    [Fact]
    public void Service_ReportsServerErrors()
    {
        using (var service = Service("wrong"))
        {
            var message = Assert.Throws<SolarWindsServiceException>(() => service.Query("SELECT NodeID FROM Orion.Nodes")).Message;
            Assert.StartsWith("REST request error. 401 Unauthorized.", message);
            Assert.Contains(" Message: Authentication failed.. Exception Type: System.UnauthorizedAccessException.", message);
        }
        using (var service = Service())
        {
            Assert.Contains("Message: Source entity [Orion.Nope] not found.", Assert.Throws<SolarWindsServiceException>(() => service.Query("SELECT X FROM Orion.Nope")).Message);
            // An unknown alert id comes back as a REST error from the server, not as a local
            // validation error.
            Assert.StartsWith("REST request error.", Assert.Throws<SolarWindsServiceException>(() => service.AcknowledgeAlerts(new List<long> { 777 }, "x")).Message);
            Assert.Contains("Message: No entity found for URI swis://localhost/Orion/Orion.Nodes/NodeID=9.",
                Assert.Throws<SolarWindsServiceException>(() => service.Update("swis://localhost/Orion/Orion.Nodes/NodeID=9", new Dictionary<string, object> { ["Caption"] = "x" })).Message);
        }
        // The URL is read before disposing, so the service targets a closed endpoint. That failure
        // is reported as "Delete error", not as a REST error.
        var closed = orion.Server.ServerUrl;
        orion.Server.Dispose();
        using (var service = Service(serverUrl: closed))
            Assert.StartsWith("Delete error", Assert.Throws<SolarWindsServiceException>(() => service.Delete("swis://localhost/Orion/Orion.Nodes/NodeID=1")).Message);
    }
}
