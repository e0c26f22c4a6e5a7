// Stands in for the DalnoVik service desk REST API v1 ({ServerUrl}/api/v1/{Account}/) that part 025's DalnoVikService calls:
// requests (create, read by number, list with search/sort/fields/max_rows, update, close, suspend, resume), their actions
// (create, update, end), their documents (upload as base64 JSON, list, download), comment and description sub-resources, and
// read-only departments, employees, locations and request catalogs, with HTTP Basic auth for one user of one account.
// An in-memory HttpListener on http://127.0.0.1:{port}/. Every field value is kept and answered as a string; dates are written
// as MM/dd/yyyy HH:mm:ss. Failures answer a status code and {"error": "..."}.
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

namespace DalnoVik.Stub
{
    public class DalnoVikServer
    {
        public const string DateTimeFormat = "MM/dd/yyyy HH:mm:ss";
        public const string Open = "1", Suspended = "2", Closed = "3";

        // The id field of each collection; a request is addressed by its REQUEST_NUMBER.
        private static readonly Dictionary<string, string> IdFields = new Dictionary<string, string>
        {
            { "requests", "REQUEST_ID" }, { "actions", "ACTION_ID" }, { "departments", "DEPARTMENT_ID" }, { "employees", "EMPLOYEE_ID" },
            { "locations", "LOCATION_ID" }, { "catalog-requests", "CATALOG_REQUEST_ID" }
        };

        private readonly Dictionary<string, List<Dictionary<string, string>>> _records = IdFields.Keys.ToDictionary(c => c, c => new List<Dictionary<string, string>>());
        private readonly Dictionary<string, List<(string Id, string Name, byte[] Bytes)>> _documents = new Dictionary<string, List<(string, string, byte[])>>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();
        private HttpListener _listener;
        private long _nextId = 1;

        public string Account { get; }
        public string User { get; }
        public string Password { get; }
        public int Port { get; private set; }

        public DalnoVikServer(string account = "50004", string user = "api", string password = "secret")
        {
            Account = account;
            User = user;
            Password = password;
        }

        /// <summary>Stores a record in a collection (departments, employees, locations, catalog-requests, ...) and returns its new id.</summary>
        public long Add(string collection, IDictionary<string, object> values)
        {
            lock (_lock)
            {
                var id = _nextId++;
                var record = new Dictionary<string, string>();
                Merge(record, JObject.FromObject(values));
                record[IdFields[collection]] = id.ToString(CultureInfo.InvariantCulture);
                _records[collection].Add(record);
                return id;
            }
        }

        /// <summary>The records of a collection, as stored.</summary>
        public IList<Dictionary<string, string>> Records(string collection)
        {
            lock (_lock) return _records[collection].Select(r => new Dictionary<string, string>(r)).ToList();
        }

        /// <summary>Adds the records of a JSON object whose members are collections holding arrays of records.</summary>
        public void Load(string json)
        {
            foreach (var collection in Parse(json).Properties())
                foreach (JObject record in collection.Value)
                    Add(collection.Name, record.ToObject<Dictionary<string, object>>());
        }

