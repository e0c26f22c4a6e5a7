// Stands in for the Freshservice REST API v2 ({ServerUrl}/api/v2/) that part 022's Freshservice service calls: tickets
// (create, read with include=assets, update with asset links, delete to trash, lists by filter name, requester email and
// workspace, tickets/filter?query="field:value AND ..."), ticket notes (JSON or multipart with attachments[]) and
// conversations, agents, requesters, departments, assets, ticket_form_fields and workspaces, with page/per_page paging.
// An in-memory HttpListener on http://127.0.0.1:{port}/; HTTP Basic with an API key as the user name (any password).
// Anything in the path before "api/v2/" is ignored. Filter names: all_tickets, new_and_my_open, requested_by_me,
// incidents, service_requests, unresolved, spam, deleted ("my" is the agent that owns the API key); others are refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Freshservice.Stub
{
    public class FreshserviceServer
    {
        private static readonly string[] Collections = { "tickets", "agents", "requesters", "departments", "assets", "ticket_fields", "workspaces" };
        private static readonly Dictionary<string, string> Singular = new Dictionary<string, string>
        {
            { "tickets", "ticket" }, { "agents", "agent" }, { "requesters", "requester" }, { "departments", "department" }, { "assets", "asset" }
        };

        private readonly Dictionary<string, SortedDictionary<long, JObject>> _records = new Dictionary<string, SortedDictionary<long, JObject>>();
        private readonly Dictionary<long, List<JObject>> _conversations = new Dictionary<long, List<JObject>>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private long _nextId = 1;
        private long _nextDisplayId = 1;

        public string ApiKey { get; }
        public long AgentId { get; }
        public long WorkspaceId { get; }
        /// <summary>Records per page when the request sends no per_page.</summary>
        public int DefaultPageSize { get; set; } = 30;

        public FreshserviceServer(string apiKey = "stand-in-key")
        {
            ApiKey = apiKey;
            foreach (var collection in Collections)
            {
                Records(collection);
            }
            WorkspaceId = Add("workspaces", new JObject { ["name"] = "IT", ["primary"] = true });
            AgentId = Add("agents", new JObject { ["first_name"] = "Api", ["last_name"] = "Agent", ["email"] = "agent@example.com", ["occasional"] = false, ["active"] = true });
            AddField("status", "default_status", Choices(2, "Open", 3, "Pending", 4, "Resolved", 5, "Closed"));
            AddField("priority", "default_priority", Choices(1, "Low", 2, "Medium", 3, "High", 4, "Urgent"));
            AddField("urgency", "default_urgency", Choices(1, "Low", 2, "Medium", 3, "High"));
            AddField("impact", "default_impact", Choices(1, "Low", 2, "Medium", 3, "High"));
            AddField("ticket_type", "default_ticket_type", Choices(1, "Incident", 2, "Service Request"));
            AddField("category", "default_category", new JArray(
                Choice(1, "Hardware", Choice(11, "Computer", Choice(111, "Mac"), Choice(112, "Windows")), Choice(12, "Printer")),
                Choice(2, "Software", Choice(21, "Office"))));
            foreach (var name in new[] { "requester", "subject", "source", "group", "agent", "department", "description" })
            {
                AddField(name, "default_" + name, null);
            }
        }

        /// <summary>Stores a record (agents, requesters, departments, assets, workspaces, ticket_fields, tickets) and returns its id.</summary>
        public long Add(string collection, JObject record)
        {
            lock (_lock)
            {
                // One counter gives ids to every collection here, while Freshservice numbers
                // tickets on their own sequence.
                var id = _nextId++;
                var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                record["id"] = id;
                record["created_at"] = record["created_at"] ?? now;
                record["updated_at"] = record["updated_at"] ?? now;
                if (collection == "assets")
                {
                    record["display_id"] = _nextDisplayId++;
                }
                Records(collection)[id] = record;
                return id;
            }
        }

        public JObject Get(string collection, long id)
        {
            lock (_lock)
            {
                return Records(collection).TryGetValue(id, out var record) ? (JObject)record.DeepClone() : null;
            }
        }

        /// <summary>Loads records from a JSON object of collection name to array of records.</summary>
        public void Load(string json)
        {
            foreach (var collection in JObject.Parse(json).Properties())
            {
                foreach (JObject record in collection.Value)
                {
                    Add(collection.Name, record);
                }
            }
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        private void Listen()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                int status;
                JObject body;
                lock (_lock)
                {
                    try
                    {
                        status = Handle(context.Request, out body);
                    }
                    catch (Exception exception)
                    {
                        status = 400;
                        body = Error("invalid_value", exception.Message);
                    }
                }

                try
                {
                    var response = context.Response;
                    response.StatusCode = status;
                    if (body != null)
                    {
                        var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                        response.ContentType = "application/json; charset=utf-8";
                        response.ContentLength64 = bytes.Length;
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    response.Close();
                }
                catch (Exception)
                {
                    // The caller went away; serve the next one.
                }
            }
        }

        private int Handle(HttpListenerRequest request, out JObject body)
        {
            body = null;
            if (!Authorized(request.Headers["Authorization"]))
            {
                body = new JObject { ["code"] = "access_denied", ["message"] = "You are not authorized to perform this action." };
                return 401;
            }

            var path = request.Url.AbsolutePath;
            var apiIndex = path.IndexOf("api/v2/", StringComparison.Ordinal);
            var route = apiIndex < 0 ? path : path.Substring(apiIndex + "api/v2/".Length);
            var method = request.HttpMethod;
            var query = request.QueryString;
            Match match;

            if (route == "tickets" && method == "POST")
            {
                return CreateTicket(ReadBody(request), out body);
            }
            if (route == "tickets" && method == "GET")
            {
                var tickets = FilterTickets(query["filter"]);
                if (query["email"] != null)
                {
                    var users = Records("requesters").Values.Concat(Records("agents").Values).Where(u => HasEmail(u, query["email"])).Select(u => (long)u["id"]).ToList();
                    tickets = tickets.Where(t => users.Contains((long?)t["requester_id"] ?? 0)).ToList();
                }
                return Page(request, "tickets", InWorkspace(tickets, query["workspace_id"]), out body);
            }
            if (route == "tickets/filter" && method == "GET")
            {
                var tickets = Records("tickets").Values.Where(t => !IsTrue(t, "deleted") && Matches(t, query["query"]));
                return Page(request, "tickets", InWorkspace(tickets, query["workspace_id"]), out body);
            }
            if ((match = Regex.Match(route, @"^tickets/(\d+)$")).Success)
            {
                var ticket = Ticket(long.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
                if (ticket == null)
                {
                    body = Error("not_found", "Ticket not found");
                    return 404;
                }
                switch (method)
                {
                    case "GET":
                        body = new JObject { ["ticket"] = Show(ticket, query["include"] == "assets") };
                        return 200;
                    case "PUT":
                        return UpdateTicket(ticket, ReadBody(request), out body);
                    case "DELETE":
                        ticket["deleted"] = true;
                        return 204;
                }
            }
            if ((match = Regex.Match(route, @"^tickets/(\d+)/(notes|conversations)$")).Success)
            {
                var ticketId = long.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                if (Ticket(ticketId) == null)
                {
                    body = Error("not_found", "Ticket not found");
                    return 404;
                }
                if (match.Groups[2].Value == "notes" && method == "POST")
                {
                    return AddNote(ticketId, request, out body);
                }
                if (match.Groups[2].Value == "conversations" && method == "GET")
                {
                    return Page(request, "conversations", Conversations(ticketId), out body);
                }
            }
            if (route == "ticket_form_fields" && method == "GET")
            {
                // Without a workspace, the primary workspace's fields.
                var workspace = query["workspace_id"] ?? WorkspaceId.ToString(CultureInfo.InvariantCulture);
                body = new JObject
                {
                    ["ticket_fields"] = new JArray(Records("ticket_fields").Values.Where(f => f["workspace_id"] == null ||
                        f["workspace_id"].Type == JTokenType.Null || (string)f["workspace_id"] == workspace))
                };
                return 200;
            }
            if (route == "workspaces" && method == "GET")
            {
                return Page(request, "workspaces", Records("workspaces").Values, out body);
            }
            if ((match = Regex.Match(route, @"^(agents|requesters|departments)$")).Success && method == "GET")
            {
                var collection = match.Groups[1].Value;
                IEnumerable<JObject> records = Records(collection).Values;
                foreach (var key in new[] { "email", "work_phone_number", "mobile_phone_number" }.Where(k => query[k] != null))
                {
                    records = records.Where(r => key == "email" ? HasEmail(r, query[key]) : (string)r[key] == query[key]);
                }
                if (query["state"] != null)
                {
                    records = records.Where(r => State(collection, r) == query["state"]);
                }
                else if (collection == "requesters")
                {
                    records = records.Where(r => !IsTrue(r, "deleted"));
                }
                return Page(request, collection, records.Where(r => Matches(r, query["query"])), out body);
            }
            if (route == "assets" && method == "GET")
            {
                return Page(request, "assets", Records("assets").Values.Where(a => Matches(a, query["filter"])), out body);
            }
            if ((match = Regex.Match(route, @"^(agents|requesters|departments|assets)/(\d+)$")).Success && method == "GET")
            {
                var collection = match.Groups[1].Value;
                var id = long.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                var record = collection == "assets"
                    ? Records(collection).Values.FirstOrDefault(a => (long)a["display_id"] == id)
                    : Records(collection).TryGetValue(id, out var found) ? found : null;
                body = record == null ? Error("not_found", "Record not found") : new JObject { [Singular[collection]] = record };
                return record == null ? 404 : 200;
            }

            body = Error("not_found", $"No route for {method} {route}");
            return 404;
        }

        private bool Authorized(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.Ordinal))
            {
                return false;
            }
            var user = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
            return user == ApiKey;
        }

        private int CreateTicket(JObject data, out JObject body)
        {
            if (data["requester_id"] == null && data["email"] == null && data["phone"] == null)
            {
                body = Validation("requester_id", "missing_field", "Please fill at least 1 of requester_id, phone, email fields");
                return 400;
            }
            var ticket = new JObject
            {
                ["subject"] = null, ["description"] = null, ["type"] = "Incident", ["source"] = 2, ["status"] = null, ["priority"] = null,
                ["urgency"] = 1, ["impact"] = 1, ["responder_id"] = null, ["group_id"] = null, ["department_id"] = null, ["category"] = null,
                ["sub_category"] = null, ["item_category"] = null, ["spam"] = false, ["deleted"] = false, ["is_escalated"] = false,
                ["workspace_id"] = WorkspaceId, ["custom_fields"] = new JObject()
            };
            if (data["email"] != null)
            {
                var email = (string)data["email"];
                data.Remove("email");
                data["requester_id"] = (long?)Records("requesters").Values.Concat(Records("agents").Values).FirstOrDefault(u => HasEmail(u, email))?["id"]
                    ?? Add("requesters", new JObject { ["primary_email"] = email, ["first_name"] = email.Split('@')[0], ["active"] = true });
            }
            var error = Apply(ticket, data);
            if (error == null && (ticket["status"].Type == JTokenType.Null || ticket["priority"].Type == JTokenType.Null))
            {
                error = Validation(ticket["status"].Type == JTokenType.Null ? "status" : "priority", "missing_field", "It should not be blank");
            }
            if (error != null)
            {
                body = error;
                return 400;
            }
            Add("tickets", ticket);
            body = new JObject { ["ticket"] = Show(ticket, false) };
            return 201;
        }

        private int UpdateTicket(JObject ticket, JObject data, out JObject body)
        {
            var changed = (JObject)ticket.DeepClone();
            body = Apply(changed, data);
            if (body != null)
            {
                return 400;
            }
            foreach (var property in changed.Properties())
            {
                ticket[property.Name] = property.Value;
            }
            ticket["updated_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            body = new JObject { ["ticket"] = Show(ticket, false) };
            return 200;
        }

        /// <summary>Checks the values sent against the ticket form fields and copies them in; the validation error, or null.</summary>
        private JObject Apply(JObject ticket, JObject data)
        {
            var fields = Records("ticket_fields").Values.ToList();
            foreach (var property in data.Properties())
            {
                var value = property.Value;
                switch (property.Name)
                {
                    case "status":
                    case "priority":
                    case "urgency":
                    case "impact":
                        if (!ChoiceIds(fields, property.Name).Contains(value.Type == JTokenType.Integer ? (long)value : -1))
                        {
                            return Validation(property.Name, "invalid_value", "It should be one of these values: '" + string.Join(",", ChoiceIds(fields, property.Name)) + "'");
                        }
                        break;
                    case "type":
                        if (!ChoiceValues(fields, "ticket_type").Contains((string)value))
                        {
                            return Validation("type", "invalid_value", "It should be one of these values: '" + string.Join(",", ChoiceValues(fields, "ticket_type")) + "'");
                        }
                        break;
                    case "requester_id":
                    case "responder_id":
                    case "department_id":
                        var collection = property.Name == "requester_id" ? "requesters" : property.Name == "responder_id" ? "agents" : "departments";
                        if (value.Type != JTokenType.Null && !Records(collection).ContainsKey((long)value) && !(collection == "requesters" && Records("agents").ContainsKey((long)value)))
                        {
                            return Validation(property.Name, "invalid_value", "There is no record with this id");
                        }
                        break;
                    case "assets":
                        var displayIds = value.Select(a => (long)a["display_id"]).ToList();
                        if (displayIds.Any(d => Records("assets").Values.All(a => (long)a["display_id"] != d)))
                        {
                            return Validation("assets", "invalid_value", "There is no asset with this display_id");
                        }
                        ticket["asset_display_ids"] = new JArray(displayIds);
                        continue;
                    case "custom_fields":
                        foreach (var custom in ((JObject)value).Properties())
                        {
                            var field = fields.FirstOrDefault(f => (string)f["name"] == custom.Name && ((string)f["field_type"]).StartsWith("custom_", StringComparison.Ordinal)
                                || (f["nested_fields"] ?? new JArray()).Any(n => (string)n["name"] == custom.Name));
                            if (field == null)
                            {
                                return Validation(custom.Name, "invalid_field", "Unexpected/invalid field in request");
                            }
                            ticket["custom_fields"][custom.Name] = custom.Value;
                        }
                        continue;
                    case "subject":
                    case "description":
                    case "source":
                    case "group_id":
                    case "workspace_id":
                    case "due_by":
                    case "fr_due_by":
                    case "cc_emails":
                        break;
                    case "category":
                    case "sub_category":
                    case "item_category":
                        break;
                    default:
                        return Validation(property.Name, "invalid_field", "Unexpected/invalid field in request");
                }
                ticket[property.Name] = value;
            }
            if (data["description"] != null)
            {
                ticket["description_text"] = Regex.Replace((string)ticket["description"], "<[^>]*>", "");
            }
            return CheckCategory(ticket, fields);
        }

        /// <summary>category, sub_category and item_category must follow one path of the category choices.</summary>
        private static JObject CheckCategory(JObject ticket, IList<JObject> fields)
        {
            var choices = (JArray)fields.First(f => (string)f["name"] == "category")["choices"];
            foreach (var level in new[] { "category", "sub_category", "item_category" })
            {
                var value = ticket[level];
                if (value == null || value.Type == JTokenType.Null)
                {
                    return null;
                }
                var choice = choices?.FirstOrDefault(c => (string)c["value"] == (string)value);
                if (choice == null)
                {
                    return Validation(level, "invalid_value", "It should be one of the " + level + " choices");
                }
                choices = choice["nested_options"] as JArray;
            }
            return null;
        }

        private int AddNote(long ticketId, HttpListenerRequest request, out JObject body)
        {
            var note = new JObject();
            var attachments = new JArray();
            if ((request.ContentType ?? "").StartsWith("multipart/form-data", StringComparison.Ordinal))
            {
                foreach (var part in ReadMultipart(request))
                {
                    if (part.FileName != null)
                    {
                        attachments.Add(new JObject { ["name"] = part.FileName, ["content_type"] = part.ContentType, ["size"] = part.Content.Length });
                    }
                    else if (part.Name.EndsWith("[]", StringComparison.Ordinal))
                    {
                        var name = part.Name.Substring(0, part.Name.Length - 2);
                        ((JArray)(note[name] ?? (note[name] = new JArray()))).Add(Encoding.UTF8.GetString(part.Content));
                    }
                    else
                    {
                        var text = Encoding.UTF8.GetString(part.Content);
                        note[part.Name] = text == "true" || text == "false" ? (JToken)(text == "true") : text;
                    }
                }
            }
            else
            {
                note = ReadBody(request);
            }
            if (note["body"] == null || string.IsNullOrEmpty((string)note["body"]))
            {
                body = Validation("body", "missing_field", "It should not be blank");
                return 400;
            }
            var unknown = note.Properties().FirstOrDefault(p => !new[] { "body", "private", "incoming", "user_id", "notify_emails" }.Contains(p.Name));
            if (unknown != null)
            {
                body = Validation(unknown.Name, "invalid_field", "Unexpected/invalid field in request");
                return 400;
            }
            var conversation = new JObject
            {
                ["id"] = _nextId++,
                ["ticket_id"] = ticketId,
                ["body"] = note["body"],
                ["body_text"] = Regex.Replace((string)note["body"], "<[^>]*>", ""),
                ["private"] = note["private"] ?? true,
                ["incoming"] = note["incoming"] ?? false,
                ["user_id"] = note["user_id"] ?? AgentId,
                ["to_emails"] = note["notify_emails"] ?? new JArray(),
                ["source"] = 2,
                ["attachments"] = attachments,
                ["created_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)
            };
            Conversations(ticketId).Add(conversation);
            body = new JObject { ["conversation"] = conversation };
            return 201;
        }

        /// <summary>A ticket as the API shows it; assets only when asked for.</summary>
        private JObject Show(JObject ticket, bool includeAssets)
        {
            var shown = (JObject)ticket.DeepClone();
            var displayIds = shown["asset_display_ids"]?.Select(d => (long)d).ToList() ?? new List<long>();
            shown.Remove("asset_display_ids");
            if (includeAssets)
            {
                shown["assets"] = new JArray(Records("assets").Values.Where(a => displayIds.Contains((long)a["display_id"])));
            }
            return shown;
        }

        private List<JObject> FilterTickets(string filter)
        {
            var tickets = Records("tickets").Values;
            bool Listed(JObject t) => !IsTrue(t, "deleted") && !IsTrue(t, "spam");
            switch (filter)
            {
                case null:
                case "all_tickets":
                    return tickets.Where(Listed).ToList();
                case "new_and_my_open":
                    return tickets.Where(t => Listed(t) && (long)t["status"] == 2 && ((long?)t["responder_id"] ?? AgentId) == AgentId).ToList();
                case "requested_by_me":
                    return tickets.Where(t => Listed(t) && (long?)t["requester_id"] == AgentId).ToList();
                case "incidents":
                    return tickets.Where(t => Listed(t) && (string)t["type"] == "Incident").ToList();
                case "service_requests":
                    return tickets.Where(t => Listed(t) && (string)t["type"] == "Service Request").ToList();
                case "unresolved":
                    return tickets.Where(t => Listed(t) && ((long)t["status"] == 2 || (long)t["status"] == 3)).ToList();
                case "spam":
                    return tickets.Where(t => !IsTrue(t, "deleted") && IsTrue(t, "spam")).ToList();
                case "deleted":
                    return tickets.Where(t => IsTrue(t, "deleted")).ToList();
                default:
                    throw new ArgumentException($"Unknown filter '{filter}'");
            }
        }

        private static List<JObject> InWorkspace(IEnumerable<JObject> records, string workspaceId) =>
            records.Where(r => workspaceId == null || (string)r["workspace_id"] == workspaceId).ToList();

        /// <summary>A query such as "requester_id:5 AND status:2" or "name:'Sales'" (surrounding double quotes optional); null matches all.</summary>
        private static bool Matches(JObject record, string query)
        {
            if (query == null)
            {
                return true;
            }
            query = query.Trim().Trim('"');
            return Regex.Split(query, @"\s+OR\s+").Any(alternative => Regex.Split(alternative, @"\s+AND\s+").All(term =>
            {
                var match = Regex.Match(term.Trim(), @"^(\w+):\s*(?:'(.*)'|(\S+))$");
                if (!match.Success)
                {
                    throw new ArgumentException($"Invalid query term '{term}'");
                }
                var value = record[match.Groups[1].Value];
                var expected = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
                return expected == "null" ? value == null || value.Type == JTokenType.Null : value != null && string.Equals(value.ToString(), expected, StringComparison.OrdinalIgnoreCase);
            }));
        }

        private static string State(string collection, JObject record)
        {
            if (collection == "agents")
            {
                return IsTrue(record, "occasional") ? "occasional" : "fulltime";
            }
            return IsTrue(record, "deleted") ? "deleted" : IsTrue(record, "blocked") ? "blocked" : IsTrue(record, "active") ? "verified" : "unverified";
        }

        private static bool HasEmail(JObject user, string email) =>
            new[] { user["email"], user["primary_email"] }.Concat(user["secondary_emails"] ?? new JArray())
                .Any(e => e != null && string.Equals((string)e, email, StringComparison.OrdinalIgnoreCase));

        private static bool IsTrue(JObject record, string name) => record[name]?.Type == JTokenType.Boolean && (bool)record[name];

        private static IEnumerable<long> ChoiceIds(IEnumerable<JObject> fields, string name) =>
            fields.First(f => (string)f["name"] == name)["choices"].Select(c => (long)c["id"]);

        private static IEnumerable<string> ChoiceValues(IEnumerable<JObject> fields, string name) =>
            fields.First(f => (string)f["name"] == name)["choices"].Select(c => (string)c["value"]);

        private JObject Ticket(long id) => Records("tickets").TryGetValue(id, out var ticket) && !IsTrue(ticket, "deleted") ? ticket : null;

        private int Page(HttpListenerRequest request, string name, IEnumerable<JObject> records, out JObject body)
        {
            int.TryParse(request.QueryString["page"], out var page);
            int.TryParse(request.QueryString["per_page"], out var perPage);
            page = Math.Max(page, 1);
            perPage = perPage <= 0 ? DefaultPageSize : Math.Min(perPage, 100);
            // No link header for the next page is set, unlike Freshservice, which returns one
            // while more pages exist.
            body = new JObject { [name] = new JArray(records.Skip((page - 1) * perPage).Take(perPage)) };
            return 200;
        }

        private void AddField(string name, string type, JArray choices)
        {
            var label = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Replace('_', ' '));
            Add("ticket_fields", new JObject
            {
                ["name"] = name, ["label"] = label, ["label_for_customers"] = label, ["field_type"] = type, ["default_field"] = true,
                ["choices"] = choices, ["required_for_closure"] = false, ["required_for_agents"] = false,
                ["customers_can_edit"] = true, ["required_for_customers"] = false, ["displayed_to_customers"] = true, ["workspace_id"] = null
            });
        }

        private static JArray Choices(params object[] idsAndValues) =>
            new JArray(Enumerable.Range(0, idsAndValues.Length / 2).Select(i => Choice((int)idsAndValues[2 * i], (string)idsAndValues[2 * i + 1])));

        public static JObject Choice(long id, string value, params JObject[] nested) =>
            new JObject { ["id"] = id, ["value"] = value, ["display_id"] = id, ["nested_options"] = nested.Length == 0 ? null : new JArray(nested) };

        private static JObject ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return JsonConvert.DeserializeObject<JObject>(reader.ReadToEnd(), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new JObject();
            }
        }

        private class Part
        {
            public string Name;
            public string FileName;
            public string ContentType;
            public byte[] Content;
        }

        /// <summary>The parts of a multipart/form-data body, read as bytes (Latin-1 keeps each byte one character).</summary>
        private static IEnumerable<Part> ReadMultipart(HttpListenerRequest request)
        {
            var boundary = "--" + Regex.Match(request.ContentType, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            var latin1 = Encoding.GetEncoding(28591);
            string text;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                text = latin1.GetString(memory.ToArray());
            }
            foreach (var section in text.Split(new[] { boundary }, StringSplitOptions.None).Skip(1))
            {
                var headerEnd = section.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (section.StartsWith("--", StringComparison.Ordinal) || headerEnd < 0)
                {
                    continue;
                }
                var headers = section.Substring(0, headerEnd);
                var content = section.Substring(headerEnd + 4);
                content = content.EndsWith("\r\n", StringComparison.Ordinal) ? content.Substring(0, content.Length - 2) : content;
                var fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                yield return new Part
                {
                    Name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value,
                    FileName = fileName.Success ? fileName.Groups[1].Value : null,
                    ContentType = Regex.Match(headers, @"Content-Type:\s*(\S+)", RegexOptions.IgnoreCase).Groups[1].Value,
                    Content = latin1.GetBytes(content)
                };
            }
        }

        private static JObject Error(string code, string message) => new JObject { ["code"] = code, ["message"] = message };

        private static JObject Validation(string field, string code, string message) => new JObject
        {
            ["description"] = "Validation failed",
            ["errors"] = new JArray(new JObject { ["field"] = field, ["message"] = message, ["code"] = code })
        };

        private List<JObject> Conversations(long ticketId)
        {
            if (!_conversations.TryGetValue(ticketId, out var conversations))
            {
                _conversations[ticketId] = conversations = new List<JObject>();
            }
            return conversations;
        }

        private SortedDictionary<long, JObject> Records(string collection)
        {
            if (!_records.TryGetValue(collection, out var records))
            {
                _records[collection] = records = new SortedDictionary<long, JObject>();
            }
            return records;
        }
    }
}
