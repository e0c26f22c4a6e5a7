// Stand-in for the SolarWinds Information Service REST/JSON API ({server}/SolarWinds/InformationService/v3/Json/):
// Query (SWQL through Swql.cs), Create/{entity}, update by swis URI, BulkUpdate, BulkDelete and the Invoke verbs
// the library calls (Orion.AlertActive Acknowledge/Unacknowledge/ClearAlert/AppendNote, Orion.AlertSuppression
// SuppressAlerts/ResumeAlerts, Orion.Nodes Remanage/Unmanage). Tables are kept in memory, keyed by entity name;
// each row that can be addressed carries its Uri. Requests are checked for Basic auth.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SolarWindsOrion.Server
{
    public class SwisServer : IDisposable
    {
        private const string ApiPath = "/SolarWinds/InformationService/v3/Json/";
        private const string CustomPropertiesBaseType = "System.CustomPropertiesEntity";

        private readonly Dictionary<string, List<Dictionary<string, object>>> _tables =
            new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _userName;
        private readonly string _authorization;

        public SwisServer(string userName, string password, int port = 0)
        {
            _userName = userName;
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            Port = port != 0 ? port : FreePort();
            // Listens over plain HTTP on loopback only, where the real service is reached over
            // HTTPS, by default on port 17778.
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        }

        public int Port { get; }

        /// <summary>The value for the pack's Server URL setting.</summary>
        public string ServerUrl => "http://127.0.0.1:" + Port;

        public SwisServer Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Adds the rows of a JSON object of entities, e.g. {"Orion.Nodes": [{...}], "Metadata.Property": [...]}.</summary>
        public void Load(string json)
        {
            var seed = JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
            lock (_tables)
                foreach (var entity in seed.Properties())
                    foreach (var row in entity.Value.Children<JObject>()) Table(entity.Name).Add(ToRow(row));
        }

        /// <summary>A copy of an entity's rows, for looking at what the calls changed.</summary>
        public List<Dictionary<string, object>> Rows(string entity)
        {
            lock (_tables) return Table(entity).Select(r => new Dictionary<string, object>(r, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        private List<Dictionary<string, object>> Table(string entity)
        {
            if (!_tables.TryGetValue(entity, out var rows)) _tables[entity] = rows = new List<Dictionary<string, object>>();
            return rows;
        }

        private static Dictionary<string, object> ToRow(JObject json) =>
            json.Properties().ToDictionary(p => p.Name, p => Value(p.Value), StringComparer.OrdinalIgnoreCase);

        private static object Value(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                case JTokenType.Integer: return token.Value<long>();
                case JTokenType.Float: return token.Value<double>();
                case JTokenType.Boolean: return token.Value<bool>();
                case JTokenType.Date: return token.Value<DateTime>().ToUniversalTime();
                case JTokenType.Array: return token.Children().Select(Value).ToList();
                default: return token.Value<string>();
            }
        }

        private void Accept()
        {
            while (_listener.IsListening)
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
            object body;
            try
            {
                // Only an exact Basic header for the one account given to the constructor passes,
                // where the real service also accepts Windows accounts.
                if (context.Request.Headers["Authorization"] != _authorization)
                    (status, body) = (401, Error("Authentication failed.", "System.UnauthorizedAccessException"));
                else
                {
                    string text;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                    var raw = Uri.UnescapeDataString(context.Request.RawUrl);
                    // Any method but POST gets 404 here, so reading an entity with GET on its Uri
                    // or deleting one with DELETE fails, where the real service supports both.
                    if (context.Request.HttpMethod != "POST" || !raw.StartsWith(ApiPath, StringComparison.OrdinalIgnoreCase))
                        (status, body) = (404, Error("No such endpoint: " + raw, "System.ServiceModel.EndpointNotFoundException"));
                    else
                        lock (_tables) (status, body) = (200, Handle(raw.Substring(ApiPath.Length), text));
                }
            }
            catch (Exception e) when (e is SwqlException || e is ArgumentException || e is KeyNotFoundException || e is FormatException || e is JsonException)
            {
                (status, body) = (400, Error(e.Message, e.GetType().FullName));
            }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, new JsonSerializerSettings { DateFormatString = "yyyy-MM-ddTHH:mm:ss.fffZ" }));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object Error(string message, string type) =>
            new Dictionary<string, string> { ["Message"] = message, ["ExceptionType"] = type, ["FullException"] = type + ": " + message };

        private object Handle(string path, string text)
        {
            var json = JsonConvert.DeserializeObject<JToken>(text.Length == 0 ? "null" : text,
                new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
            if (path.Equals("Query", StringComparison.OrdinalIgnoreCase))
            {
                var parameters = json["parameters"] is JObject p ? ToRow(p) : null;
                var results = Swql.Run((string)json["query"], parameters, e => _tables.TryGetValue(e, out var rows) ? rows : null);
                return new Dictionary<string, object> { ["results"] = results.Select(Out).ToList() };
            }
            if (path.StartsWith("Create/", StringComparison.OrdinalIgnoreCase)) return Create(path.Substring(7), ToRow((JObject)json));
            if (path.Equals("BulkUpdate", StringComparison.OrdinalIgnoreCase))
            {
                var values = ToRow((JObject)json["properties"]);
                foreach (var uri in json["uris"].Values<string>()) Update(uri, values);
                return null;
            }
            if (path.Equals("BulkDelete", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var uri in json["uris"].Values<string>()) Delete(uri);
                return null;
            }
            if (path.StartsWith("Invoke/", StringComparison.OrdinalIgnoreCase))
                return Invoke(path.Substring(7), ((JArray)json).Select(Value).ToList());
            Update(path.StartsWith("swis:/") && !path.StartsWith("swis://") ? "swis://" + path.Substring(6) : path, ToRow((JObject)json));
            return null;
        }

        /// <summary>The ISNULL(..., DATETIME(...)) placeholder goes out without a zone, as a plain date; stored dates in UTC.</summary>
        private static Dictionary<string, object> Out(Dictionary<string, object> row) =>
            row.ToDictionary(c => c.Key, c => c.Value is DateTime d
                ? (object)d.ToString(d.Year == 1900 ? "yyyy-MM-ddTHH:mm:ss" : "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)
                : c.Value);

        private IEnumerable<string> KeysOf(string entity) =>
            Table("Metadata.Property").Where(p => Is(p, "EntityName", entity) && true.Equals(p["IsKey"])).Select(p => (string)p["Name"]);

        private static bool Is(Dictionary<string, object> row, string column, string value) =>
            row.TryGetValue(column, out var v) && string.Equals(v as string, value, StringComparison.OrdinalIgnoreCase);

        /// <summary>Adds a row with the next key and its Uri, and the custom-properties row that goes with it.</summary>
        private string Create(string entity, Dictionary<string, object> values)
        {
            if (!Table("Metadata.Entity").Any(e => Is(e, "FullName", entity)))
                throw new ArgumentException($"Entity {entity} does not exist.");
            var key = KeysOf(entity).Single();
            var rows = Table(entity);
            var id = rows.Select(r => Convert.ToInt64(r[key], CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max() + 1;
            var uri = $"swis://localhost/Orion/{entity}/{key}={id}";
            var row = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase) { [key] = id, ["Uri"] = uri };
            rows.Add(row);
            foreach (var navigation in Table("Metadata.Property").Where(p => Is(p, "EntityName", entity)))
                if (Table("Metadata.Entity").Any(e => Is(e, "FullName", navigation["Type"] as string) && Is(e, "BaseType", CustomPropertiesBaseType)))
                    Table((string)navigation["Type"]).Add(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                        { [key] = id, ["Uri"] = uri + "/" + navigation["Name"] });
            return uri;
        }

        private Dictionary<string, object> Find(string uri, out List<Dictionary<string, object>> table)
        {
            foreach (var rows in _tables.Values)
            {
                var row = rows.FirstOrDefault(r => Is(r, "Uri", uri));
                if (row != null)
                {
                    table = rows;
                    return row;
                }
            }
            throw new ArgumentException($"No entity found for URI {uri}.");
        }

        private void Update(string uri, Dictionary<string, object> values)
        {
            var row = Find(uri, out _);
            foreach (var value in values) row[value.Key] = value.Value;
        }

        /// <summary>Removes the row and the rows under its Uri (its custom properties).</summary>
        private void Delete(string uri)
        {
            Find(uri, out _);
            foreach (var rows in _tables.Values)
                rows.RemoveAll(r => Is(r, "Uri", uri) || (r.TryGetValue("Uri", out var u) && u is string s && s.StartsWith(uri + "/", StringComparison.OrdinalIgnoreCase)));
        }

        private object Invoke(string verb, List<object> args)
        {
            var now = DateTime.UtcNow;
            switch (verb.ToLowerInvariant())
            {
                case "orion.alertactive/acknowledge":
                    return ForAlerts(args[0], (active, obj) =>
                    {
                        active["Acknowledged"] = true;
                        active["AcknowledgedBy"] = _userName;
                        active["AcknowledgedDateTime"] = now;
                        active["AcknowledgedNote"] = args[1];
                        History(active, 2, args[1] as string, now);
                    });
                case "orion.alertactive/unacknowledge":
                    return ForAlerts(args[0], (active, obj) =>
                    {
                        active["Acknowledged"] = false;
                        active["AcknowledgedBy"] = null;
                        active["AcknowledgedDateTime"] = null;
                        active["AcknowledgedNote"] = null;
                        History(active, 3, "Unacknowledged", now);
                    });
                case "orion.alertactive/clearalert":
                    return ForAlerts(args[0], (active, obj) =>
                    {
                        Table("Orion.AlertActive").Remove(active);
                        Table("Orion.AlertActiveObjects").RemoveAll(o => Equals(o["AlertActiveID"], active["AlertActiveID"]));
                        History(active, 1, "Cleared", now);
                    });
                case "orion.alertactive/appendnote":
                    return ForAlerts(args[0], (active, obj) =>
                    {
                        obj["AlertNote"] = obj.TryGetValue("AlertNote", out var note) && note is string s && s.Length > 0 ? s + Environment.NewLine + args[1] : args[1];
                        History(active, 4, args[1] as string, now);
                    });
                case "orion.alertsuppression/suppressalerts":
                    foreach (string uri in (List<object>)args[0])
                    {
                        Find(uri, out _);
                        var rows = Table("Orion.AlertSuppression");
                        rows.RemoveAll(r => Is(r, "EntityUri", uri));
                        var id = rows.Select(r => (long)r["ID"]).DefaultIfEmpty(0).Max() + 1;
                        rows.Add(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                            { ["ID"] = id, ["EntityUri"] = uri, ["SuppressFrom"] = args[1] ?? now, ["SuppressUntil"] = args[2] });
                    }
                    return null;
                case "orion.alertsuppression/resumealerts":
                    foreach (string uri in (List<object>)args[0]) Table("Orion.AlertSuppression").RemoveAll(r => Is(r, "EntityUri", uri));
                    return null;
                case "orion.nodes/remanage":
                {
                    var node = Node(args[0]);
                    node["UnManaged"] = false;
                    node["UnManageFrom"] = node["UnManageUntil"] = null;
                    node["Status"] = 1L;
                    return null;
                }
                case "orion.nodes/unmanage":
                {
                    var node = Node(args[0]);
                    node["UnManaged"] = true;
                    node["UnManageFrom"] = args[1];
                    node["UnManageUntil"] = args[2];
                    node["Status"] = 9L;
                    return null;
                }
                default:
                    throw new ArgumentException($"Verb {verb} does not exist.");
            }
        }

        /// <summary>Runs the change on the active alert of each alert object id; false when an id has none.</summary>
        private bool ForAlerts(object ids, Action<Dictionary<string, object>, Dictionary<string, object>> change)
        {
            var all = true;
            foreach (var id in (List<object>)ids)
            {
                var obj = Table("Orion.AlertObjects").FirstOrDefault(o => Equals(o["AlertObjectID"], id));
                var active = Table("Orion.AlertActive").FirstOrDefault(a => Equals(a["AlertObjectID"], id));
                if (obj == null || active == null) all = false;
                else change(active, obj);
            }
            return all;
        }

        private void History(Dictionary<string, object> active, long eventType, string message, DateTime now)
        {
            var rows = Table("Orion.AlertHistory");
            rows.Add(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["AlertHistoryID"] = rows.Select(r => (long)r["AlertHistoryID"]).DefaultIfEmpty(0).Max() + 1,
                ["AlertActiveID"] = active["AlertActiveID"], ["AlertObjectID"] = active["AlertObjectID"],
                ["EventType"] = eventType, ["Message"] = message, ["TimeStamp"] = now, ["AccountID"] = _userName
            });
        }

        /// <summary>The node of a net object id "N:&lt;id&gt;".</summary>
        private Dictionary<string, object> Node(object netObject)
        {
            var text = (string)netObject;
            if (!text.StartsWith("N:") || !long.TryParse(text.Substring(2), out var id))
                throw new ArgumentException($"Invalid net object id {text}.");
            return Table("Orion.Nodes").FirstOrDefault(n => Equals(n["NodeID"], id)) ?? throw new ArgumentException($"Node {text} does not exist.");
        }
    }
}