        public void Start(int port)
        {
            Port = port;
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
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private class Failure : Exception
        {
            public Failure(HttpStatusCode status, string message) : base(message) { Status = status; }
            public HttpStatusCode Status { get; }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            object reply;
            try
            {
                lock (_lock) reply = Route(context.Request);
                response.StatusCode = 200;
            }
            catch (Failure failure)
            {
                response.StatusCode = (int)failure.Status;
                reply = new JObject { ["error"] = failure.Message };
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                reply = new JObject { ["error"] = e.Message };
            }
            var bytes = reply as byte[] ?? Encoding.UTF8.GetBytes(((JToken)reply).ToString(Formatting.None));
            response.ContentType = reply is byte[] ? "application/octet-stream" : "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private object Route(HttpListenerRequest request)
        {
            var root = $"/api/v1/{Account}/";
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (!path.StartsWith(root, StringComparison.Ordinal)) throw new Failure(HttpStatusCode.NotFound, "Unknown account or API version.");
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
            if (request.Headers["Authorization"] != "Basic " + credentials) throw new Failure(HttpStatusCode.Unauthorized, "Authentication failed.");

            var baseUrl = $"http://{request.Url.Authority}{root}";
            var s = path.Substring(root.Length).Trim('/').Split('/');
            var body = request.HasEntityBody ? Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()) : new JObject();
            var call = request.HttpMethod + " " + (s[0] == "requests" || s[0] == "actions" ? s[0] : "*") + " " + s.Length
                + (s.Length > 2 && s[0] == "requests" && (s[2] == "documents" || s[2] == "actions") ? " " + s[2] : "");
            switch (call)
            {
                case "GET requests 1": case "GET actions 1": case "GET * 1":
                    return List(Collection(s[0]), request.QueryString, baseUrl + s[0]);
                case "GET requests 2": case "GET actions 2": case "GET * 2":
                    return JObject.FromObject(Find(s[0], s[1]));
                case "GET requests 3 documents":
                    Find("requests", s[1]);
                    return new JObject
                    {
                        ["HREF"] = baseUrl + $"requests/{s[1]}/documents", ["PARENT_HREF"] = baseUrl + "requests/" + s[1],
                        ["Documents"] = new JArray(Documents(s[1]).Select(d => new JObject { ["DOCUMENT_ID"] = d.Id, ["DOCUMENT"] = d.Name }))
                    };
                case "GET requests 4 documents":
                    return Documents(s[1]).FirstOrDefault(d => d.Id == s[3]).Bytes ?? throw new Failure(HttpStatusCode.NotFound, $"Document {s[3]} not found.");
                case "GET requests 3": case "GET actions 3": case "GET * 3":
                    // A sub-resource such as comment or comment_department answers the field of that name.
                    var field = s[2].ToUpperInvariant();
                    return new JObject { [field] = Find(s[0], s[1]).TryGetValue(field, out var text) ? text : "" };
                case "POST requests 1":
                    return Href(baseUrl, "requests/", ((JArray)body["requests"] ?? new JArray()).Select(r => CreateRequest((JObject)r)).LastOrDefault());
                case "POST requests 3 actions":
                    return Href(baseUrl, "actions/", CreateAction(s[1], (JObject)body["action"] ?? new JObject()));
                case "POST requests 3 documents":
                    return Href(baseUrl, $"requests/{s[1]}/documents/", ((JArray)body["documents"] ?? new JArray()).Select(d => AddDocument(s[1], (JObject)d)).LastOrDefault());
                case "PUT requests 2":
                    UpdateRequest(Find("requests", s[1]), body);
                    return Href(baseUrl, "requests/", s[1]);
                case "PUT actions 2":
                    if (body["end_action"] is JObject end) EndActions(s[1], end);
                    else Merge(Find("actions", s[1]), body);
                    return Href(baseUrl, "actions/", s[1]);
                default:
                    throw new Failure(HttpStatusCode.NotFound, $"Unknown resource {request.HttpMethod} {string.Join("/", s)}.");
            }
        }

        private static JObject Href(string baseUrl, string resource, string id)
        {
            if (id == null) throw new Failure(HttpStatusCode.BadRequest, "Nothing to create.");
            return new JObject { ["HREF"] = baseUrl + resource + id };
        }

        private List<Dictionary<string, string>> Collection(string name)
        {
            return _records.TryGetValue(name, out var records) ? records : throw new Failure(HttpStatusCode.NotFound, $"Unknown resource {name}.");
        }

        private Dictionary<string, string> Find(string collection, string key)
        {
            var field = collection == "requests" ? "REQUEST_NUMBER" : IdFields.TryGetValue(collection, out var id) ? id : null;
            return Collection(collection).FirstOrDefault(r => string.Equals(Value(r, field), key, StringComparison.OrdinalIgnoreCase))
                ?? throw new Failure(HttpStatusCode.NotFound, $"No record {key} in {collection}.");
        }

        private List<(string Id, string Name, byte[] Bytes)> Documents(string requestNumber)
        {
            Find("requests", requestNumber);
            if (!_documents.TryGetValue(requestNumber, out var documents)) _documents[requestNumber] = documents = new List<(string, string, byte[])>();
            return documents;
        }

        private static string Value(IDictionary<string, string> record, string field)
        {
            return field != null && record.TryGetValue(field, out var value) ? value : "";
        }

        private static string Now => DateTime.Now.ToString(DateTimeFormat, CultureInfo.InvariantCulture);

        // Values arrive as JSON scalars; each is kept as text, a bool as 1 or 0, and the text NULL or a null clears the field.
        private static void Merge(IDictionary<string, string> record, JObject values)
        {
            foreach (var p in values.Properties())
            {
                var v = p.Value;
                record[p.Name] = v.Type == JTokenType.Null || (v.Type == JTokenType.String && (string)v == "NULL") ? ""
                    : v.Type == JTokenType.Boolean ? ((bool)v ? "1" : "0")
                    : Convert.ToString(((JValue)v).Value, CultureInfo.InvariantCulture);
            }
        }

        private static JObject Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return json.Trim().Length == 0 ? new JObject() : JObject.Load(reader);
        }

