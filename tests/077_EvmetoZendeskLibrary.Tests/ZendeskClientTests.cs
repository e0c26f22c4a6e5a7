using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Exception;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json.Linq;
using Xunit;
using Zendesk.Stub;

namespace Evmeto.Zendesk.Library.Tests
{
    /// <summary>
    /// ZendeskClient's jobs against the Zendesk stand-in on a free 127.0.0.1 port, one stand-in per test.
    /// </summary>
    public class ZendeskClientTests : IDisposable
    {
        private readonly ZendeskServer _server = new ZendeskServer();
        private readonly ConnectionProperties _connection;
        private readonly ZendeskClient _client;

        public ZendeskClientTests()
        {
            // The stand-in's certificate is self-signed: this process accepts it and nothing else that fails validation.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None || certificate.GetCertHashString() == ZendeskServer.Certificate.GetCertHashString();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server.Start(port);
            // SubDomain carries host, port and a path.
            _connection = new ConnectionProperties { SubDomain = $"127.0.0.1:{port}/test", Username = _server.Email, Token = _server.Token };
            _client = new ZendeskClient(_connection);
        }

        public void Dispose() => _server.Stop();

        /// <summary>
        /// Duplicate keys throw from ToDictionary.
        /// </summary>
        private static IDictionary<string, object> Fields(params (string Key, object Value)[] fields) => fields.ToDictionary(f => f.Key, f => f.Value);

