// Stand-in for the Salesforce REST API (v62.0) on http://127.0.0.1:{port}/: the OAuth2 client-credentials token
// endpoint, sobjects (list, describe, create, read, update, delete), SOQL query, the Tooling API's LookupFilter query and
// limits. Object schemas, records and lookup filters are kept in memory (Load takes a seed file); every data call needs
// a token the server issued, counts against DailyApiRequests, and errors come back as Salesforce's list of
// {message, errorCode}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Salesforce.Stub
{
    public class SalesforceServer : IDisposable
    {
        /// <summary>
        /// Only this API version is answered; any other version path gets NOT_FOUND, whereas
        /// Salesforce serves many versions side by side.
        /// </summary>
        public const string ApiPath = "/services/data/v62.0/";
        private const int DailyApiRequestsMax = 15000;
        private const int DataStorageMbMax = 5;

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, JObject> _objects = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<JObject>> _records = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<JObject> _lookupFilters = new List<JObject>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly string _clientId, _clientSecret;
        private int _apiRequests, _nextId = 1;

        public SalesforceServer(string clientId = "stand-in-key", string clientSecret = "stand-in-secret")
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public int Port { get; private set; }

        /// <summary>The value for the Server URL setting.</summary>
        public string Url => $"http://127.0.0.1:{Port}/";

        /// <summary>Port 0 picks a free one.</summary>
        public SalesforceServer Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        /// <summary>
        /// Loads {"objects": [describe, ...], "records": {"Type": [{...}]}, "lookupFilters": {"Type.Field": {"active":..,
        /// "booleanFilter":.., "filterItems": [...]}}}. Each object gets Id, CreatedDate and LastModifiedDate fields; a
        /// field's flags default to what a plain custom field has.
        /// </summary>
        public void Load(string json)
        {
            var seed = Json(json);
            foreach (JObject obj in seed["objects"] ?? new JArray()) AddObject(obj);
            foreach (var type in ((JObject)seed["records"])?.Properties() ?? Enumerable.Empty<JProperty>())
                foreach (JObject record in type.Value) Insert(type.Name, record, checkAccess: false);
            foreach (var filter in ((JObject)seed["lookupFilters"])?.Properties() ?? Enumerable.Empty<JProperty>())
                lock (_lookupFilters)
                    _lookupFilters.Add(new JObject { ["SourceFieldDefinitionId"] = filter.Name, ["Active"] = filter.Value["active"], ["Metadata"] = filter.Value });
        }

        public void AddObject(JObject obj)
        {
            obj = (JObject)obj.DeepClone();
            var name = (string)obj["name"];
            var fields = new JArray(
                new JObject { ["name"] = "Id", ["label"] = obj["label"] + " ID", ["type"] = "id", ["nillable"] = false, ["createable"] = false, ["updateable"] = false });
            foreach (var f in obj["fields"] ?? new JArray()) fields.Add(f);
            fields.Add(new JObject { ["name"] = "CreatedDate", ["label"] = "Created Date", ["type"] = "datetime", ["nillable"] = false, ["createable"] = false, ["updateable"] = false, ["defaultedOnCreate"] = true });
            fields.Add(new JObject { ["name"] = "LastModifiedDate", ["label"] = "Last Modified Date", ["type"] = "datetime", ["nillable"] = false, ["createable"] = false, ["updateable"] = false, ["defaultedOnCreate"] = true });
            foreach (JObject f in fields)
            {
                var type = (string)f["type"];
                foreach (var flag in new[] { "filterable", "sortable", "nillable", "createable", "updateable" }) if (f[flag] == null) f[flag] = flag != "sortable" || type != "textarea";
                foreach (var flag in new[] { "calculated", "defaultedOnCreate", "externalId", "nameField", "unique" }) if (f[flag] == null) f[flag] = false;
                if (f["referenceTo"] == null) f["referenceTo"] = new JArray();
            }
            obj["fields"] = fields;
            foreach (var flag in new[] { "createable", "deletable", "queryable", "updateable", "retrieveable" }) if (obj[flag] == null) obj[flag] = true;
            if (obj["keyPrefix"] == null) obj["keyPrefix"] = name.Substring(0, Math.Min(3, name.Length)).ToUpperInvariant();
            lock (_records)
            {
                _objects[name] = obj;
                if (!_records.ContainsKey(name)) _records[name] = new List<JObject>();
            }
        }

        /// <summary>Adds a record as a create would and returns its id.</summary>
        public string Insert(string type, JObject values, bool checkAccess = true)
        {
            lock (_records)
            {
                var obj = Describe(type);
                var record = new JObject();
                foreach (var p in values.Properties()) record[Field(obj, p.Name, checkAccess ? "createable" : null)] = Normalize(obj, p.Name, p.Value);
                var missing = obj["fields"].FirstOrDefault(f => (bool)f["createable"] && !(bool)f["nillable"] && !(bool)f["defaultedOnCreate"]
                                                                && (string)f["type"] != "boolean" && IsNull(record[(string)f["name"]]));
                if (missing != null) throw new ApiError(400, "REQUIRED_FIELD_MISSING", $"Required fields are missing: [{missing["name"]}]");
                var now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'+0000'", CultureInfo.InvariantCulture);
                // The id always ends in AAA here, while Salesforce derives those three characters
                // from the case of the first fifteen; lookups here also need the exact
                // 18-character id, where Salesforce accepts the 15-character form too.
                record["Id"] = obj["keyPrefix"] + (_nextId++).ToString("D12", CultureInfo.InvariantCulture) + "AAA";
                record["CreatedDate"] = record["LastModifiedDate"] = now;
                _records[(string)obj["name"]].Add(record);
                return (string)record["Id"];
            }
        }

        /// <summary>A copy of the record, or null.</summary>
        public JObject Find(string type, string id)
        {
            lock (_records) return (JObject)_records[(string)Describe(type)["name"]].FirstOrDefault(r => (string)r["Id"] == id)?.DeepClone();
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
            JToken body;
            // Any format, JSON, cast or argument error comes back as MALFORMED_QUERY, including a
            // body on create or update that cannot be parsed; Salesforce answers such a body with
            // JSON_PARSER_ERROR.
            try
            {
                string content;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) content = reader.ReadToEnd();
                (status, body) = Handle(context.Request.HttpMethod, context.Request.Url, context.Request.Headers["Authorization"], content);
            }
            catch (ApiError e)
            {
                (status, body) = (e.Status, e.Code == null ? e.Body : new JArray(new JObject { ["message"] = e.Message, ["errorCode"] = e.Code }));
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is InvalidCastException || e is ArgumentException)
            {
                (status, body) = (400, new JArray(new JObject { ["message"] = e.Message, ["errorCode"] = "MALFORMED_QUERY" }));
            }
            try
            {
                context.Response.StatusCode = status;
                if (body != null)
                {
                    var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                    context.Response.ContentType = "application/json;charset=UTF-8";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
            catch (HttpListenerException) { }
        }

        private (int, JToken) Handle(string method, Uri url, string authorization, string content)
        {
            var path = url.AbsolutePath;
            if (path == "/services/oauth2/token" && method == "POST") return Token(HttpUtility.ParseQueryString(content));

            // Issued tokens stay valid until the server stops, whereas Salesforce sessions expire.
            lock (_tokens)
                if (authorization == null || !authorization.StartsWith("Bearer ") || !_tokens.Contains(authorization.Substring(7)))
                    throw new ApiError(401, "INVALID_SESSION_ID", "Session expired or invalid");
            Interlocked.Increment(ref _apiRequests);

            if (!path.StartsWith(ApiPath)) throw new ApiError(404, "NOT_FOUND", "The requested resource does not exist");
            var parts = path.Substring(ApiPath.Length).TrimEnd('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var q = HttpUtility.ParseQueryString(url.Query)["q"];
            switch (method + " " + string.Join("/", parts.Take(parts[0] == "sobjects" ? Math.Min(parts.Length, 1) : parts.Length)))
            {
                case "GET limits": return (200, Limits());
                case "GET query": return (200, Query(q, tooling: false));
                case "GET tooling/query": return (200, Query(q, tooling: true));
                case "GET sobjects" when parts.Length == 1:
                    lock (_records) return (200, new JObject { ["sobjects"] = new JArray(_objects.Values.Select(o => new JObject(o.Properties().Where(p => p.Name != "fields")))) });
                case "GET sobjects" when parts.Length == 3 && parts[2] == "describe":
                    lock (_records) return (200, Describe(parts[1]).DeepClone());
                case "POST sobjects" when parts.Length == 2:
                    var id = Insert(parts[1], Json(content));
                    return (201, new JObject { ["id"] = id, ["success"] = true, ["errors"] = new JArray() });
                case "GET sobjects" when parts.Length == 3:
                    return (200, Find(parts[1], parts[2]) ?? throw NotFound());
                case "PATCH sobjects" when parts.Length == 3:
                    Update(parts[1], parts[2], Json(content));
                    return (204, null);
                case "DELETE sobjects" when parts.Length == 3:
                    lock (_records)
                        if (_records[(string)Describe(parts[1])["name"]].RemoveAll(r => (string)r["Id"] == parts[2]) == 0) throw NotFound();
                    return (204, null);
                // GET sobjects/Type with nothing after it ends here as NOT_FOUND; Salesforce
                // answers it with the object's basic description and recent items.
                default: throw new ApiError(404, "NOT_FOUND", "The requested resource does not exist");
            }
        }

        private (int, JToken) Token(System.Collections.Specialized.NameValueCollection form)
        {
            if (form["grant_type"] != "client_credentials")
                throw new ApiError(400, null, null) { Body = new JObject { ["error"] = "unsupported_grant_type", ["error_description"] = "grant type not supported" } };
            if (form["client_id"] != _clientId || form["client_secret"] != _clientSecret)
                throw new ApiError(400, null, null) { Body = new JObject { ["error"] = "invalid_client", ["error_description"] = "invalid client credentials" } };
            var token = Guid.NewGuid().ToString("N");
            lock (_tokens) _tokens.Add(token);
            var issuedAt = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // Salesforce's token response also carries id, signature and scope, which this one
            // leaves out.
            return (200, new JObject
            {
                ["access_token"] = token, ["instance_url"] = Url.TrimEnd('/'), ["token_type"] = "Bearer",
                ["issued_at"] = issuedAt.ToString(CultureInfo.InvariantCulture)
            });
        }

        /// <summary>
        /// Only DailyApiRequests and DataStorageMB change here; the other limits always report
        /// their maximum as remaining, and Salesforce lists many more limits.
        /// </summary>
        private JObject Limits()
        {
            int records;
            lock (_records) records = _records.Values.Sum(r => r.Count);
            // Salesforce counts 2 KB of data storage for most records.
            JObject Limit(int max, int remaining) => new JObject { ["Max"] = max, ["Remaining"] = remaining };
            return new JObject
            {
                ["DailyApiRequests"] = Limit(DailyApiRequestsMax, DailyApiRequestsMax - _apiRequests),
                ["DailyAsyncApexExecutions"] = Limit(250000, 250000),
                ["DailyBulkApiBatches"] = Limit(15000, 15000),
                ["DataStorageMB"] = Limit(DataStorageMbMax, DataStorageMbMax - (records * 2 + 1023) / 1024)
            };
        }

        private JObject Query(string soql, bool tooling)
        {
            if (string.IsNullOrEmpty(soql)) throw new ApiError(400, "MALFORMED_QUERY", "A query is required");
            var query = Soql.Parse(soql);
            JObject obj;
            List<JObject> source;
            lock (_records)
            lock (_lookupFilters)
            {
                if (tooling && query.From == "LookupFilter")
                {
                    obj = new JObject { ["name"] = "LookupFilter", ["fields"] = new JArray(
                        new JObject { ["name"] = "SourceFieldDefinitionId", ["type"] = "string" },
                        new JObject { ["name"] = "Active", ["type"] = "boolean" },
                        new JObject { ["name"] = "Metadata", ["type"] = "complexvalue" }) };
                    source = _lookupFilters.ToList();
                }
                else if (!tooling)
                {
                    obj = Describe(query.From);
                    source = _records[(string)obj["name"]].ToList();
                }
                else throw new ApiError(400, "INVALID_TYPE", $"sObject type '{query.From}' is not supported.");
            }

            string TypeOf(string field) => (string)obj["fields"].First(f => (string)f["name"] == Field(obj, field, null))["type"];
            (JToken, string) Value(JObject r, string field) => (r[Field(obj, field, null)], TypeOf(field));
            IEnumerable<JObject> rows = source.Where(r => query.Where(field => Value(r, field)));
            foreach (var (field, desc) in Enumerable.Reverse(query.OrderBy))
            {
                var f = Field(obj, field, "sortable");
                var comparer = Comparer<JObject>.Create((a, b) => IsNull(a[f]) ? (IsNull(b[f]) ? 0 : -1) : IsNull(b[f]) ? 1 : Soql.Compare(a[f], (string)b[f], TypeOf(f)));
                rows = desc ? rows.OrderByDescending(r => r, comparer) : rows.OrderBy(r => r, comparer);
            }
            var list = rows.ToList();
            if (query.Limit.HasValue) list = list.Take(query.Limit.Value).ToList();
            var selected = query.Fields.Select(f => Field(obj, f, null)).ToList();
            // Every result comes back in one page with done set to true; Salesforce splits large
            // results and gives a nextRecordsUrl for the rest.
            return new JObject
            {
                ["totalSize"] = list.Count, ["done"] = true,
                ["records"] = query.Count ? new JArray() : new JArray(list.Select(r =>
                {
                    var row = new JObject { ["attributes"] = new JObject { ["type"] = obj["name"], ["url"] = $"{ApiPath}sobjects/{obj["name"]}/{r["Id"]}" } };
                    foreach (var f in selected) row[f] = r[f]?.DeepClone() ?? JValue.CreateNull();
                    return row;
                }))
            };
        }

        private void Update(string type, string id, JObject values)
        {
            lock (_records)
            {
                var obj = Describe(type);
                var record = _records[(string)obj["name"]].FirstOrDefault(r => (string)r["Id"] == id) ?? throw NotFound();
                var changes = values.Properties().ToDictionary(p => Field(obj, p.Name, "updateable"), p => Normalize(obj, p.Name, p.Value));
                var cleared = changes.Keys.FirstOrDefault(f => IsNull(changes[f]) && !(bool)obj["fields"].First(x => (string)x["name"] == f)["nillable"]);
                if (cleared != null) throw new ApiError(400, "REQUIRED_FIELD_MISSING", $"Required fields are missing: [{cleared}]");
                foreach (var change in changes) record[change.Key] = change.Value;
                record["LastModifiedDate"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'+0000'", CultureInfo.InvariantCulture);
            }
        }

        private JObject Describe(string type) =>
            _objects.TryGetValue(type, out var obj) ? obj : throw new ApiError(404, "NOT_FOUND", $"The requested resource does not exist: sObject type '{type}' is not supported.");

        /// <summary>The field's own spelling; with a flag, the field must carry it (e.g. createable).</summary>
        private static string Field(JObject obj, string name, string flag)
        {
            var field = obj["fields"].FirstOrDefault(f => string.Equals((string)f["name"], name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new ApiError(400, "INVALID_FIELD", $"No such column '{name}' on sobject of type {obj["name"]}");
            if (flag != null && !(bool)field[flag])
                throw new ApiError(400, flag == "sortable" ? "INVALID_FIELD" : "INVALID_FIELD_FOR_INSERT_UPDATE", $"Field {field["name"]} is not {flag}");
            return (string)field["name"];
        }

        /// <summary>Dates and times are kept as Salesforce writes them (UTC, "+0000"); a reference must name a record.</summary>
        private JToken Normalize(JObject obj, string name, JToken value)
        {
            if (IsNull(value)) return JValue.CreateNull();
            var field = obj["fields"].First(f => (string)f["name"] == Field(obj, name, null));
            switch ((string)field["type"])
            {
                case "datetime":
                    return Soql.ParseDateTime((string)value).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'+0000'", CultureInfo.InvariantCulture);
                case "reference":
                    if (!field["referenceTo"].Any(t => _records.TryGetValue((string)t, out var rs) && rs.Any(r => (string)r["Id"] == (string)value)))
                        throw new ApiError(400, "INVALID_CROSS_REFERENCE_KEY", $"invalid cross reference id: {value}");
                    return value;
                default: return value;
            }
        }

        /// <summary>Dates stay the strings they were sent as.</summary>
        private static JObject Json(string text) =>
            JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        private static bool IsNull(JToken value) => value == null || value.Type == JTokenType.Null || (value.Type == JTokenType.String && (string)value == string.Empty);

        private static ApiError NotFound() => new ApiError(404, "NOT_FOUND", "The requested resource does not exist");

        private class ApiError : Exception
        {
            public ApiError(int status, string code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }

            public int Status { get; }
            public string Code { get; }
            public JToken Body { get; set; }
        }
    }
}