        private string CreateRequest(JObject values)
        {
            var code = (string)values["CATALOG_CODE"];
            var guid = (string)values["CATALOG_GUID"];
            var catalog = _records["catalog-requests"].FirstOrDefault(c =>
                (code != null && Value(c, "CATALOG_CODE") == code) || (guid != null && string.Equals(Value(c, "CATALOG_GUID"), guid, StringComparison.OrdinalIgnoreCase)))
                ?? throw new Failure(HttpStatusCode.BadRequest, $"No request catalog with code '{code}' or GUID '{guid}'.");
            var id = _nextId++;
            var record = new Dictionary<string, string> { ["STATUS_ID"] = Open, ["CREATION_DATE"] = Now };
            Merge(record, values);
            record["REQUEST_ID"] = id.ToString(CultureInfo.InvariantCulture);
            record["REQUEST_NUMBER"] = "R" + id.ToString("D5", CultureInfo.InvariantCulture);
            record["CATALOG_REQUEST_ID"] = catalog["CATALOG_REQUEST_ID"];
            _records["requests"].Add(record);
            return record["REQUEST_NUMBER"];
        }

        // A body "closed", "suspended" or "restarted" moves the request's status and records its values; any other body updates fields.
        private static void UpdateRequest(Dictionary<string, string> request, JObject body)
        {
            var number = request["REQUEST_NUMBER"];
            var status = Value(request, "STATUS_ID");
            var change = new[] { ("closed", Closed), ("suspended", Suspended), ("restarted", Open) }.FirstOrDefault(c => body[c.Item1] is JObject);
            if (status == Closed) throw new Failure(HttpStatusCode.BadRequest, $"Request {number} is closed.");
            if (change.Item1 == "suspended" && status != Open) throw new Failure(HttpStatusCode.BadRequest, $"Request {number} is not open.");
            if (change.Item1 == "restarted" && status != Suspended) throw new Failure(HttpStatusCode.BadRequest, $"Request {number} is not suspended.");
            Merge(request, change.Item1 == null ? body : (JObject)body[change.Item1]);
            if (change.Item1 == null) return;
            request["STATUS_ID"] = change.Item2;
            if (change.Item2 == Closed) request["END_DATE"] = Now;
        }

        private string CreateAction(string requestNumber, JObject values)
        {
            var request = Find("requests", requestNumber);
            if (Value(request, "STATUS_ID") == Closed) throw new Failure(HttpStatusCode.BadRequest, $"Request {requestNumber} is closed.");
            var parent = (string)values["PARENT_ACTION_ID"];
            if (parent != null && !_records["actions"].Any(a => a["ACTION_ID"] == parent && a["REQUEST_NUMBER"] == request["REQUEST_NUMBER"]))
                throw new Failure(HttpStatusCode.BadRequest, $"Parent action {parent} is not an action of request {requestNumber}.");
            var id = _nextId++;
            var action = new Dictionary<string, string> { ["START_DATE"] = Now, ["END_DATE"] = "" };
            Merge(action, values);
            action["ACTION_ID"] = id.ToString(CultureInfo.InvariantCulture);
            action["REQUEST_NUMBER"] = request["REQUEST_NUMBER"];
            _records["actions"].Add(action);
            return action["ACTION_ID"];
        }