        [Fact]
        public void NewUpdateGetTicket_AndComments()
        {
            var created = _client.NewTicket(Fields(("subject", "Printer down"), ("priority", "high"), ("comment", new Dictionary<string, object> { ["body"] = "first" })));
            var updated = _client.UpdateTicket(created.Id.Value, Fields(("status", "open"), ("comment", new Dictionary<string, object> { ["body"] = "second", ["public"] = false })));

            var ticket = _client.GetTicket(created.Id.Value);
            // A ticket created without a status is "new".
            Assert.Equal(("new", "open"), (created.Status, updated.Status));
            Assert.Equal(("Printer down", "high", "open", 2), (ticket.Subject, ticket.Priority, ticket.Status, ticket.CommentCount));
            Assert.Equal(new[] { created.Id }, _client.GetTickets().Select(t => t.Id));
            Assert.Equal(new[] { "first", "second" }, _client.GetComments(created.Id.Value, "asc").Select(c => c.Body));
            // Newest first: the private "second", then the public "first". Public must have a
            // value here.
            Assert.Equal(new[] { false, true }, _client.GetComments(created.Id.Value, "desc").Select(c => c.Public.Value));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeleteTicket_SoftOrPermanently(bool permanently)
        {
            var id = _client.NewTicket(Fields(("subject", "Old"), ("comment", "text"))).Id.Value;

            _client.DeleteTicket(id, permanently);

            Assert.Empty(_client.GetTickets());
            // A soft delete keeps the ticket among the deleted ones. A permanent delete leaves it
            // in neither list.
            Assert.Equal(permanently ? new long?[0] : new long?[] { id }, _client.GetDeletedTickets().Select(t => t.Id));
        }

        [Fact]
        public void DeleteTickets_ReturnsOnlyDeletedIds_AndDestroysThem()
        {
            var ids = new[] { "a", "b" }.Select(s => _client.NewTicket(Fields(("subject", s), ("comment", s))).Id.Value).ToList();

            // Id 999 never existed and is left out of the returned ids. Permanently = true leaves
            // nothing among the deleted tickets.
            var deleted = _client.DeleteTickets(ids.Concat(new[] { 999L }).ToList(), true);

            Assert.Equal(ids, deleted);
            Assert.Empty(_client.GetTickets());
            Assert.Empty(_client.GetDeletedTickets());
        }

        [Fact]
        public void GetRecords_FollowNextPage()
        {
            _server.PageSize = 2;
            var groups = new[] { "Support", "Sales", "IT" }.Select(name => _server.Add("groups", new JObject { ["name"] = name })).ToList();
            var org = _server.Add("organizations", new JObject { ["name"] = "Acme" });
            _server.Add("users", new JObject { ["name"] = "Ann", ["email"] = "ann@example.com", ["organization_id"] = org });
            _server.Add("users", new JObject { ["name"] = "Bob", ["email"] = "bob@example.com" });
            _server.Add("ticket_fields", new JObject { ["type"] = "tagger", ["title"] = "Product" });

            Assert.Equal(groups, _client.GetGroups().Select(g => g.Id.Value));
            Assert.Equal("Sales", _client.GetGroup(groups[1]).Name);
            Assert.Equal(new[] { "Agent", "Ann", "Bob" }, _client.GetUsers().Select(u => u.Name));
            Assert.Equal(org, _client.GetUser(_client.GetUsers()[1].Id.Value).OrganizationId);
            Assert.Equal("Acme", _client.GetOrganization(org).Name);
            Assert.Single(_client.GetOrganizations());
            Assert.Equal("en-US", _client.GetLocales().Single().LocaleValue);
            // The eight fields include Product, the only one counted as custom.
            Assert.Equal(8, _client.GetTicketFields().Count);
            Assert.Equal("Product", _client.GetTicketCustomFields().Single().Title);
        }

        [Fact]
        public void Search_PrependsTypeAndSorts()
        {
            // One result per page, so every search must follow the next page.
            _server.PageSize = 1;
            foreach (var (subject, status) in new[] { ("One", "solved"), ("Two", "open"), ("Three", "pending") })
            {
                _client.NewTicket(Fields(("subject", subject), ("status", status), ("comment", subject)));
            }
            _server.Add("groups", new JObject { ["name"] = "Support" });
            _server.Add("organizations", new JObject { ["name"] = "Acme", ["tags"] = new JArray("gold") });

            // status<solved keeps open and pending. Sorting by status descending puts pending
            // (Three) before open (Two).
            Assert.Equal(new[] { "Three", "Two" }, _client.SearchTickets("status<solved", "status", "desc").Select(t => t.Subject));
            Assert.Equal(new[] { "One" }, _client.SearchTickets("-status:open -status:pending", null, null).Select(t => t.Subject));
            Assert.Equal(new[] { _server.Email }, _client.SearchUsers("role:admin", null, null).Select(u => u.Email));
            Assert.Equal("Support", _client.SearchGroups("name:Support", null, null).Single().Name);
            Assert.Equal("Acme", _client.SearchOrganizations("tags:gold", null, null).Single().Name);
        }

        [Fact]
        public void FailedReplies_ThrowZendeskException()
        {
            var notFound = Assert.Throws<ZendeskException>(() => _client.GetTicket(999));
            var invalid = Assert.Throws<ZendeskException>(() => _client.NewTicket(Fields(("subject", "No comment"))));
            // The first call uses the single allowed request. The second gets 429 with a
            // Retry-After.
            _server.RateLimit = 1;
            _client.GetLocales();
            var limited = Assert.Throws<ZendeskException>(() => _client.GetLocales());

            Assert.Equal((404, "Error: RecordNotFound, Description: Not found."), (notFound.StatusCode, notFound.Message));
            Assert.Equal(422, invalid.StatusCode);
            Assert.Contains("Description: cannot be blank", invalid.Message);
            Assert.Equal(429, limited.StatusCode);
            Assert.InRange(limited.RetryAfter.Value, 1, 60);
        }

        [Fact]
        public void Connection_IsChecked()
        {
            // A missing SubDomain or Token is refused in the constructor. A wrong token only fails
            // on the first request, with 401.
            Assert.Throws<ZendeskException>(() => new ZendeskClient(new ConnectionProperties { Username = "u", Token = "t" }));
            Assert.Throws<ZendeskException>(() => new ZendeskClient(new ConnectionProperties { SubDomain = "s", Username = "u" }));
            // A username that already ends in /token is accepted too.
            _connection.Username += "/token";
            Assert.Single(new ZendeskClient(_connection).GetUsers());

            _connection.Token = "wrong";
            Assert.Equal(401, Assert.Throws<ZendeskException>(() => new ZendeskClient(_connection).GetUsers()).StatusCode);
            _server.Stop();
            Assert.StartsWith("RestSharp error:", Assert.Throws<ZendeskException>(() => _client.GetUsers()).Message);
        }

        [Fact]
        public void TimedOutRequest_ThrowsZendeskException()
        {
            // A server that takes the connection and never answers.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // The listener accepts connections into its backlog but never answers, so only the
                // timeout ends the request.
                var client = new ZendeskClient(new ConnectionProperties { SubDomain = $"127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/test", Username = _server.Email, Token = _server.Token });
                ((RestSharp.RestClient)typeof(ZendeskClient).GetField("_restClient", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(client)).Timeout = 500;

                Assert.StartsWith("RestSharp error:", Assert.Throws<ZendeskException>(() => client.GetTicket(1)).Message);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void PropertyInfo_FillsIdsAndTypes()
        {
            var filters = ZendeskPropertyInfo.GetFilters<Ticket>();

            Assert.Equal("subject", filters.Single(f => f.Name == "Subject").Id);
            Assert.Equal(typeof(DateTime), filters.Single(f => f.Name == "Solved").Type);
            Assert.Equal(typeof(long), ZendeskPropertyInfo.GetOutputs<Ticket>().Single(o => o.Name == "Ticket ID").Type);
            // ToList forces enumeration, so a type whose properties cannot be read fails here.
            Assert.All(new[] { typeof(User), typeof(Group), typeof(Organization), typeof(Comment) }, t => ZendeskPropertyInfo.GetProperties(t).ToList());
        }
    }
}
