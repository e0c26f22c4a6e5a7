// Stand-in for the vRealize Operations Suite API ({url}/suite-api/api/...), in memory, over HTTP on 127.0.0.1.
// auth/token/acquire hands the one login the server starts with a token, which every other call must carry as
// "Authorization: OpsToken ...". Alerts are queried and paged with the filters of the query really applied, and
// acted on (cancel, suspend, take, assign and release ownership); notes are added, queried and removed; resources
// and users are looked up by the parameters each request carries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Vrops.Server
{
    public class VropsServer : IDisposable
    {
        private const string Root = "/suite-api/api/";
        private static readonly StringComparison IgnoreCase = StringComparison.OrdinalIgnoreCase;

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _user;
        private readonly string _password;
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, List<JObject>> _records = new[] { "alertTypes", "users", "resources", "alerts", "notes" }
            .ToDictionary(n => n, n => new List<JObject>());

        public VropsServer(string user, string password, int port = 0)
        {
            _user = user;
            _password = password;
            Port = port != 0 ? port : FreePort();
        }

        public int Port { get; }

        /// <summary>The value for the pack's Server URL setting.</summary>
        public string Url => "http://127.0.0.1:" + Port;

        public VropsServer Start()
        {
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        /// <summary>Adds the records of a JSON object of lists: {"alertTypes": [...], "users": [...], "resources": [...], "alerts": [...]}.</summary>
        public void Load(string json)
        {
            foreach (var list in JObject.Parse(json).Properties())
                foreach (var record in list.Value.Children<JObject>()) Add(list.Name, record);
        }

        /// <summary>Adds a record to a list and returns it; an alert or note without an id gets one.</summary>
        public JObject Add(string list, JObject record)
        {
            lock (_records)
            {
                var added = (JObject)record.DeepClone();
                if (list == "alerts" && added["alertId"] == null) added["alertId"] = Guid.NewGuid().ToString();
                if (list == "notes" && added["id"] == null) added["id"] = Guid.NewGuid().ToString();
                _records[list].Add(added);
                return added;
            }
        }

        /// <summary>A copy of the alert with this id as the server keeps it, or null.</summary>
        public JObject Alert(string id)
        {
            lock (_records) return (JObject)Find("alerts", "alertId", id)?.DeepClone();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Accept()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status;
            JToken body;
            try
            {
                var text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (_records) (status, body) = Handle(context.Request, string.IsNullOrWhiteSpace(text) ? new JObject() : JToken.Parse(text));
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException)
            {
                (status, body) = Error(400, e.Message);
            }
            catch (Exception e)
            {
                (status, body) = Error(500, e.Message);
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) { }
        }

        private (int, JToken) Handle(HttpListenerRequest request, JToken body)
        {
            var path = request.Url.AbsolutePath;
            if (!path.StartsWith(Root)) return Error(404, $"No resource at {path}.");
            var route = path.Substring(Root.Length).TrimEnd('/').Split('/');
            var query = request.QueryString;
            var method = request.HttpMethod;

            if (method == "POST" && path == Root + "auth/token/acquire")
            {
                if ((string)body["username"] != _user || (string)body["password"] != _password) return Error(401, "Invalid username or password.");
                var token = Guid.NewGuid().ToString();
                // Tokens are kept for as long as the server runs and are never released, although
                // the reply gives a validity of six hours; vRealize Operations refuses a token
                // once it has expired.
                _tokens[token] = _user;
                var validity = DateTimeOffset.UtcNow.AddHours(6);
                return (200, new JObject { ["token"] = token, ["validity"] = validity.ToUnixTimeMilliseconds(), ["expiresAt"] = validity.ToString("R") });
            }

            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("OpsToken ") || !_tokens.TryGetValue(authorization.Substring(9), out var caller))
                return Error(401, "Not authenticated: an OpsToken is required.");

            // alerts/{id}/notes and alerts/{id}/notes/{noteId} are told from alerts/notes/query by their length.
            var shape = route.Select((s, i) => route[0] == "alerts" && route.Length > 2 && s != "notes" ? (i == 1 ? "{id}" : i == 3 ? "{noteId}" : s) : s);
            switch (method + " " + string.Join("/", shape))
            {
                case "GET alerts/types":
                    return (200, new JObject { ["alertTypes"] = new JArray(_records["alertTypes"]) });
                case "POST alerts/query":
                    return (200, Page("alerts", _records["alerts"].Where(a => Matches(a, (JObject)body)).Select(a => Shown(a, (JObject)body)), query));
                case "POST alerts/notes/query":
                    return (200, Page("alertNotes", _records["notes"].Where(n => NoteMatches(n, (JObject)body)), query));
                case "POST alerts":
                    return Act(query["action"], query, body["uuids"] as JArray, caller);
                case "POST alerts/{id}/notes":
                    if (Find("alerts", "alertId", route[1]) == null) return Error(404, $"Alert {route[1]} not found.");
                    return (200, Add("notes", new JObject
                    {
                        ["alertId"] = route[1], ["content"] = (string)body["content"], ["username"] = caller, ["creationTimeUtc"] = Now()
                    }));
                case "DELETE alerts/{id}/notes/{noteId}":
                    var note = _records["notes"].FirstOrDefault(n => (string)n["alertId"] == route[1] && (string)n["id"] == route[3]);
                    if (note == null) return Error(404, $"Note {route[3]} of alert {route[1]} not found.");
                    _records["notes"].Remove(note);
                    return (200, new JObject());
                case "GET resources":
                    return (200, Page("resourceList", _records["resources"].Where(r => ResourceMatches(r, query)), query));
                case "GET auth/users":
                    return (200, new JObject { ["users"] = new JArray(_records["users"].Where(u => UserMatches(u, query))) });
                default:
                    return Error(404, $"No resource at {method} {path}.");
            }
        }

        /// <summary>Cancels, suspends or changes the owner of the listed alerts, all or none.</summary>
        private (int, JToken) Act(string action, System.Collections.Specialized.NameValueCollection query, JArray ids, string caller)
        {
            if (ids == null || ids.Count == 0) return Error(400, "The uuids list is required.");
            var alerts = ids.Select(id => Find("alerts", "alertId", (string)id)).ToList();
            var missing = ids.Where((id, i) => alerts[i] == null).Select(id => (string)id).FirstOrDefault();
            if (missing != null) return Error(404, $"Alert {missing} not found.");

            Action<JObject> change;
            switch (action)
            {
                case "cancel":
                    change = a => { a["status"] = "CANCELED"; a["cancelTimeUtc"] = Now(); };
                    break;
                case "suspend":
                    if (!int.TryParse(query["minutes"], out var minutes) || minutes <= 0) return Error(400, "A positive number of minutes is required.");
                    change = a => { a["controlState"] = "SUSPENDED"; a["suspendUntilTimeUtc"] = Now() + minutes * 60000L; };
                    break;
                case "takeownership":
                    var self = Find("users", "username", caller);
                    change = a => Own(a, (string)self?["id"], caller);
                    break;
                case "assignownership":
                    var user = Find("users", "id", query["userAccountID"]);
                    if (user == null) return Error(404, $"User {query["userAccountID"]} not found.");
                    change = a => Own(a, (string)user["id"], (string)user["username"]);
                    break;
                case "releaseownership":
                    change = a => { a["ownerId"] = null; a["ownerName"] = null; a["controlState"] = "OPEN"; };
                    break;
                default:
                    return Error(400, $"Unknown action '{action}'.");
            }
            foreach (var alert in alerts)
            {
                change(alert);
                alert["updateTimeUtc"] = Now();
            }
            return (200, new JObject { ["alerts"] = new JArray(alerts) });
        }

        private static void Own(JObject alert, string id, string name)
        {
            alert["ownerId"] = id;
            alert["ownerName"] = name;
            alert["controlState"] = "ASSIGNED";
        }

        /// <summary>Whether an alert meets every filter of an alert query (they combine with AND).</summary>
        private static bool Matches(JObject alert, JObject q)
        {
            bool In(string field, string key) =>
                !(q[key] is JArray values) || values.Any(v => string.Equals((string)v, (string)alert[field], IgnoreCase));
            bool Within(string field, string key) =>
                !(q[key] is JObject range) || ((long?)alert[field] ?? 0) >= (long)range["startTime"] && ((long?)alert[field] ?? 0) <= (long)range["endTime"];
            bool Contains(string field, string key) =>
                q[key] == null || q[key].Type == JTokenType.Null || ((string)alert[field] ?? string.Empty).IndexOf((string)q[key], IgnoreCase) >= 0;

            return !((bool?)q["activeOnly"] == true && (string)alert["status"] == "CANCELED")
                   && In("alertId", "alertId") && In("alertDefinitionId", "alertDefinitionId") && In("alertImpact", "alertImpact")
                   && In("alertLevel", "alertCriticality") && In("controlState", "alertControlState") && In("status", "alertStatus")
                   && Contains("alertDefinitionName", "alertName") && Contains("ownerName", "userName")
                   && (q["userId"] == null || (string)q["userId"] == (string)alert["ownerId"])
                   && Within("startTimeUtc", "startTimeRange") && Within("updateTimeUtc", "updateTimeRange") && Within("cancelTimeUtc", "cancelTimeRange")
                   && (!(q["alertTypeSubtype"] is JArray types) || types.Any(t => t["type"].ToString() == (string)alert["type"]
                       && (!(t["subtype"] is JArray subtypes) || subtypes.Count == 0 || subtypes.Any(s => s.ToString() == (string)alert["subType"]))));
        }

        /// <summary>The alert as a query returns it: without the owner's name unless the query asks for it.</summary>
        private static JObject Shown(JObject alert, JObject q)
        {
            var shown = (JObject)alert.DeepClone();
            if ((bool?)q["extractOwnerName"] == false) shown.Remove("ownerName");
            return shown;
        }

        private bool NoteMatches(JObject note, JObject q) =>
            (!(q["alert-query"] is JObject alertQuery) || Matches(Find("alerts", "alertId", (string)note["alertId"]) ?? new JObject(), alertQuery))
            && (!(q["alertNoteId"] is JArray ids) || ids.Any(id => (string)id == (string)note["id"]))
            && (!(q["Content"] is JArray texts) || texts.Any(t => ((string)note["content"] ?? string.Empty).IndexOf((string)t, IgnoreCase) >= 0));

        private static bool ResourceMatches(JObject resource, System.Collections.Specialized.NameValueCollection query)
        {
            var key = (JObject)resource["resourceKey"] ?? new JObject();
            var name = (string)key["name"] ?? string.Empty;
            return (query["name"] == null || name.IndexOf(query["name"], IgnoreCase) >= 0)
                   && (query["regex"] == null || Regex.IsMatch(name, query["regex"]))
                   && (query.GetValues("resourceId") == null || query.GetValues("resourceId").Contains((string)resource["identifier"]))
                   && (query.GetValues("resourceKind") == null || query.GetValues("resourceKind").Any(k => string.Equals(k, (string)key["resourceKindKey"], IgnoreCase)));
        }

        private static bool UserMatches(JObject user, System.Collections.Specialized.NameValueCollection query) =>
            (query.GetValues("id") == null || query.GetValues("id").Contains((string)user["id"]))
            && (query.GetValues("username") == null || query.GetValues("username").Any(n => ((string)user["username"] ?? string.Empty).IndexOf(n, IgnoreCase) >= 0))
            && (query.GetValues("roleName") == null || query.GetValues("roleName").Any(r =>
                (user["rolePermissions"] as JArray ?? new JArray()).Any(p => string.Equals((string)p["roleName"], r, IgnoreCase))));

        /// <summary>One zero-based page of the records, with the page info the client pages by.</summary>
        private static JObject Page(string name, IEnumerable<JObject> records, System.Collections.Specialized.NameValueCollection query)
        {
            var all = records.ToList();
            var page = int.Parse(query["page"] ?? "0");
            var size = int.Parse(query["pageSize"] ?? "1000");
            return new JObject
            {
                ["pageInfo"] = new JObject { ["page"] = page, ["pageSize"] = size, ["totalCount"] = all.Count },
                [name] = new JArray(all.Skip(page * size).Take(size))
            };
        }

        private JObject Find(string list, string field, string value) =>
            value == null ? null : _records[list].FirstOrDefault(r => (string)r[field] == value);

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        private static (int, JToken) Error(int status, string message) =>
            (status, new JObject { ["message"] = message, ["httpStatusCode"] = status });
    }
}
