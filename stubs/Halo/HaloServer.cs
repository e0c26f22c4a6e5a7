// Stands in for the Halo ITSM REST API that part 024's resource clients call: {ResourceUrl}/Users, Agent, Asset, Client,
// Site, Team, Supplier, Item, Tickets, Attachment, TicketType, Status, Priority, Category, Service and Sla, and for its
// OAuth2 token endpoint ({AuthorizationUrl}/token, client credentials grant). Records are kept in memory; lists are
// filtered by the query parameters the clients send (search, count, order/orderdesc, includeinactive, field ids,
// advanced_search), tickets are created, updated and deleted, and attachments keep their content.
// An HttpListener on http://127.0.0.1:{port}/ : ResourceUrl http://127.0.0.1:{port}/api, AuthorizationUrl .../auth.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Halo.Stub
{
    public class HaloServer
    {
        // Collections whose list reply wraps the records in an object, under this member.
        private static readonly Dictionary<string, string> Wrapped = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Users", "users" }, { "Client", "clients" }, { "Site", "sites" }, { "Supplier", "suppliers" }, { "Item", "items" },
            { "Asset", "assets" }, { "Service", "services" }, { "Tickets", "tickets" }, { "Attachment", "attachments" },
        };

        // Query parameters that are no field filter.
        private static readonly HashSet<string> Options = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "search", "count", "order", "orderdesc", "page_no", "page_size", "pageinate", "includeactive", "includeinactive",
            "includedisabled", "advanced_search", "include_custom_fields", "only_open", "only_closed", "includedetails",
        };

        // Query parameters named otherwise than the record field they filter (where the record has no member of their own name).
        private static readonly Dictionary<string, string> ParamFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "requesttype", "tickettype_id" }, { "username", "user_name" },
        };

        // The service desk's own names of ticket fields, which an advanced search may use, and the member each is read from.
        private static readonly Dictionary<string, string> TicketFieldNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "symptom", "summary" }, { "symptom2", "details" }, { "category2", "category_1" }, { "category3", "category_2" },
            { "category5", "category_3" }, { "frequestsource", "source" }, { "frisklevel", "risklevel" }, { "fserviceid", "primary_service_name" },
        };

        private readonly Dictionary<string, SortedDictionary<int, JObject>> _records = new Dictionary<string, SortedDictionary<int, JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private int _nextId = 1;

        public HaloServer(string clientId = "stand-in-client", string clientSecret = "stand-in-secret")
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            foreach (var name in new[] { "Users", "Agent", "Asset", "Client", "Site", "Team", "Supplier", "Item", "Tickets", "Attachment", "TicketType", "Status", "Priority", "Category", "Service", "Sla" })
            {
                _records[name] = new SortedDictionary<int, JObject>();
            }
        }

        public string ClientId { get; }
        public string ClientSecret { get; }

        /// <summary>Stores a record in a collection (as named in the URL) and returns its id; one given in "id" is kept.</summary>
        public int Add(string collection, JObject record)
        {
            lock (_lock)
            {
                var key = collection == "Priority" ? "priorityid" : "id";
                var id = record[key]?.Value<int>() ?? _nextId;
                _nextId = Math.Max(_nextId, id + 1);
                record[key] = id;
                _records[collection][id] = record;
                return id;
            }
        }

        /// <summary>Loads records from JSON: { "Collection": [ {record}, ... ], ... }.</summary>
        public void Seed(string json)
        {
            foreach (var collection in JObject.Parse(json).Properties())
            {
                foreach (JObject record in collection.Value)
                {
                    Add(collection.Name, record);
                }
            }
        }

        public JObject Get(string collection, int id)
        {
            lock (_lock)
            {
                return _records[collection].TryGetValue(id, out var record) ? record : null;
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
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                object reply;
                lock (_lock)
                {
                    reply = segments.Length == 2 && segments[0] == "auth" && segments[1] == "token"
                        ? Token(HttpUtility.ParseQueryString(body))
                        : Api(context.Request.HttpMethod, segments, query, body, context.Request.Headers["Authorization"]);
                }

                if (reply is byte[] bytes)
                {
                    response.ContentType = "application/octet-stream";
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    Write(response, 200, reply);
                }
            }
            catch (HaloError e)
            {
                Write(response, e.Status, new JObject { ["error"] = e.Message });
            }
            catch (Exception e)
            {
                Write(response, 400, new JObject { ["error"] = e.Message });
            }
            finally
            {
                response.Close();
            }
        }

        private static void Write(HttpListenerResponse response, int status, object value)
        {
            response.StatusCode = status;
            response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private JObject Token(System.Collections.Specialized.NameValueCollection form)
        {
            if (form["grant_type"] != "client_credentials" || form["client_id"] != ClientId || form["client_secret"] != ClientSecret)
            {
                throw new HaloError(401, "invalid_client");
            }

            var token = Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            // Tokens issued here never expire, whatever expires_in says, and stay valid until the
            // server object is gone.
            return new JObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 3600 };
        }

        private object Api(string method, string[] segments, System.Collections.Specialized.NameValueCollection query, string body, string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ") || !_tokens.Contains(authorization.Substring(7)))
            {
                throw new HaloError(401, "The access token is missing or not valid.");
            }

            if (segments.Length < 2 || segments[0] != "api" || !_records.TryGetValue(segments[1], out var records))
            {
                throw new HaloError(404, "No such resource.");
            }

            var collection = segments[1];
            int? id = segments.Length > 2 ? int.Parse(segments[2], CultureInfo.InvariantCulture) : (int?)null;
            switch (method)
            {
                case "GET" when id.HasValue:
                    var record = Find(records, collection, id.Value);
                    if (collection.Equals("Attachment", StringComparison.OrdinalIgnoreCase))
                    {
                        return Convert.FromBase64String(record.Value<string>("data_base64") ?? string.Empty);
                    }

                    return collection.Equals("Tickets", StringComparison.OrdinalIgnoreCase) ? WithTicketType(record) : record;
                case "GET":
                    return List(collection, records.Values, query);
                case "POST" when collection.Equals("Tickets", StringComparison.OrdinalIgnoreCase):
                    return WithTicketType(SaveTicket((JObject)JArray.Parse(body)[0]));
                case "POST" when collection.Equals("Attachment", StringComparison.OrdinalIgnoreCase):
                    return SaveAttachment((JObject)JArray.Parse(body)[0]);
                case "DELETE" when id.HasValue:
                    Find(records, collection, id.Value);
                    records.Remove(id.Value);
                    return new JObject();
            }

            // POST to collections other than Tickets and Attachment gets 405 here, though Halo
            // accepts it there to create or update records.
            throw new HaloError(405, $"{method} is not allowed here.");
        }

        private static JObject Find(SortedDictionary<int, JObject> records, string collection, int id)
        {
            return records.TryGetValue(id, out var record) ? record : throw new HaloError(404, $"No {collection} record with id {id}.");
        }

        private object List(string collection, IEnumerable<JObject> records, System.Collections.Specialized.NameValueCollection query)
        {
            var list = records.Where(r => Matches(r, query)).ToList();
            if (query["order"] is string order)
            {
                list = (Flag(query, "orderdesc") ? list.OrderByDescending(r => r[order]?.ToString()) : list.OrderBy(r => r[order]?.ToString())).ToList();
            }

            // page_no and page_size are ignored here, so with pageinate=true every match comes
            // back in one reply, unlike Halo, which returns only the requested page.
            if (int.TryParse(query["count"], out var count))
            {
                list = list.Take(count).ToList();
            }

            var shown = list.Select(r => collection.Equals("Attachment", StringComparison.OrdinalIgnoreCase) ? Without(r, "data_base64") : r).ToList();
            if (!Wrapped.TryGetValue(collection, out var member))
            {
                return shown;
            }

            return new JObject { ["record_count"] = shown.Count, [member] = new JArray(shown) };
        }

        private static bool Matches(JObject record, System.Collections.Specialized.NameValueCollection query)
        {
            if (!Flag(query, "includeinactive") && record.Value<bool?>("inactive") == true)
            {
                return false;
            }

            if (!Flag(query, "includedisabled") && record.Value<bool?>("isdisabled") == true)
            {
                return false;
            }

            if ((Flag(query, "only_open") && record.Value<bool?>("hasbeenclosed") == true) ||
                (Flag(query, "only_closed") && record.Value<bool?>("hasbeenclosed") != true))
            {
                return false;
            }

            if (query["search"] is string search && !record.Properties().Any(p => p.Value.Type == JTokenType.String &&
                    p.Value.ToString().IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                return false;
            }

            foreach (string key in query)
            {
                if (key == null || Options.Contains(key))
                {
                    continue;
                }

                var field = record[key] == null && ParamFields.TryGetValue(key, out var name) ? name : key;
                if (!string.Equals(record[field]?.ToString(), query[key], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return query["advanced_search"] is string advanced && !string.IsNullOrEmpty(advanced)
                ? JArray.Parse(advanced).All(f => Compare(record[FieldName(f.Value<string>("filter_name"))], f.Value<int>("filter_type"), f["filter_value"]))
                : true;
        }

        private static string FieldName(string name) => TicketFieldNames.TryGetValue(name, out var member) ? member : name;

        // The API's filter types: 2 equal, 3 not equal, 4 like, 5 not like, 7 greater, 8 greater or equal, 9 less, 10 less or equal.
        private static bool Compare(JToken field, int type, JToken value)
        {
            var text = field?.ToString() ?? string.Empty;
            var wanted = value?.ToString() ?? string.Empty;
            var order = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var a) &&
                        double.TryParse(wanted, NumberStyles.Float, CultureInfo.InvariantCulture, out var b)
                ? a.CompareTo(b)
                : string.Compare(text, wanted, StringComparison.OrdinalIgnoreCase);
            switch (type)
            {
                case 2: return order == 0;
                case 3: return order != 0;
                case 4: return text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
                case 5: return text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) < 0;
                case 7: return order > 0;
                case 8: return order >= 0;
                case 9: return order < 0;
                case 10: return order <= 0;
                default: throw new HaloError(400, $"Filter type {type} is not known.");
            }
        }

        private static bool Flag(System.Collections.Specialized.NameValueCollection query, string name)
        {
            return string.Equals(query[name], "true", StringComparison.OrdinalIgnoreCase);
        }

        private JObject SaveTicket(JObject request)
        {
            var tickets = _records["Tickets"];
            var isNew = request["id"] == null || request["id"].Type == JTokenType.Null;
            var ticket = isNew ? new JObject() : Find(tickets, "Tickets", request.Value<int>("id"));
            var typeId = request["tickettype_id"]?.Value<int?>() ?? ticket.Value<int?>("tickettype_id");
            var ticketType = typeId.HasValue ? Get("TicketType", typeId.Value) : null;
            if (ticketType == null)
            {
                throw new HaloError(400, $"Ticket type {typeId} does not exist.");
            }

            foreach (var property in request.Properties().Where(p => p.Name != "customfields" && p.Name != "id"))
            {
                ticket[property.Name] = property.Value;
            }

            // Custom field values are kept with the label and name of the ticket type's field, as a read gives them back.
            var fields = ticketType["fields"]?.Select(f => f["fieldinfo"]).Where(f => f != null).ToDictionary(f => f.Value<int>("id")) ?? new Dictionary<int, JToken>();
            var customFields = (ticket["customfields"] as JArray) ?? new JArray();
            foreach (var value in request["customfields"] ?? new JArray())
            {
                var fieldId = value.Value<int>("id");
                if (!fields.TryGetValue(fieldId, out var field))
                {
                    throw new HaloError(400, $"Field {fieldId} is not a field of ticket type {typeId}.");
                }

                foreach (var old in customFields.Where(c => c.Value<int>("id") == fieldId).ToList())
                {
                    old.Remove();
                }

                customFields.Add(new JObject { ["id"] = fieldId, ["name"] = field["name"], ["label"] = field["label"], ["value"] = value["value"], ["display"] = value["value"]?.ToString() });
            }

            ticket["customfields"] = customFields;
            ticket["last_update"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            if (isNew)
            {
                ticket["dateoccurred"] = ticket["last_update"];
                ticket["status_id"] = ticket["status_id"] ?? 1;
                ticket["flagged"] = ticket["flagged"] ?? false;
                ticket["hasbeenclosed"] = ticket["hasbeenclosed"] ?? false;
                Add("Tickets", ticket);
            }

            return ticket;
        }

        private JObject SaveAttachment(JObject request)
        {
            var ticketId = request.Value<int>("ticket_id");
            Find(_records["Tickets"], "Tickets", ticketId);
            var data = request.Value<string>("data_base64") ?? string.Empty;
            var attachment = new JObject(request.Properties().Where(p => p.Name != "id"))
            {
                ["filesize"] = Convert.FromBase64String(data).Length,
                ["datecreated"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
            };
            Add("Attachment", attachment);
            return Without(attachment, "data_base64");
        }

        // A ticket as read: with its ticket type (and the type's fields) nested under "tickettype".
        private JObject WithTicketType(JObject ticket)
        {
            var copy = (JObject)ticket.DeepClone();
            copy["tickettype"] = Get("TicketType", ticket.Value<int>("tickettype_id"))?.DeepClone();
            return copy;
        }

        private static JObject Without(JObject record, string name)
        {
            var copy = (JObject)record.DeepClone();
            copy.Remove(name);
            return copy;
        }

        private sealed class HaloError : Exception
        {
            public HaloError(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; }
        }
    }
}
