using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Tests
{
    /// <summary>
    /// SolarWindsService's jobs against the service desk stand-in.
    /// </summary>
    public class SolarWindsServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so each test gets its own server and seed, which
        /// Dispose stops.
        /// </summary>
        private readonly StandIn _standIn = new StandIn();
        private readonly SolarWindsService _service;

        public SolarWindsServiceTests()
        {
            // The URL has a trailing slash here and none in RefusalsBecomeServiceExceptions; the
            // 401 there shows that requests still reach the server.
            _service = new SolarWindsService(new SolarWindsServiceConfig { ServiceUrl = _standIn.Url + "/", UserToken = _standIn.Server.Token });
        }

        public void Dispose() => _standIn.Dispose();

        private long NewIncident(string name, string state = "New") =>
            _service.CreateRecord("Incident", new Dictionary<string, object> { ["name"] = name, ["state"] = state, ["requester"] = new Email("bob@example.com") });

        // Incidents: created, read back (long layout), updated and deleted; a deleted record is an error to read.
        [Fact]
        public void RecordLifecycle()
        {
            var id = NewIncident("Printer");

            _service.UpdateRecord("Incident", id, new Dictionary<string, object> { ["state"] = "Resolved" });
            var record = _service.GetRecord("Incident", id);
            // The requester goes in as an email address and comes back as the seeded user's
            // record, name included.
            Assert.Equal(("Printer", "Resolved", "Bob Builder"), ((string)record["name"], (string)record["state"], (string)((IDictionary<string, object>)record["requester"])["name"]));

            _service.DeleteRecord("Incident", id);
            var error = Assert.Throws<SolarWindsServiceException>(() => _service.GetRecord("Incident", id));
            // A single record is read with layout=long, and the error text carries the full
            // request URL and status.
            Assert.Contains($"Request URL: {_standIn.Url}/incidents/{id}.json?layout=long. HTTP status code: NotFound (404).", error.Message);
        }

        // Comments: added under a record, read back from it with their author.
        [Fact]
        public void CommentsAreAddedAndRead()
        {
            var id = NewIncident("Printer");

            var commentId = _service.CreateComment("Incident", id, "Toner replaced");

            var comment = Assert.Single(_service.GetComments("Incident", id));
            // The author is read from the comment itself, not taken from the incident's requester.
            Assert.Equal((commentId, "Toner replaced", false, id, "Incident", "ada@example.com"),
                (comment.CommentId, comment.CommentText, comment.IsPrivate, comment.ParentRecordId, comment.ParentType, comment.User.Email));
            // A record with no comments gives an empty list, not an error.
            Assert.Empty(_service.GetComments("Incident", NewIncident("Quiet")));
        }

        // Lists: filters and sort order as query parameters, pages of 100 read until the limit.
        [Fact]
        public void RecordsArePagedFilteredAndSorted()
        {
            for (var i = 0; i < 130; i++)
            {
                // Even i is New and odd i is Closed, so 65 of the 130 records are Closed.
                _standIn.Server.Add("problems", new JObject { ["name"] = $"P{i:000}", ["state"] = i % 2 == 0 ? "New" : "Closed" });
            }

            // With pages of 100, a limit of 120 reads two pages and stops at 120. A limit of 0
            // reads every page, giving 130.
            Assert.Equal(120, _service.GetRecords("Problem", new GetRecordsInfo { Limit = 120 }).Count);
            Assert.Equal(130, _service.GetRecords("Problem", new GetRecordsInfo { Limit = 0 }).Count);
            var info = new GetRecordsInfo { SortBy = "name", SortOrder = "DESC", Filters = { new Filter("state[]", "Closed") } };
            var names = _service.GetRecords("Problem", info).Select(r => (string)r["name"]).ToList();
            // Only the odd names are Closed, so in descending order the list runs from P129 down
            // to P001, 65 in all.
            Assert.Equal((65, "P129", "P001"), (names.Count, names.First(), names.Last()));
        }

        // A user's own group id is found among its groups.
        [Fact]
        public void UserRecordGetsItsGroupUserId()
        {
            Assert.Equal(11L, _service.GetRecord("User", 1)["group_user_id"]);
            // Only User records get group_user_id; a Group record comes back without the key.
            Assert.False(_service.GetRecord("Group", 10).ContainsKey("group_user_id"));
        }

        // Custom fields: those of the forms whose dynamic form rule names the record type.
        [Fact]
        public void CustomFieldsComeFromTheFormsOfTheType()
        {
            var fields = _service.GetCustomFields("Incident");

            // A field with no values still ends in ':', as for the Boolean field.
            Assert.Equal(new[] { "Location:String:Floor 1,Floor 2", "Under Warranty:Boolean:" },
                fields.Select(f => $"{f.Name}:{f.Type.Name}:{string.Join(",", f.Values)}"));
            Assert.Empty(_service.GetCustomFields("Problem"));
            Assert.Empty(_service.GetCustomFields("User"));
        }

        // Service requests: raised under the catalog item found by name, with its variables.
        [Fact]
        public void ServiceRequestIsRaisedFromTheCatalog()
        {
            var catalog = _service.GetServiceRequestCatalog("New Laptop");
            var variables = _service.GetServiceRequestCatalogVariables("New Laptop");

            // The third argument is the catalog item id; the request is then read back as an
            // Incident.
            var id = _service.CreateRecord("ServiceRequest", new Dictionary<string, object> { ["name"] = "Laptop for Bob" }, (long)catalog["id"]);

            Assert.Equal(new[] { "51:Model:True:Small,Large", "52:Manager:False:", "53:Needed By:False:" },
                variables.Select(v => $"{v.Uuid}:{v.Name}:{v.Required}:{string.Join(",", v.Options.Select(o => o.Name))}"));
            var request = _service.GetRecord("Incident", id);
            Assert.Equal("New Laptop", ((IDictionary<string, object>)request["catalog_item"])["name"]);
            Assert.Equal("Could not find service request catalog 'Old Laptop'.",
                Assert.Throws<SolarWindsServiceException>(() => _service.GetServiceRequestCatalog("Old Laptop")).Message);
            // A catalog id of 0 fails the create.
            Assert.Throws<SolarWindsServiceException>(() => _service.CreateRecord("ServiceRequest", new Dictionary<string, object>(), 0));
        }

        // Attachments: uploaded as multipart form data to the record named by type and id.
        [Fact]
        public void AttachmentIsUploaded()
        {
            var id = NewIncident("Printer");

            var attachmentId = _service.UploadAttachment("Incident", id, "log.txt", new byte[] { 1, 2, 3 });

            var attachment = _service.GetRecord("Incident", id)["attachments"];
            Assert.Equal($"{attachmentId}:log.txt", string.Join(",", ((IEnumerable<object>)attachment).Cast<IDictionary<string, object>>().Select(a => $"{a["id"]}:{a["filename"]}")));
            // On a 422 the message includes the response body as well as the status.
            Assert.Contains("HTTP status code: UnprocessableEntity (422). Response content:\n{\"error\":\"No Incident 999",
                Assert.Throws<SolarWindsServiceException>(() => _service.UploadAttachment("Incident", 999, "x", new byte[1])).Message);
        }

        // Refusals: a wrong token, types without an endpoint or without a body.
        [Fact]
        public void RefusalsBecomeServiceExceptions()
        {
            var stranger = new SolarWindsService(new SolarWindsServiceConfig { ServiceUrl = _standIn.Url, UserToken = "wrong" });

            Assert.Contains("HTTP status code: Unauthorized (401)", Assert.Throws<SolarWindsServiceException>(() => stranger.GetRecords("Incident")).Message);
            // Each of these types lacks the endpoint for its operation, so the call fails with
            // only the type name.
            Assert.Equal("Invalid object type: Ticket", Assert.Throws<SolarWindsServiceException>(() => _service.GetRecords("Ticket")).Message);
            Assert.Equal("Invalid object type: Solution", Assert.Throws<SolarWindsServiceException>(() => _service.CreateRecord("Solution", new Dictionary<string, object>())).Message);
            Assert.Equal("Invalid object type: ServiceRequest", Assert.Throws<SolarWindsServiceException>(() => _service.UpdateRecord("ServiceRequest", 1, new Dictionary<string, object>())).Message);
        }
    }
}
