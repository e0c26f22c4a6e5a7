using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Newtonsoft.Json.Linq;
using Vrops.Server;
using Xunit;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Tests
{
    /// <summary>Records what the service logs.</summary>
    public class ListLogger : ILogger
    {
        public List<string> Lines { get; } = new List<string>();
        public void LogInfo(string message, params object[] arguments) => Lines.Add(message);
        public void LogWarning(string message, params object[] arguments) => Lines.Add(message);
        public void LogError(string message, params object[] arguments) => Lines.Add(message);
        public void ReportInfo(string summary, string message, params object[] arguments) => Lines.Add(summary);
        public void ReportWarning(string summary, string message, params object[] arguments) => Lines.Add(summary);
        public void ReportError(string summary, string message, params object[] arguments) => Lines.Add(summary);
    }

    /// <summary>VropsService against the Suite API stand-in with seed.json, one stand-in per test.</summary>
    public class VropsServiceTests : IDisposable
    {
        private readonly VropsServer _server = new VropsServer("admin", "secret").Start();
        private readonly ListLogger _logger = new ListLogger();
        private readonly VropsService _service;

        public VropsServiceTests()
        {
            _server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
            _service = new VropsService(VropsAuthService.GetInstance(_logger), Config(), _logger);
        }

        public void Dispose() => _server.Dispose();

        private VropsServiceConfiguration Config(string password = "secret") =>
            new VropsServiceConfiguration { ServerUrl = _server.Url, Username = "admin", Password = password };

        [Theory]
        [InlineData(2, 0, new[] { "a-1", "a-2", "a-3", "a-4" })]
        [InlineData(3, 0, new[] { "a-1", "a-2", "a-3", "a-4" })]
        [InlineData(2, 3, new[] { "a-1", "a-2", "a-3" })]
        [InlineData(1000, 1, new[] { "a-1" })]
        public void QueryAlerts_PagesUpToTheLimit(int pageSize, int limit, string[] expected)
        {
            var alerts = _service.QueryAlerts(new AlertQuery(), new PageRequestInfo { PageSize = pageSize, Limit = limit });
            Assert.Equal(expected, alerts.Select(a => a.AlertId));
            Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.Zero), alerts[0].StartTimeUtc);
            Assert.Null(alerts[0].CancelTimeUtc);
        }

        [Fact]
        public void AlertNotes_AddQueryRemove()
        {
            var first = _service.AddAlertNote("a-1", "Looking into it");
            _service.AddAlertNote("a-2", "Disk ordered");
            Assert.Equal(new[] { first }, _service.QueryAlertNotes(new AlertNoteQuery { AlertQuery = new AlertQuery { AlertId = new List<string> { "a-1" } } }).Select(n => n.AlertNoteId));
            Assert.Single(_service.QueryAlertNotes(new AlertNoteQuery { Note = new List<string> { "ordered" } }));

            _service.RemoveAlertNote("a-1", first);
            Assert.Empty(_service.QueryAlertNotes(new AlertNoteQuery { AlertNoteId = new List<string> { first } }));
            var error = Assert.Throws<VropsServiceException>(() => _service.RemoveAlertNote("a-1", first));
            Assert.Contains("not found", error.Message);
        }

        [Fact]
        public void Token_IsAcquiredOnceAndCached_BadPasswordIsRefused()
        {
            var cache = new TokenCache(new VropsTokenService(_logger));
            Assert.Equal(cache.GetToken(Config()).Value, cache.GetToken(Config()).Value);
            Assert.Single(_logger.Lines, l => l.StartsWith("Successfully acquired token"));

            var error = Assert.Throws<VropsServiceException>(() => new TokenCache(new VropsTokenService(_logger)).GetToken(Config("wrong")));
            Assert.Contains("Invalid username or password", error.Message);
            Assert.Throws<ArgumentException>(() => cache.GetToken(new VropsServiceConfiguration { ServerUrl = _server.Url, Username = " ", Password = "x" }));
        }

        [Fact]
        public void Token_WithoutValidityIsRejected_AndExpiresTenMinutesEarly()
        {
            Assert.ThrowsAny<ArgumentException>(() => new VropsToken(new AcquireTokenResponse { Token = "t", Validity = 0 }));
            var token = new VropsToken(new AcquireTokenResponse { Token = "t", Validity = DateTimeOffset.UtcNow.AddMinutes(5).ToUnixTimeMilliseconds() });
            Assert.True(token.IsExpired);
        }

        [Fact]
        public void AlertActions_RejectEmptyListsAndMinutes_ServerErrorsCarryTheResponse()
        {
            Assert.ThrowsAny<ArgumentException>(() => _service.CancelAlerts(new List<string>()));
            Assert.ThrowsAny<ArgumentException>(() => _service.SuspendAlert(new List<string> { "a-1" }, 0));
            var error = Assert.Throws<VropsServiceException>(() => _service.CancelAlerts(new List<string> { "a-1", "nope" }));
            Assert.Contains("Alert nope not found", error.Message);
            Assert.Equal("ACTIVE", (string)_server.Alert("a-1")["status"]);
        }

        [Theory]
        [InlineData(null, "^(web|esx)-", new[] { "web-01", "esx-01" })]
        [InlineData("DB", "^(web|esx)-", new[] { "db-01" })]
        public void GetResources_NameGoesBeforeRegex(string name, string regex, string[] expected)
        {
            var resources = _service.GetResources(new ResourceQuery { ResourceName = name, ResourceNameRegex = regex }, new PageRequestInfo { PageSize = 1 });
            Assert.Equal(expected, resources.Select(r => r.ResourceKey.Name));
        }

        [Fact]
        public void AlertTypeMapper_MapsNamesAndIds()
        {
            var mapper = new AlertTypeMapper(_service.GetAlertTypes());
            Assert.Equal(new[] { 15, 15, 16, 99 }, new[] { "Application", "application alerts", "16", "99" }.Select(mapper.GetTypeId));
            Assert.Equal(20, mapper.GetSubtypeId("Virtualization/Hypervisor", "capacity"));
            Assert.Throws<VropsServiceException>(() => mapper.GetTypeId("Storage"));
            Assert.Throws<VropsServiceException>(() => mapper.GetSubtypeId("Application", "Capacity"));

            var alert = _service.QueryAlerts(new AlertQuery { AlertId = new List<string> { "a-2" } }).Single();
            Assert.Equal(("Virtualization/Hypervisor", "Capacity"), (mapper.GetTypeName(alert), mapper.GetSubtypeName(alert)));
        }
    }
}
