// Stand-in for the Autotask REST API (http://{host}/ATServicesRest/v1.0/...), kept in memory. Each request must carry
// the ApiIntegrationCode, UserName and Secret headers it was started with. It answers entity information (the entity,
// its fields and user-defined fields), create (POST), update (PATCH with the id in the body), get and delete by id, and
// queries (POST {entity}/query with filters and maxRecords, paged through pageDetails.nextPageUrl). Beyond RequestLimit
// requests in one Window it answers 429, as the API does when its request threshold is passed.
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

namespace Autotask.Server
{
    public class AutotaskServer : IDisposable
    {
        private const string Root = "/ATServicesRest/v1.0/";
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, EntitySet> _entities = new Dictionary<string, EntitySet>(StringComparer.OrdinalIgnoreCase);
        private readonly string _code, _user, _secret;
        private readonly object _lock = new object();
        private long _nextId = 1;
        private DateTime _windowStart = DateTime.UtcNow;
        private int _windowCount;

        private class EntitySet
        {
            public JObject Info;
            public JArray Fields, UserDefinedFields;
            public readonly SortedDictionary<long, JObject> Records = new SortedDictionary<long, JObject>();
        }

        private class HttpError : Exception
        {
            public readonly int Status;
            public HttpError(int status, string message) : base(message) { Status = status; }
        }

        public AutotaskServer(string integrationCode, string userName, string secret, int port = 0)
        {
            _code = integrationCode;
            _user = userName;
            _secret = secret;
            Port = port != 0 ? port : FreePort();
            _listener.Prefixes.Add(Url);
        }

        public int Port { get; }

        /// <summary>The value for the pack's Server URL setting.</summary>
        public string Url => $"http://127.0.0.1:{Port}/";

        /// <summary>Records returned on one page of a query when the query asks for no fewer.</summary>
        public int PageSize { get; set; } = 500;

        /// <summary>Requests allowed in one Window; 0 lets every request through.</summary>
        public int RequestLimit { get; set; }
        public TimeSpan Window { get; set; } = TimeSpan.FromSeconds(1);

        public AutotaskServer Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        /// <summary>Loads entities, their fields and records: {"entities": [{"name", "endpoint", "can*", "fields",
        /// "userDefinedFields", "records"}]}.</summary>
        public void Load(string json)
        {
            lock (_lock)
            {
                foreach (JObject entity in Parse(json)["entities"])
                {
                    var set = new EntitySet
                    {
                        Info = new JObject(entity.Properties().Where(p => p.Value.Type != JTokenType.Array)),
                        Fields = (JArray)entity["fields"] ?? new JArray(),
                        UserDefinedFields = (JArray)entity["userDefinedFields"] ?? new JArray()
                    };
                    foreach (JObject record in (JArray)entity["records"] ?? new JArray()) Store(set, record);
                    _entities[(string)entity["endpoint"]] = set;
                }
            }
        }

        /// <summary>A record as stored, or null.</summary>
        public JObject Record(string endpoint, long id)
        {
            lock (_lock) return _entities[endpoint].Records.TryGetValue(id, out var record) ? (JObject)record.DeepClone() : null;
        }

