using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Exceptions;
using Evmeto.Freshservice.Core.Service;
using Freshservice.Stub;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Library 022 against the Freshservice stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class FreshserviceServiceTests : IDisposable
{
    readonly FreshserviceServer _server = new FreshserviceServer();
    readonly string _url;
    readonly IFreshservice _service;
    readonly long _requester;

    public FreshserviceServiceTests()
    {
        // Port 0 lets the OS pick a free loopback port. The listener is stopped before the server
        // starts so that the server can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        _url = $"http://127.0.0.1:{port}";
        _service = new Evmeto.Freshservice.Core.Service.Freshservice(new FreshserviceConfig { ServerUrl = _url, ApiKey = _server.ApiKey });
        // Every ticket made through Ticket() belongs to this requester unless a later pair
        // overrides requester_id.
        _requester = _server.Add("requesters", new JObject { ["first_name"] = "Ada", ["primary_email"] = "ada@example.com", ["active"] = true });
    }

    public void Dispose() => _server.Stop();

    /// <summary>
    /// The extra arguments are read as name/value pairs, so an odd count throws at more[i + 1]. A
    /// pair overwrites the default of the same name, such as status or requester_id.
    /// </summary>
    IDictionary<string, object> Ticket(string subject, params object[] more)
    {
        var data = new Dictionary<string, object> { ["subject"] = subject, ["description"] = "<b>" + subject + "</b>", ["status"] = 2, ["requester_id"] = _requester };
        for (var i = 0; i < more.Length; i += 2) data[(string)more[i]] = more[i + 1];
        return _service.CreateTicket(data);
    }

    // Tickets: create (priority 1 when none is given), read with its assets, update, delete to trash.
    [Fact]
    public void TicketIsCreatedReadUpdatedAndDeleted()
    {
        // The requester is given by email instead of requester_id, and no priority is set.
        var data = new Dictionary<string, object> { ["subject"] = "Printer", ["description"] = "down", ["status"] = 2, ["email"] = "new@example.com" };
        var id = (long)_service.CreateTicket(data)["id"];
        var asset = _server.Add("assets", new JObject { ["name"] = "Laptop" });

        // Assets are linked by display_id, not by id.
        _service.UpdateTicket(id, new Dictionary<string, object> { ["status"] = 3, ["assets"] = new[] { new { display_id = (long)_server.Get("assets", asset)["display_id"] } } });
        var ticket = _service.GetTicket(id, true);

        // CreateTicket writes the default priority into the caller's dictionary, so the test
        // checks it on data itself.
        Assert.Equal(1, data["priority"]);
        Assert.Equal(("Printer", 3L, 1L), ((string)ticket["subject"], (long)ticket["status"], (long)ticket["priority"]));
        Assert.Equal("Laptop", ((IDictionary<string, object>)Assert.Single((IList<object>)ticket["assets"]))["name"]);
        // Without the second argument the ticket is read without its assets key.
        Assert.False(_service.GetTicket(id).ContainsKey("assets"));
        _service.DeleteTicket(id);
        // A deleted ticket is listed under the "deleted" filter. Deleting it again gives 404.
        Assert.Equal(new[] { id }, _service.GetTickets("deleted", 0).Select(t => (long)t["id"]));
        Assert.Contains("NotFound (404)", Assert.Throws<FreshserviceRestException>(() => _service.DeleteTicket(id)).Message);
    }

    // Ticket lists: every page is read (101 tickets at 100 a page), by filter name, requester id or email, and workspace.
    [Fact]
    public void TicketListsFollowTheirFilters()
    {
        var other = _server.Add("workspaces", new JObject { ["name"] = "HR" });
        // The 100 bulk tickets, "request" and "mine" make 102, which takes two pages at 100 a
        // page.
        for (var i = 0; i < 100; i++) Ticket("bulk " + i);
        Ticket("request", "type", "Service Request", "workspace_id", other);
        var mine = (long)Ticket("mine", "requester_id", _server.AgentId, "status", 3)["id"];

        Assert.Equal(102, _service.GetTickets(0).Count);
        Assert.Equal(new[] { "request" }, _service.GetTicketsByWorkspace(other).Select(t => t["subject"]));
        Assert.Equal(new[] { "request" }, _service.GetTickets("service_requests", 0).Select(t => t["subject"]));
        Assert.Equal(new[] { mine }, _service.GetTickets(_server.AgentId, 0).Select(t => (long)t["id"]));
        Assert.Equal(new[] { mine }, _service.GetTicketsByEmail("agent@example.com", 0).Select(t => (long)t["id"]));
        Assert.Empty(_service.GetTickets("new_and_my_open", "agent@example.com", 0));
        // 101 = the 100 bulk tickets plus "request". "mine" belongs to the agent.
        Assert.Equal(101, _service.GetTicketsByEmail("ada@example.com", 0).Count);
        // This overload narrows by requester id and by workspace together.
        Assert.Equal(new[] { "request" }, _service.GetTickets(_requester, other).Select(t => t["subject"]));
    }

    // Notes: as JSON, and as a form with an attachment; only notes are listed among the conversations.
    [Fact]
    public void NotesAreAddedAndListed()
    {
        var id = (long)Ticket("Printer")["id"];

        var plain = _service.AddTicketNote(id, new Dictionary<string, object> { ["body"] = "first", ["private"] = false });
        // The bytes include 0 and 200, so the content must go as raw bytes. The three bytes come
        // back as size 3.
        var attached = _service.AddTicketNoteWithAttachment(id, new Dictionary<string, object> { ["body"] = "second", ["private"] = true }, "log.txt", new byte[] { 0, 200, 65 });

        Assert.Equal(false, plain["private"]);
        Assert.Equal((true, "log.txt", 3L), ((bool)attached["private"], (string)((IDictionary<string, object>)((IList<object>)attached["attachments"])[0])["name"],
            (long)((IDictionary<string, object>)((IList<object>)attached["attachments"])[0])["size"]));
        // Only the two notes are listed, in the order they were added.
        Assert.Equal(new[] { "first", "second" }, _service.GetTicketNotes(id).Select(n => n["body"]));
    }

    // A note with an attachment sends an array field as one form field per element.
    [Fact]
    public void NoteWithAttachmentSendsArrayFields()
    {
        var id = (long)Ticket("Printer")["id"];

        var note = _service.AddTicketNoteWithAttachment(id, new Dictionary<string, object> { ["body"] = "b", ["notify_emails"] = new[] { "a@example.com", "b@example.com" } }, "log.txt", new byte[] { 1 });

        // Both addresses must arrive as separate elements, in order.
        Assert.Equal(new object[] { "a@example.com", "b@example.com" }, (IList<object>)note["to_emails"]);
    }

    // Agents and requesters: by id, state, email, phone and mobile; a requester lookup with and without a state.
    [Fact]
    public void UsersAreFoundByEachKey()
    {
        var olga = _server.Add("agents", new JObject { ["first_name"] = "Olga", ["email"] = "olga@example.com", ["work_phone_number"] = "1", ["mobile_phone_number"] = "2", ["occasional"] = true });
        _server.Add("requesters", new JObject { ["first_name"] = "Bob", ["primary_email"] = "bob@example.com", ["mobile_phone_number"] = "3", ["active"] = false });

        Assert.Equal("Olga", _service.GetAgent(olga)["first_name"]);
        Assert.Equal(new[] { olga }, new[] { _service.GetAgents("occasional"), _service.GetAgentsByEmail("olga@example.com"), _service.GetAgentsByPhone("1"), _service.GetAgentsByMobile("2") }
            .SelectMany(a => a).Select(a => (long)a["id"]).Distinct());
        // Two agents: Olga and the one the server already holds.
        Assert.Equal(2, _service.GetAgents().Count());
        Assert.Equal("Ada", _service.GetRequester(_requester)["first_name"]);
        // Only Ada is active, so "verified" leaves Bob out.
        Assert.Equal(new[] { "Ada" }, _service.GetRequesters("verified").Select(r => r["first_name"]));
        // A null state applies no state filter, so the inactive Bob is still found.
        Assert.Equal(new[] { "Bob" }, _service.GetRequestersByMobile(null, "3").Select(r => r["first_name"]));
        Assert.Empty(_service.GetRequestersByEmail("verified", "bob@example.com"));
        Assert.Equal(2, _service.GetRequesters().Count());
    }

    // Departments and assets: all (assets paged at the server's size), by name, by id or display id.
    [Fact]
    public void DepartmentsAndAssetsAreFound()
    {
        var finance = _server.Add("departments", new JObject { ["name"] = "Finance" });
        _server.Add("departments", new JObject { ["name"] = "Sales" });
        for (var i = 0; i < 31; i++) _server.Add("assets", new JObject { ["name"] = "Asset " + i });

        Assert.Equal("Finance", _service.GetDepartment(finance)["name"]);
        Assert.Equal(new[] { finance }, _service.GetDepartments("Finance").Select(d => (long)d["id"]));
        Assert.Equal(2, _service.GetDepartments().Count());
        Assert.Equal(31, _service.GetAssets().Count());
        // Display ids count from 1 in the order added, so "Asset 7" is 8.
        Assert.Equal(new[] { 8L }, _service.GetAssets("Asset 7").Select(a => (long)a["display_id"]));
        // GetAsset takes the display id.
        Assert.Equal("Asset 7", _service.GetAsset(8)["name"]);
    }

    // Ticket fields: choices by id where the field maps to ids, category levels as paths, nested custom fields, per workspace.
    [Fact]
    public void TicketFieldsCarryTheirChoices()
    {
        var other = _server.Add("workspaces", new JObject { ["name"] = "HR" });
        _server.Add("ticket_fields", new JObject
        {
            ["name"] = "cf_site", ["label"] = "Site", ["field_type"] = "nested_field", ["customers_can_edit"] = true, ["displayed_to_customers"] = true, ["workspace_id"] = other,
            ["choices"] = new JArray(FreshserviceServer.Choice(1, "EU", FreshserviceServer.Choice(2, "Paris"))),
            ["nested_fields"] = new JArray(new JObject { ["name"] = "cf_city", ["label"] = "City", ["level"] = 2 })
        });

        var fields = _service.GetTicketFields(other).ToDictionary(f => f.Name);

        // Status maps to ids, so the choices carry the numeric values 2 to 5.
        Assert.Equal(new object[] { 2L, 3L, 4L, 5L }, fields["status"].Choices.Select(c => c.Value));
        // Category levels are joined with "/" into one choice name per leaf.
        Assert.Equal(new[] { "Hardware/Computer/Mac", "Hardware/Computer/Windows" }, fields["item_category"].Choices.Select(c => c.Name));
        // The level-2 field's choice keeps the leaf as its value and the whole path as its name.
        Assert.Equal(("Paris", "EU/Paris", true), ((string)fields["cf_city"].Choices.Single().Value, fields["cf_city"].Choices.Single().Name, fields["cf_city"].IsCustom));
        // Without a workspace id, the field held only by the HR workspace is not returned.
        Assert.DoesNotContain(_service.GetTicketFields(), f => f.Name == "cf_site");
        Assert.Equal(new[] { "HR", "IT" }, _service.GetWorkspaceList().Select(w => w.Name).OrderBy(n => n));
    }

    // Refusals: a wrong key, a validation error and a missing record each end in FreshserviceRestException with the reply.
    [Fact]
    public void FailedCallsThrowWithTheReply()
    {
        var wrongKey = new Evmeto.Freshservice.Core.Service.Freshservice(new FreshserviceConfig { ServerUrl = _url, ApiKey = "wrong" });

        // ToList forces the enumeration, so the request is made inside the lambda that
        // Assert.Throws watches.
        Assert.Contains("Unauthorized (401)", Assert.Throws<FreshserviceRestException>(() => wrongKey.GetAgents().ToList()).Message);
        // Status 9 is refused, and the message carries the JSON error body.
        Assert.Contains("\"field\":\"status\"", Assert.Throws<FreshserviceRestException>(() => Ticket("x", "status", 9)).Message);
        Assert.Contains("tickets/999. HTTP status code: NotFound (404)", Assert.Throws<FreshserviceRestException>(() => _service.GetTicket(999)).Message);
    }

    // Input mapping: labels or names, custom fields apart, choice names to values, dates to UTC, one string to an array.
    [Fact]
    public void InputsAreMappedToApiNames()
    {
        var fields = new List<FieldInfo>
        {
            new FieldInfo { Name = "status", Label = "Status", Choices = new List<Choice> { new Choice { Name = "Open", Value = 2L } }, MapToId = true },
            new FieldInfo { Name = "due_by", Label = "DueBy", Type = typeof(DateTime) },
            new FieldInfo { Name = "cc_emails", Label = "Cc", Type = typeof(string[]) },
            new FieldInfo { Name = "cf_seats", Label = "Seats", IsCustom = true }
        };

        // Keys match a field by label ("Status", "Cc", "Seats") or by name ("due_by").
        var inputs = InputMapper.ToFreshserviceInputs(new Dictionary<string, object>
        {
            ["Status"] = "Open", ["due_by"] = new DateTimeOffset(2024, 3, 5, 12, 0, 0, TimeSpan.FromHours(2)), ["Cc"] = "a@b.c", ["Seats"] = 4
        }, fields);

        Assert.Equal(2L, inputs["status"]);
        // 12:00 at +02:00 is 10:00 UTC, written in the round-trip format with seven fraction
        // digits.
        Assert.Equal("2024-03-05T10:00:00.0000000Z", inputs["due_by"]);
        Assert.Equal(new[] { "a@b.c" }, inputs["cc_emails"]);
        // Custom fields go under "custom_fields", not at the top level.
        Assert.Equal(4, ((Dictionary<string, object>)inputs["custom_fields"])["cf_seats"]);
        // The reverse mapping turns the value 2 back into the choice name "Open".
        Assert.Equal("Open", OutputMapper.GetOutputValue(fields[0], 2L));
        // A key that matches no field name or label is refused.
        Assert.Throws<ApplicationException>(() => InputMapper.ToFreshserviceInputs(new Dictionary<string, object> { ["nope"] = 1 }, fields));
    }
}