        // Ends the open action ACTION_ID of the request, or every open action of it when the body names none.
        private void EndActions(string requestNumber, JObject values)
        {
            var request = Find("requests", requestNumber);
            var actionId = (string)values["ACTION_ID"];
            var open = _records["actions"].Where(a => a["REQUEST_NUMBER"] == request["REQUEST_NUMBER"] && Value(a, "END_DATE") == ""
                && (actionId == null || a["ACTION_ID"] == actionId)).ToList();
            if (open.Count == 0) throw new Failure(HttpStatusCode.BadRequest, $"Request {requestNumber} has no open action{(actionId == null ? "" : " " + actionId)}.");
            values.Remove("ACTION_ID");
            foreach (var action in open)
            {
                Merge(action, values);
                action["END_DATE"] = Now;
            }
        }

        private string AddDocument(string requestNumber, JObject document)
        {
            var id = (_nextId++).ToString(CultureInfo.InvariantCulture);
            Documents(requestNumber).Add((id, (string)document["filename"], Convert.FromBase64String((string)document["filedata"] ?? "")));
            return id;
        }

        private static JObject List(List<Dictionary<string, string>> records, System.Collections.Specialized.NameValueCollection query, string href)
        {
            var clauses = Clauses(query["search"]).ToList();
            var found = records.Where(r => clauses.All(c => c(r))).ToList();
            var sort = (query["sort"] ?? "").Split(' ');
            if (sort[0].Length > 0)
            {
                found.Sort((a, b) => Compare(Value(a, sort[0]), Value(b, sort[0])));
                if (sort.Length > 1 && sort[1] == "desc") found.Reverse();
            }
            var fields = (query["fields"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var maxRows = int.TryParse(query["max_rows"], out var max) ? max : int.MaxValue;
            var page = found.Take(maxRows).Select(r => JObject.FromObject(fields.Length == 0 ? r : r.Where(p => fields.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)));
            return new JObject { ["HREF"] = href, ["record_count"] = Math.Min(found.Count, maxRows), ["total_record_count"] = found.Count, ["records"] = new JArray(page) };
        }

        private static int Compare(string a, string b)
        {
            if (decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out var x) && decimal.TryParse(b, NumberStyles.Number, CultureInfo.InvariantCulture, out var y)) return x.CompareTo(y);
            if (DateTime.TryParse(a, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) && DateTime.TryParse(b, CultureInfo.InvariantCulture, DateTimeStyles.None, out var e)) return d.CompareTo(e);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static readonly Regex Clause = new Regex("^(?<field>[A-Za-z0-9_.]+)(?<op>!~|~|!|:)(?:\"(?<text>.*)\"|\\((?<from>[^;]*);(?<to>[^)]*)\\))$", RegexOptions.Singleline);

        // search: clauses joined by commas, each FIELD:"v" (equals), FIELD!"v" (differs), FIELD~"a*" and FIELD!~"a*" (wildcard * matches or not),
        // or FIELD:(from;to), a date from inclusive to exclusive.
        private static IEnumerable<Func<Dictionary<string, string>, bool>> Clauses(string search)
        {
            if (string.IsNullOrEmpty(search)) yield break;
            foreach (Match part in Regex.Matches(search, "(?:\"[^\"]*\"|\\([^)]*\\)|[^,])+"))
            {
                var m = Clause.Match(part.Value);
                if (!m.Success) throw new Failure(HttpStatusCode.BadRequest, $"Invalid search clause '{part.Value}'.");
                var field = m.Groups["field"].Value;
                var text = m.Groups["text"].Value;
                switch (m.Groups["op"].Value)
                {
                    case ":" when !m.Groups["text"].Success:
                        var from = Date(m.Groups["from"].Value);
                        var to = Date(m.Groups["to"].Value);
                        yield return r => DateTime.TryParse(Value(r, field), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) && d >= from && d < to;
                        break;
                    case ":": yield return r => string.Equals(Value(r, field), text, StringComparison.OrdinalIgnoreCase); break;
                    case "!": yield return r => !string.Equals(Value(r, field), text, StringComparison.OrdinalIgnoreCase); break;
                    case "~": yield return r => Wildcard(text).IsMatch(Value(r, field)); break;
                    default: yield return r => !Wildcard(text).IsMatch(Value(r, field)); break;
                }
            }
        }

        private static DateTime Date(string text)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date
                : throw new Failure(HttpStatusCode.BadRequest, $"Invalid date '{text}'.");
        }

        private static Regex Wildcard(string pattern)
        {
            return new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