        private void Store(EntitySet set, JObject record)
        {
            var id = (long)record["id"];
            var udfs = (JArray)record["userDefinedFields"] ?? new JArray();
            record["userDefinedFields"] = new JArray(set.UserDefinedFields.Select(f => new JObject
            {
                ["name"] = f["name"],
                ["value"] = udfs.FirstOrDefault(u => (string)u["name"] == (string)f["name"])?["value"] ?? JValue.CreateNull()
            }));
            set.Records[id] = record;
            _nextId = Math.Max(_nextId, id + 1);
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        private void Accept()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            JToken answer;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                lock (_lock) answer = Answer(context.Request, body.Length == 0 ? null : Parse(body));
            }
            catch (HttpError e)
            {
                status = e.Status;
                answer = new JObject { ["errors"] = new JArray(e.Message) };
            }
            catch (Exception e)
            {
                status = 500;
                answer = new JObject { ["errors"] = new JArray(e.Message) };
            }
            var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JToken Answer(HttpListenerRequest request, JToken body)
        {
            if (RequestLimit > 0)
            {
                if (DateTime.UtcNow - _windowStart >= Window) { _windowStart = DateTime.UtcNow; _windowCount = 0; }
                if (++_windowCount > RequestLimit) throw new HttpError(429, "The request threshold has been exceeded.");
            }
            if (request.Headers["ApiIntegrationCode"] != _code || request.Headers["UserName"] != _user || request.Headers["Secret"] != _secret)
                throw new HttpError(401, "The integration code, user name or secret is not valid.");

            var path = request.Url.AbsolutePath;
            if (!path.StartsWith(Root, StringComparison.OrdinalIgnoreCase)) throw new HttpError(404, "No such resource: " + path);
            var segments = path.Substring(Root.Length).Trim('/').Split('/');
            if (!_entities.TryGetValue(segments[0], out var set)) throw new HttpError(404, "No such entity: " + segments[0]);
            var route = request.HttpMethod + " " + string.Join("/", segments.Skip(1).Select(s => long.TryParse(s, out _) ? "{id}" : s));

            switch (route)
            {
                case "GET entityInformation":
                    return new JObject { ["entity"] = set.Info };
                case "GET entityInformation/fields":
                    return new JObject { ["fields"] = set.Fields };
                case "GET entityInformation/userDefinedFields":
                    return new JObject { ["fields"] = set.UserDefinedFields };
                case "POST ":
                    return Create(set, (JObject)body);
                case "PATCH ":
                    return Update(set, (JObject)body);
                case "GET {id}":
                    return new JObject { ["item"] = Find(set, long.Parse(segments[1])) };
                case "DELETE {id}":
                    Allowed(set, "canDelete");
                    var id = long.Parse(segments[1]);
                    Find(set, id);
                    set.Records.Remove(id);
                    return new JObject { ["itemId"] = id };
                case "POST query":
                    return Query(set, (JObject)body, request.Url);
                default:
                    throw new HttpError(405, $"{request.HttpMethod} is not allowed on {path}.");
            }
        }

        private static void Allowed(EntitySet set, string action)
        {
            if (!(bool?)set.Info[action] ?? false) throw new HttpError(405, $"{set.Info["name"]}: {action} is false.");
        }

        private static JObject Find(EntitySet set, long id) =>
            set.Records.TryGetValue(id, out var record) ? record : throw new HttpError(404, $"{set.Info["name"]} {id} does not exist.");

        private JObject Create(EntitySet set, JObject body)
        {
            Allowed(set, "canCreate");
            foreach (var field in set.Fields.Concat(set.UserDefinedFields).Where(f => (bool?)f["isRequired"] == true && (string)f["name"] != "id"))
            {
                var value = set.UserDefinedFields.Contains(field)
                    ? ((JArray)body["userDefinedFields"])?.FirstOrDefault(u => (string)u["name"] == (string)field["name"])?["value"]
                    : body[(string)field["name"]];
                if (value == null || value.Type == JTokenType.Null) throw new HttpError(500, $"Missing required field: {field["name"]}.");
            }
            body["id"] = _nextId;
            Store(set, body);
            return new JObject { ["itemId"] = body["id"] };
        }

        private static JObject Update(EntitySet set, JObject body)
        {
            Allowed(set, "canUpdate");
            var record = Find(set, (long)body["id"]);
            foreach (var property in body.Properties().Where(p => p.Name != "userDefinedFields")) record[property.Name] = property.Value;
            foreach (var udf in (JArray)body["userDefinedFields"] ?? new JArray())
            {
                var stored = record["userDefinedFields"].FirstOrDefault(u => (string)u["name"] == (string)udf["name"])
                             ?? throw new HttpError(500, $"No such user-defined field: {udf["name"]}.");
                stored["value"] = udf["value"];
            }
            return new JObject { ["itemId"] = record["id"] };
        }

