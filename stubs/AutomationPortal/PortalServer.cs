// Stands in for the Evmeto Automation Portal REST API that parts 015 and 016 call at {PortalUrl}/api/v1: services,
// offeringFolders, offerings (with their fields), requests (create, get with or without secure data, list, update,
// approve, reject, delete, their attachments and history), requests/history, attachments, and the older paths
// services/{id}/folders and offeringFolders/{id}/offerings. Records are kept in memory; lists take the query the
// clients send (filter.{field}.{eq|ne|gt|lt|gte|lte|contains|notContains|startsWith|endsWith|isNull}, sort, limit,
// page.after) and answer in pages of {items, hasNext, lastId}. Sign-in: the configured user's Basic credentials (the
// Windows-credentials path), or a Bearer token that IssueToken handed out (Entra ID can't be had here); else 401.
// An HttpListener on http://127.0.0.1:{port}/ : PortalUrl http://127.0.0.1:{port}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AutomationPortal.Stub
{
    public class PortalServer
    {
        private const int PageSize = 100;
        private static readonly string[] Collections = { "services", "offeringFolders", "offerings", "requests", "attachments", "history" };
        private static readonly string[] States = { "Approved", "Closed", "Complete", "Failed", "In Progress", "New", "Pending Approval", "Rejected" };

        private readonly Dictionary<string, SortedDictionary<int, JObject>> _records = Collections.ToDictionary(x => x, x => new SortedDictionary<int, JObject>());
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private int _nextId = 1;

        public PortalServer(string username = "portal\\runbook", string password = "stand-in-password")
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }
        public string Password { get; }

        /// <summary>A bearer token that the portal accepts as the given user's.</summary>
        public string IssueToken(string user)
        {
            lock (_lock)
            {
                var token = Guid.NewGuid().ToString("N");
                _tokens[token] = user;
                return token;
            }
        }

        /// <summary>Stores a record in a collection and returns its id; one given in "id" is kept.</summary>
        public int Add(string collection, JObject record)
        {
            lock (_lock)
            {
                var id = record["id"]?.Value<int>() ?? _nextId;
                _nextId = Math.Max(_nextId, id + 1);
                record["id"] = id;
                record["created"] = record["created"] ?? DateTimeOffset.UtcNow.ToString("o");
                record["updated"] = record["updated"] ?? record["created"];
                record["deleted"] = record["deleted"] ?? false;
                _records[collection][id] = record;
                return id;
            }
        }

        public JObject Get(string collection, int id)
        {
            lock (_lock)
            {
                return _records[collection].TryGetValue(id, out var record) ? (JObject)record.DeepClone() : null;
            }
        }

        /// <summary>Seeds the collections from {"services": [...], "offerings": [...], ...}.</summary>
        public void Seed(string json)
        {
            foreach (var property in JObject.Parse(json).Properties())
            {
                foreach (JObject record in property.Value)
                {
                    Add(property.Name, record);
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
            _listener?.Stop();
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
            var request = context.Request;
            var response = context.Response;
            try
            {
                var user = Authenticate(request.Headers["Authorization"]);
                if (user == null)
                {
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"Automation Portal\"");
                    Write(response, 401, Error("Unauthorized"));
                    return;
                }

                var path = request.Url.AbsolutePath.Trim('/').Split('/');
                if (path.Length < 3 || path[0] != "api" || path[1] != "v1")
                    throw new PortalException(404, "Not found");

                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                lock (_lock)
                {
                    Write(response, 200, Api(request.HttpMethod, path.Skip(2).ToArray(), request.QueryString, CamelCase(body.Length == 0 ? new JObject() : JObject.Parse(body)), user));
                }
            }
            catch (PortalException e)
            {
                Write(response, e.Status, Error(e.Message));
            }
            catch (Exception e)
            {
                Write(response, 400, Error(e.Message));
            }
        }

        private string Authenticate(string authorization)
        {
            if (authorization != null && authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            {
                lock (_lock)
                {
                    return _tokens.TryGetValue(authorization.Substring(7), out var user) ? user : null;
                }
            }

            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.Ordinal))
                return null;
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
            return pair.Length == 2 && string.Equals(pair[0], Username, StringComparison.OrdinalIgnoreCase) && pair[1] == Password ? pair[0] : null;
        }

        /// <summary>The body with its member names camel-cased, as the portal reads them whatever their case.</summary>
        private static JObject CamelCase(JObject body)
        {
            return new JObject(body.Properties().Select(p => new JProperty(char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), p.Value)));
        }

        private static JObject Error(string message) => new JObject { ["errorMessages"] = new JArray(message), ["success"] = false };

        private static void Write(HttpListenerResponse response, int status, JToken value)
        {
            var bytes = Encoding.UTF8.GetBytes(value.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private JToken Api(string method, string[] path, System.Collections.Specialized.NameValueCollection query, JObject body, string user)
        {
            var collection = path[0];
            int.TryParse(path.ElementAtOrDefault(1), out var id);
            var action = path.ElementAtOrDefault(2);

            if (collection == "requests" && path.ElementAtOrDefault(1) == "history" && method == "POST")
                return Single(AddHistory(body.Value<int>("requestId"), body.Value<string>("action"), user));
            if (!_records.ContainsKey(collection) || collection == "history")
                throw new PortalException(404, $"Unknown resource '{collection}'");

            if (path.Length == 1 && method == "GET")
                return List(Live(collection), query);
            if (path.Length == 1 && method == "POST" && collection == "requests")
                return Single(CreateRequest(body, user));

            var record = Find(collection, id);
            if (action == null)
            {
                switch (method)
                {
                    case "GET":
                        return Single(collection == "requests" ? WithData(record, IsTrue(query["secureData"])) : collection == "attachments" ? record : WithoutContent(record));
                    case "PUT" when collection == "requests":
                        return Single(UpdateRequest(record, body));
                    case "DELETE" when collection == "requests" || collection == "attachments":
                        if (body.Value<bool?>("purge") ?? collection == "attachments")
                            _records[collection].Remove(id);
                        else
                            record["deleted"] = true;
                        return new JObject { ["success"] = true };
                }
            }

            switch (collection + "/" + action)
            {
                case "requests/approve" when method == "POST":
                    if (record.Value<string>("state") != "Pending Approval")
                        throw new PortalException(400, $"Request #{id} is not pending approval.");
                    SetState(record, "Approved", null, user);
                    return Single(WithData(record, false));
                case "requests/reject" when method == "POST":
                    var reason = body.Value<string>("reason");
                    if (record.Value<bool>("canSetRejectReason") && string.IsNullOrEmpty(reason))
                        throw new PortalException(400, $"Request #{id} requires a rejection reason.");
                    SetState(record, "Rejected", reason, user);
                    return Single(WithData(record, false));
                case "requests/attachments" when method == "GET":
                    return List(Live("attachments").Where(x => x.Value<int>("requestId") == id).Select(WithoutContent), query);
                case "requests/history" when method == "GET":
                    return List(Live("history").Where(x => x.Value<int>("requestId") == id), query);
                case "services/folders" when method == "GET":
                    return List(Live("offeringFolders").Where(x => x.Value<int>("serviceId") == id), query);
                case "offeringFolders/offerings" when method == "GET":
                    return List(Live("offerings").Where(x => x.Value<int?>("folderId") == id).Select(WithoutFields), query);
            }

            throw new PortalException(404, $"Unknown call {method} {string.Join("/", path)}");
        }

        private static JObject Single(JToken resource) => new JObject { ["resource"] = resource, ["success"] = true };

        private IEnumerable<JObject> Live(string collection)
        {
            var records = _records[collection].Values.Where(x => !x.Value<bool>("deleted"));
            return collection == "offerings" ? records.Select(WithoutFields) : collection == "requests" ? records.Select(x => WithData(x, false)) : records;
        }

        private JObject Find(string collection, int id)
        {
            if (_records[collection].TryGetValue(id, out var record) && !record.Value<bool>("deleted"))
                return record;
            throw new PortalException(404, $"A resource of type {collection} with the ID {id} was not found.");
        }

        private static JObject WithoutFields(JObject offering)
        {
            var copy = (JObject)offering.DeepClone();
            copy.Remove("fields");
            return copy;
        }

        private static JObject WithoutContent(JObject record)
        {
            var copy = (JObject)record.DeepClone();
            copy.Remove("content");
            return copy;
        }

        /// <summary>A request with its data; secure field values only when asked for.</summary>
        private static JObject WithData(JObject request, bool secureData)
        {
            var copy = (JObject)request.DeepClone();
            foreach (var item in (JArray)copy["data"] ?? new JArray())
            {
                if (!secureData && item.Value<string>("type") == "SecureTextBox")
                    item["value"] = null;
            }

            return copy;
        }

        private static JObject List(IEnumerable<JObject> records, System.Collections.Specialized.NameValueCollection query)
        {
            var items = records.Where(x => Matches(x, query));
            var sort = query["sort"]?.Split(' ');
            if (sort != null)
            {
                items = sort.ElementAtOrDefault(1) == "desc" ? items.OrderByDescending(x => x.SelectToken(sort[0]), Comparer) : items.OrderBy(x => x.SelectToken(sort[0]), Comparer);
            }

            if (int.TryParse(query["limit"], out var limit))
                items = items.Take(limit);

            var all = items.ToList();
            var after = query["page.after"];
            var start = after == null ? 0 : all.FindIndex(x => x.Value<int>("id").ToString(CultureInfo.InvariantCulture) == after) + 1;
            var page = all.Skip(start).Take(PageSize).ToList();
            return new JObject
            {
                ["items"] = new JArray(page),
                ["itemCount"] = page.Count,
                ["pageSize"] = PageSize,
                ["hasNext"] = start + page.Count < all.Count,
                ["hasPrevious"] = start > 0,
                ["firstId"] = page.FirstOrDefault()?["id"],
                ["lastId"] = page.LastOrDefault()?["id"],
            };
        }

        private static readonly IComparer<JToken> Comparer = Comparer<JToken>.Create(Compare);

        private static int Compare(JToken x, JToken y)
        {
            if (x == null || x.Type == JTokenType.Null)
                return y == null || y.Type == JTokenType.Null ? 0 : -1;
            if (y == null || y.Type == JTokenType.Null)
                return 1;
            if ((x.Type == JTokenType.Integer || x.Type == JTokenType.Float) && double.TryParse(y.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
                return x.Value<double>().CompareTo(number);
            if (x.Type == JTokenType.Boolean && bool.TryParse(y.ToString(), out var flag))
                return x.Value<bool>().CompareTo(flag);
            if ((x.Type == JTokenType.Date || x.Type == JTokenType.String) && DateTimeOffset.TryParse(x.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var a) &&
                DateTimeOffset.TryParse(y.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var b) && !double.TryParse(x.ToString(), out _))
                return a.CompareTo(b);
            return string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool Matches(JObject record, System.Collections.Specialized.NameValueCollection query)
        {
            foreach (string key in query.AllKeys.Where(x => x != null && x.StartsWith("filter.", StringComparison.Ordinal)))
            {
                var parts = key.Split('.');
                var op = parts[parts.Length - 1];
                var field = string.Join(".", parts.Skip(1).Take(parts.Length - 2));
                var token = record.SelectToken(field) ?? (field == "service.name" ? record["serviceName"] : null);
                var value = JToken.FromObject(query[key]);
                var text = token == null || token.Type == JTokenType.Null ? null : token.ToString();
                var expected = query[key];
                bool match;
                switch (op)
                {
                    case "eq": match = Compare(token, value) == 0; break;
                    case "ne": match = Compare(token, value) != 0; break;
                    case "gt": match = Compare(token, value) > 0; break;
                    case "lt": match = Compare(token, value) < 0; break;
                    case "gte": match = Compare(token, value) >= 0; break;
                    case "lte": match = Compare(token, value) <= 0; break;
                    case "contains": match = text != null && text.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0; break;
                    case "notContains": match = text == null || text.IndexOf(expected, StringComparison.OrdinalIgnoreCase) < 0; break;
                    case "startsWith": match = text != null && text.StartsWith(expected, StringComparison.OrdinalIgnoreCase); break;
                    case "endsWith": match = text != null && text.EndsWith(expected, StringComparison.OrdinalIgnoreCase); break;
                    case "isNull": match = (text == null) == IsTrue(expected); break;
                    default: throw new PortalException(400, $"The filter operator '{op}' is not supported.");
                }

                if (!match)
                    return false;
            }

            return true;
        }

        private static bool IsTrue(string value) => bool.TryParse(value, out var flag) && flag;

        /// <summary>
        /// A new request for an active offering: every required field needs a value; read-only and hidden
        /// fields take their default. It waits for approval when the offering asks for it.
        /// </summary>
        private JObject CreateRequest(JObject body, string user)
        {
            var offering = Find("offerings", body.Value<int>("offeringId"));
            if (!offering.Value<bool>("active"))
                throw new PortalException(400, $"The offering '{offering["name"]}' is not active.");
            if (offering.Value<bool>("requiresExternalId") && string.IsNullOrEmpty(body.Value<string>("externalId")))
                throw new PortalException(400, "An external ID is required for this offering.");

            var given = ((JArray)body["data"] ?? new JArray()).ToDictionary(x => x.Value<int>("id"));
            var data = new JArray();
            foreach (JObject field in (JArray)offering["fields"] ?? new JArray())
            {
                var fieldId = field.Value<int>("id");
                var value = given.TryGetValue(fieldId, out var input) ? input["value"] : field["defaultValue"];
                if (field.Value<bool>("required") && (value == null || value.Type == JTokenType.Null || value.ToString().Length == 0))
                    throw new PortalException(400, $"The field '{field["name"]}' is required.");
                data.Add(new JObject { ["id"] = fieldId, ["name"] = field["name"], ["type"] = field["type"], ["value"] = value, ["timezoneOffset"] = input?["timezoneOffset"] });
            }

            var service = _records["services"].TryGetValue(offering.Value<int>("serviceId"), out var s) ? s : null;
            var request = new JObject
            {
                ["offeringId"] = offering["id"],
                ["offeringName"] = offering["name"],
                ["serviceId"] = offering["serviceId"],
                ["serviceName"] = service?["name"],
                ["externalId"] = body["externalId"],
                ["requestedBy"] = user,
                ["requiresApproval"] = offering.Value<bool>("requiresApproval"),
                ["canApprove"] = offering.Value<bool>("requiresApproval"),
                ["canSetRejectReason"] = offering.Value<bool?>("rejectReasonRequired") ?? false,
                ["state"] = offering.Value<bool>("requiresApproval") ? "Pending Approval" : "Approved",
                ["costSaved"] = offering["costSaved"] ?? 0,
                ["timeSaved"] = offering["timeSaved"] ?? 0,
                ["tag"] = offering["tag"],
                ["data"] = data,
            };
            var id = Add("requests", request);
            AddHistory(id, "Request created", user);
            return WithData(request, false);
        }

        private JObject UpdateRequest(JObject request, JObject body)
        {
            var state = body.Value<string>("state");
            if (state != null && !States.Contains(state, StringComparer.OrdinalIgnoreCase))
                throw new PortalException(400, $"'{state}' is not a request state.");
            foreach (var name in new[] { "message", "runbookOwner", "stateReason" })
            {
                if (body[name] != null && body[name].Type != JTokenType.Null)
                    request[name] = body[name];
            }

            if (state != null)
                request["state"] = States.First(x => x.Equals(state, StringComparison.OrdinalIgnoreCase));
            request["updated"] = DateTimeOffset.UtcNow.ToString("o");
            return WithData(request, false);
        }

        private void SetState(JObject request, string state, string reason, string user)
        {
            request["state"] = state;
            request["stateReason"] = reason;
            request["canApprove"] = false;
            request["updated"] = DateTimeOffset.UtcNow.ToString("o");
            AddHistory(request.Value<int>("id"), state, user);
        }

        private JObject AddHistory(int requestId, string action, string user)
        {
            var request = Find("requests", requestId);
            var entry = new JObject { ["requestId"] = requestId, ["action"] = action, ["actionType"] = 0, ["user"] = user, ["requestState"] = request["state"] };
            Add("history", entry);
            return entry;
        }

        private sealed class PortalException : Exception
        {
            public PortalException(int status, string message)
                : base(message)
            {
                Status = status;
            }

            public int Status { get; }
        }
    }
}
