using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Evmeto.IntegrationPack.Vmware.Vrops.Activity;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Vrops.Server;
using Xunit;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Tests
{
    /// <summary>
    /// The pack's commands behind its licence check, with the contexts ActivityBase.Execute builds, against the Suite
    /// API stand-in with seed.json (one stand-in per test).
    /// </summary>
    public class VropsPackTests : IDisposable
    {
        /// <summary>
        /// These credentials must match those in Settings and Run.
        /// </summary>
        private readonly VropsServer _server = new VropsServer("admin", "secret").Start();

        /// <summary>
        /// Each test gets its own server loaded from seed.json.
        /// </summary>
        public VropsPackTests() => _server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

        public void Dispose() => _server.Dispose();

        private Dictionary<string, string> Settings => new Dictionary<string, string> { ["Server URL"] = _server.Url, ["Username"] = "admin", ["Password"] = "secret" };

        /// <summary>Runs a command as ActivityBase.Execute does and returns the response and each published item's named outputs.</summary>
        private (ActivityResponse, List<string>) Run(string command, string[] inputs, params IFilterCriteria[] filters) => Run(CommandFactory.CreateCommand(command), inputs, filters);

        /// <summary>
        /// Inputs are split at the first '='. Each item is reduced to its Shown outputs joined by
        /// '|', in item order, so a null or empty output leaves an empty segment (e.g.
        /// "a-1||Performance|...").
        /// </summary>
        private (ActivityResponse, List<string>) Run(IActivityCmd command, string[] inputs, params IFilterCriteria[] filters)
        {
            var response = new ActivityResponse();
            var logger = new ActivityLogger(Strings.IntegrationName, response);
            var configuration = new VropsConfiguration { ServerUrl = _server.Url, Username = "admin", Password = "secret" };
            var service = new VropsService(VropsAuthService.GetInstance(logger), configuration.ServiceConfiguration, logger);
            var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
            command.Execute(new ExecuteContext(request, response, service, logger));
            return (response, response.Items.Select(i => string.Join("|", i.Where(o => Shown.Contains(o.Key)).Select(o => o.Value))).ToList());
        }

        private static readonly string[] Shown = { "Alert ID", "Type", "Subtype", "Owner Name", "Resource Name", "Resource MOR", "Username", "Role Names" };

        private static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

        private static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

        [Fact]
        public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
        {
            foreach (var activity in ActivityHost.Activities(typeof(ActivityBase).Assembly))
            {
                var designed = ActivityHost.Design(activity, Settings, null);
                Assert.NotEmpty(designed.Inputs.Select(i => i.Name).Concat(designed.Outputs.Select(o => o.Name)));
                // An Alert ID is supplied so the run passes input checks and reaches the licence
                // validator.
                var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, Settings, new Dictionary<string, string> { ["Alert ID"] = "a-1" }, null));
                Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
            }
            var getAlert = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Get Alert"), Settings, null);
            // The Type filter offers type names rather than ids, in this order.
            Assert.Equal(new[] { "Application", "Hardware (OSI)", "Virtualization/Hypervisor" }, getAlert.Filters.Single(f => f.Name == "Type").Options);
        }

        [Fact]
        public void GetAlert_FiltersOnTheServer_PublishesTypeNamesAndCount()
        {
            var (response, items) = Run("Get Alert", new string[0],
                Filter("Type", Relation.EqualTo, "Virtualization/Hypervisor"), Filter("Active Only", Relation.EqualTo, "true"));
            Assert.Equal(new[] { "a-1||Performance|Virtualization/Hypervisor", "a-2|jdoe|Capacity|Virtualization/Hypervisor" }, items);
            Assert.Equal(2, Published(response, "Alert Count"));
        }

        [Fact]
        public void GetAlert_TimeRangeListsContainsAndLimit()
        {
            // After and Before bound the start time. Alert Level takes a comma list with spaces.
            // Limit=1 keeps one matching alert.
            var (_, items) = Run("Get Alert", new[] { "Limit=1" },
                Filter("Start Time UTC", Relation.After, "2024-05-01 12:00:00"), Filter("Start Time UTC", Relation.Before, "2024-05-05 00:00:00"),
                Filter("Alert Level", Relation.EqualTo, "WARNING, IMMEDIATE"));
            Assert.Equal(new[] { "a-2|jdoe|Capacity|Virtualization/Hypervisor" }, items);

            (_, items) = Run("Get Alert", new string[0], Filter("Type", Relation.EqualTo, "Application,16"), Filter("Subtype", Relation.EqualTo, "Performance"),
                Filter("Alert Definition", Relation.Contains, "cpu"));
            Assert.Equal(new[] { "a-1||Performance|Virtualization/Hypervisor" }, items);
        }

        /// <summary>
        /// Unsupported operators, and Subtype without Type, are rejected as domain errors.
        /// </summary>
        [Theory]
        [InlineData("Alert ID", Relation.NotEqualTo, "a-1", "'Alert ID' only supports operator(s)")]
        [InlineData("Owner Name", Relation.Matches, "j.*", "'Owner Name' only supports operator(s)")]
        [InlineData("Start Time UTC", Relation.GreaterThan, "2024-05-01 00:00:00", "'Start Time UTC' only supports operator(s)")]
        [InlineData("Subtype", Relation.EqualTo, "Capacity", "You must specify a Type filter")]
        public void GetAlert_RejectsFiltersItCantSend(string name, Relation relation, string value, string message)
        {
            var error = Assert.Throws<VropsDomainException>(() => Run("Get Alert", new string[0], Filter(name, relation, value)));
            Assert.Contains(message, error.Message);
        }

        [Fact]
        public void GetAlert_UnknownTypeName_IsAServiceError()
        {
            // An unknown type name surfaces only as a service error when names are resolved.
            var error = Assert.Throws<VropsServiceException>(() => Run("Get Alert", new string[0], Filter("Type", Relation.EqualTo, "Storage")));
            Assert.Contains("Could not find alert type 'Storage'", error.Message);
        }

        [Fact]
        public void MonitorAlert_ReturnsOnlyAlertsStartedSinceItBegan()
        {
            var monitor = CommandFactory.CreateCommand("Monitor Alert");
            var raise = new Thread(() =>
            {
                // Well inside the first 15-second window, after the monitor has fixed its start.
                Thread.Sleep(8000);
                // The start time is in Unix milliseconds, taken after the monitor started, so the
                // alert counts as new. Its type ids are published by name.
                _server.Add("alerts", new JObject { ["alertId"] = "a-new", ["type"] = "15", ["subType"] = "18", ["status"] = "NEW",
                    ["startTimeUtc"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
            });
            raise.Start();
            // This blocks until the monitor returns with the new alert.
            var (response, items) = Run(monitor, new[] { "Monitor Interval (sec)=15" }, Filter("Type", Relation.EqualTo, "Application"));
            Assert.Equal(new[] { "a-new||Performance|Application" }, items);
            Assert.Equal(1, Published(response, "Alert Count"));

            var error = Assert.Throws<VropsDomainException>(() => Run("Monitor Alert", new[] { "Monitor Interval (sec)=5" }));
            Assert.Contains("Minimum allowed value for property 'Monitor Interval (sec)' is 15", error.Message);
        }

        [Fact]
        public void AddAlertNote_PublishesTheNoteId()
        {
            var (response, _) = Run("Add Alert Note", new[] { "Alert ID=a-2", "Note=Disk ordered" });
            var id = (string)Published(response, "Alert Note ID");
            Assert.False(string.IsNullOrEmpty(id));

            // An empty note is rejected.
            var error = Assert.Throws<VropsDomainException>(() => Run("Add Alert Note", new[] { "Alert ID=a-2", "Note=" }));
            Assert.Equal("'Note' is required for the Add Alert Note activity.", error.Message);
        }

        [Fact]
        public void CancelAlert_CancelsEachListedAlert()
        {
            // Ids are comma-separated with spaces trimmed and empty entries skipped. a-2 is not
            // listed and stays ACTIVE.
            Run("Cancel Alert", new[] { "Alert ID=a-1, a-4,," });
            Assert.Equal(new[] { "CANCELED", "ACTIVE", "CANCELED" }, new[] { "a-1", "a-2", "a-4" }.Select(id => (string)_server.Alert(id)["status"]));
        }

        [Fact]
        public void SuspendAlert_ForTheMinutesGiven_AtLeastOne()
        {
            Run("Suspend Alert", new[] { "Alert ID=a-2", "Minutes=30" });
            var suspended = _server.Alert("a-2");
            Assert.Equal("SUSPENDED", (string)suspended["controlState"]);
            // The suspend end is now plus the minutes given. The range allows for time elapsed
            // between the request and the check.
            Assert.InRange((long)suspended["suspendUntilTimeUtc"] - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 29 * 60000L, 30 * 60000L);
            Assert.Throws<VropsDomainException>(() => Run("Suspend Alert", new[] { "Alert ID=a-2", "Minutes=0" }));
        }

        [Fact]
        public void AssignAlert_ToAUserOrToSelf_ThenRelease()
        {
            Run("Assign Alert", new[] { "Alert ID=a-1", "User ID=u-3" });
            Assert.Equal(("u-3", "asmith", "ASSIGNED"), Owner("a-1"));
            // Without a User ID the alert is assigned to the configured user.
            Run("Assign Alert", new[] { "Alert ID=a-4" });
            Assert.Equal(("u-1", "admin", "ASSIGNED"), Owner("a-4"));
            Run("Release Alert Ownership", new[] { "Alert ID=a-1,a-4" });
            // Release clears the owner and returns the state to OPEN.
            Assert.Equal((null, null, "OPEN"), Owner("a-4"));

            var error = Assert.Throws<VropsServiceException>(() => Run("Assign Alert", new[] { "Alert ID=a-1", "User ID=u-9" }));
            Assert.Contains("User u-9 not found", error.Message);
        }

        [Fact]
        public void ReleaseAlertOwnership_SkipsABlankEntryInTheList()
        {
            Run("Assign Alert", new[] { "Alert ID=a-4", "User ID=u-3" });
            // The blank entry is skipped and a-4 is still released.
            Run("Release Alert Ownership", new[] { "Alert ID=a-1, ,a-4" });
            Assert.Equal((null, null, "OPEN"), Owner("a-4"));
        }

        private (string, string, string) Owner(string id)
        {
            var alert = _server.Alert(id);
            return ((string)alert["ownerId"], (string)alert["ownerName"], (string)alert["controlState"]);
        }

        [Fact]
        public void GetResource_ByTypeAndName_PublishesIdentifiers()
        {
            // The name match is case-insensitive ("WEB" finds web-01).
            var (response, items) = Run("Get Resource", new string[0],
                Filter("Resource Type", Relation.EqualTo, "VirtualMachine"), Filter("Resource Name", Relation.Contains, "WEB"));
            Assert.Equal(new[] { "web-01|vm-1001" }, items);
            Assert.Equal(1, Published(response, "Resource Count"));

            (_, items) = Run("Get Resource", new string[0], Filter("Resource ID", Relation.EqualTo, "r-102,r-201"));
            // The ids are a comma list. esx-01 has no MOR, so its segment is empty.
            Assert.Equal(new[] { "db-01|vm-1002", "esx-01|" }, items);
        }

        [Fact]
        public void GetUser_ByRoleAndName_JoinsRoleNames()
        {
            // A user matches if any of their roles matches. Role names are joined with ','.
            var (response, items) = Run("Get User", new string[0], Filter("Role Name", Relation.EqualTo, "PowerUser"));
            Assert.Equal(new[] { "jdoe|ReadOnly,PowerUser", "asmith|PowerUser" }, items);
            Assert.Equal(2, Published(response, "User Count"));

            (_, items) = Run("Get User", new string[0], Filter("Username", Relation.Contains, "doe,smi"), Filter("User ID", Relation.EqualTo, "u-2"));
            Assert.Equal(new[] { "jdoe|ReadOnly,PowerUser" }, items);
        }
    }
}