        private JObject Query(EntitySet set, JObject body, Uri url)
        {
            Allowed(set, "canQuery");
            var filters = ((JArray)body?["filter"])?.Cast<JObject>().ToList();
            if (filters == null || filters.Count == 0) throw new HttpError(500, "A query needs at least one filter.");
            var matches = set.Records.Values.Where(r => filters.All(f => Matches(r, f))).ToList();
            var size = Math.Min((int?)body["maxRecords"] ?? PageSize, PageSize);
            var page = int.TryParse(System.Web.HttpUtility.ParseQueryString(url.Query)["page"], out var p) ? p : 1;
            var items = matches.Skip((page - 1) * size).Take(size).ToList();
            string PageUrl(int n) => $"{Url}{url.AbsolutePath.TrimStart('/')}?page={n}";
            return new JObject
            {
                ["items"] = new JArray(items),
                ["pageDetails"] = new JObject
                {
                    ["count"] = items.Count,
                    ["requestCount"] = size,
                    ["prevPageUrl"] = page > 1 ? PageUrl(page - 1) : null,
                    ["nextPageUrl"] = page * size < matches.Count ? PageUrl(page + 1) : null
                }
            };
        }

        private static bool Matches(JObject record, JObject filter)
        {
            var name = (string)filter["field"];
            var actual = (bool?)filter["udf"] == true
                ? record["userDefinedFields"].FirstOrDefault(u => string.Equals((string)u["name"], name, StringComparison.OrdinalIgnoreCase))?["value"]
                : record.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
            var left = Text(actual);
            var right = Text(filter["value"]);
            var op = (string)filter["op"];
            switch (op)
            {
                case "eq": return Compare(left, right) == 0;
                case "noteq": return Compare(left, right) != 0;
                case "lt": return left != null && right != null && Compare(left, right) < 0;
                case "gt": return left != null && right != null && Compare(left, right) > 0;
                case "lte": return left != null && right != null && Compare(left, right) <= 0;
                case "gte": return left != null && right != null && Compare(left, right) >= 0;
                case "contains": return left != null && left.IndexOf(right ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
                case "notContains": return left == null || left.IndexOf(right ?? "", StringComparison.OrdinalIgnoreCase) < 0;
                case "beginsWith": return left != null && left.StartsWith(right ?? "", StringComparison.OrdinalIgnoreCase);
                // Only these operators are known here, so other operators get a 500 from this
                // stub. The Autotask API also takes exist, notExist, in, notIn and endsWith, and
                // "and"/"or" groups that hold nested items.
                default: throw new HttpError(500, $"Unknown filter operator: {op}.");
            }
        }

        private static string Text(JToken token) =>
            token == null || token.Type == JTokenType.Null ? null
            : token.Type == JTokenType.Boolean ? token.ToString().ToLowerInvariant()
            : Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);

        /// <summary>Numbers compare as numbers, dates as dates, other text without regard to case; null comes first.</summary>
        private static int Compare(string left, string right)
        {
            if (left == null || right == null) return (left == null ? 0 : 1) - (right == null ? 0 : 1);
            var invariant = CultureInfo.InvariantCulture;
            if (decimal.TryParse(left, NumberStyles.Float, invariant, out var l) && decimal.TryParse(right, NumberStyles.Float, invariant, out var r))
                return l.CompareTo(r);
            if (DateTime.TryParse(left, invariant, DateTimeStyles.AdjustToUniversal, out var ld) && DateTime.TryParse(right, invariant, DateTimeStyles.AdjustToUniversal, out var rd))
                return ld.CompareTo(rd);
            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
        }
    }
}
