// Stand-in for the ServiceDesk Plus REST API v3 and its OAuth token endpoint, in memory over HTTP on
// 127.0.0.1. Records live in collections keyed by their path ("requests", "requests/5/notes",
// "categories/1/subcategories/2/items"): GET lists them with list_info paging, sorting and
// search_criteria (from the input_data query parameter), POST adds one from the input_data form
// field, GET/PUT/DELETE on "{collection}/{id}" read, merge or remove one. Reference fields given by
// name or id are resolved against the top-level collection of that name. Every API call needs an
// access token that POST /oauth/v2/token issued ("Authorization: Zoho-oauthtoken ..."), or the
// on-premise "Authtoken" header with the configured token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceDeskPlus.Stub
{
    public sealed class ServiceDeskPlusServer : IDisposable
    {
        private readonly Dictionary<string, List<JObject>> _collections = new Dictionary<string, List<JObject>>();
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        private readonly object _sync = new object();
        private HttpListener _listener;
        private long _nextId = 1000;

        public ServiceDeskPlusServer(string clientId, string clientSecret, string refreshToken)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RefreshToken = refreshToken;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }

        public string RefreshToken { get; }

        /// <summary>The on-premise technician key, accepted in the Authtoken header.</summary>
        public string AuthToken { get; set; } = "stand-in-authtoken";

        public string Url { get; private set; }

        /// <summary>Adds an authorization code that POST /oauth/v2/token exchanges for the refresh token.</summary>
        public void AddAuthorizationCode(string code) => _codes[code] = RefreshToken;

        /// <summary>Seed: an object whose keys are collection paths and whose values are arrays of records.</summary>
        public void Load(string json)
        {
            lock (_sync)
            {
                foreach (var property in JObject.Parse(json).Properties())
                {
                    var records = Collection(property.Name);
                    foreach (var record in property.Value.Children<JObject>())
                    {
                        if (record["id"] == null)
                        {
                            record["id"] = NextId();
                        }
                        records.Add(record);
                        _nextId = Math.Max(_nextId, (long.TryParse((string)record["id"], out var id) ? id : 0) + 1);
                    }
                }
            }
        }

        /// <summary>The records of a collection, as the stand-in holds them (for tests' checks).</summary>
        public IList<JObject> Records(string path)
        {
            lock (_sync)
            {
                return Collection(path).Select(x => (JObject)x.DeepClone()).ToList();
            }
        }

        public void Start(int port)
        {
            Url = $"http://127.0.0.1:{port}";
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            try
            {
                _listener?.Stop();
                _listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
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
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status;
            JObject body;
            try
            {
                var request = context.Request;
                var form = request.HasEntityBody
                    ? HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd())
                    : new System.Collections.Specialized.NameValueCollection();
                var path = request.Url.AbsolutePath.Trim('/');
                lock (_sync)
                {
                    if (path == "oauth/v2/token" && request.HttpMethod == "POST")
                    {
                        (status, body) = Token(form);
                    }
                    else if (path.StartsWith("api/v3/", StringComparison.Ordinal))
                    {
                        (status, body) = IsAuthorized(request)
                            ? Api(request.HttpMethod, path.Substring(7), request.QueryString["input_data"] ?? form["input_data"])
                            : Failed(401, 4001, "Authentication failed");
                    }
                    else
                    {
                        (status, body) = Failed(404, 4007, "Invalid URL");
                    }
                }
            }
            catch (JsonException ex)
            {
                (status, body) = Failed(400, 4005, "Invalid input_data: " + ex.Message);
            }

            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private bool IsAuthorized(HttpListenerRequest request)
        {
            var authorization = request.Headers["Authorization"] ?? string.Empty;
            const string scheme = "Zoho-oauthtoken ";
            return (authorization.StartsWith(scheme, StringComparison.Ordinal) && _accessTokens.Contains(authorization.Substring(scheme.Length)))
                   || request.Headers["Authtoken"] == AuthToken;
        }

        private (int, JObject) Token(System.Collections.Specialized.NameValueCollection form)
        {
            if (form["client_id"] != ClientId || form["client_secret"] != ClientSecret)
            {
                return (400, new JObject { ["error"] = "invalid_client" });
            }

            string refreshToken;
            switch (form["grant_type"])
            {
                case "refresh_token" when form["refresh_token"] == RefreshToken:
                    refreshToken = null;
                    break;
                case "authorization_code" when form["code"] != null && _codes.TryGetValue(form["code"], out refreshToken):
                    _codes.Remove(form["code"]);
                    break;
                default:
                    return (400, new JObject { ["error"] = "invalid_code" });
            }

            var accessToken = Guid.NewGuid().ToString("N");
            // Access tokens issued here never expire, although expires_in reports 3600 seconds.
            // Zoho's own access tokens stop working after that hour.
            _accessTokens.Add(accessToken);
            var result = new JObject { ["access_token"] = accessToken, ["token_type"] = "Bearer", ["expires_in"] = 3600 };
            if (refreshToken != null)
            {
                result["refresh_token"] = refreshToken;
            }
            return (200, result);
        }

        private (int, JObject) Api(string method, string path, string inputData)
        {
            var segments = path.Split('/');
            var input = string.IsNullOrEmpty(inputData) ? new JObject() : JObject.Parse(inputData);
            if (segments.Length % 2 == 1)
            {
                var name = segments[segments.Length - 1];
                if (!ParentExists(segments))
                {
                    return Failed(404, 4007, "Invalid URL");
                }
                switch (method)
                {
                    case "GET":
                        return List(path, name, (JObject)input["list_info"] ?? new JObject());
                    case "POST":
                        return Add(path, segments, (JObject)input[Singular(name)]);
                }
            }
            else
            {
                var collectionPath = string.Join("/", segments.Take(segments.Length - 1));
                var name = segments[segments.Length - 2];
                var record = _collections.TryGetValue(collectionPath, out var records)
                    ? records.FirstOrDefault(x => (string)x["id"] == segments[segments.Length - 1])
                    : null;
                if (record == null || !ParentExists(segments.Take(segments.Length - 1).ToArray()))
                {
                    return Failed(404, 4007, "Invalid URL");
                }
                switch (method)
                {
                    case "GET":
                        return Success(Singular(name), record);
                    case "PUT":
                        var values = (JObject)input[Singular(name)];
                        if (values == null)
                        {
                            return Failed(400, 4012, $"Missing '{Singular(name)}' in input_data");
                        }
                        if (name == "requests" && values["onhold_scheduler"] is JObject)
                        {
                            // Scheduling an on-hold puts the request on hold now; change_to_status applies at scheduled_time.
                            values["status"] = new JObject { ["name"] = "On Hold" };
                        }
                        Resolve(values);
                        record.Merge(values, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                        return Success(Singular(name), record);
                    case "DELETE":
                        records.Remove(record);
                        foreach (var child in _collections.Keys.Where(x => x.StartsWith(path + "/", StringComparison.Ordinal)).ToList())
                        {
                            _collections.Remove(child);
                        }
                        return Success(null, null);
                }
            }
            return Failed(405, 4015, "Method not allowed");
        }

        private (int, JObject) List(string path, string name, JObject listInfo)
        {
            IEnumerable<JObject> records = Collection(path);
            var criteria = listInfo["search_criteria"] as JArray ?? new JArray(listInfo["search_criteria"] ?? new JArray());
            var matched = new List<JObject>();
            foreach (var record in records)
            {
                bool? result = null;
                foreach (JObject criterion in criteria.Where(x => x is JObject))
                {
                    var match = Matches(record, criterion);
                    result = result == null ? match
                        : string.Equals((string)criterion["logical_operator"], "or", StringComparison.OrdinalIgnoreCase) ? result.Value || match
                        : result.Value && match;
                }
                if (result != false)
                {
                    matched.Add(record);
                }
            }

            var sortField = (string)listInfo["sort_field"];
            if (!string.IsNullOrEmpty(sortField))
            {
                matched.Sort((a, b) => Compare(Value(a, sortField), Value(b, sortField)));
                if (string.Equals((string)listInfo["sort_order"], "desc", StringComparison.OrdinalIgnoreCase))
                {
                    matched.Reverse();
                }
            }

            var start = Math.Max(1, (int?)listInfo["start_index"] ?? 1);
            var rowCount = Math.Max(1, (int?)listInfo["row_count"] ?? 10);
            var page = matched.Skip(start - 1).Take(rowCount).ToList();
            var response = Success(name, new JArray(page));
            response.Item2["list_info"] = new JObject
            {
                ["has_more_rows"] = start - 1 + page.Count < matched.Count,
                ["start_index"] = start,
                ["row_count"] = page.Count,
                ["sort_field"] = sortField
            };
            return response;
        }

        private (int, JObject) Add(string path, string[] segments, JObject values)
        {
            var name = segments[segments.Length - 1];
            if (values == null)
            {
                return Failed(400, 4012, $"Missing '{Singular(name)}' in input_data");
            }
            Resolve(values);
            values["id"] = NextId();
            if (name == "requests")
            {
                values["display_id"] = values["id"];
                if (values["status"] == null)
                {
                    values["status"] = new JObject { ["name"] = "Open" };
                    Resolve(values);
                }
            }
            if (segments.Length >= 3)
            {
                // A child record names its parent, as "request" for a note or "task" for a task's worklog.
                values[Singular(segments[segments.Length - 3]).Replace("request_", string.Empty)] = new JObject { ["id"] = segments[segments.Length - 2] };
            }
            var now = DateTimeOffset.UtcNow;
            values["created_time"] = new JObject { ["value"] = now.ToUnixTimeMilliseconds().ToString(), ["display_value"] = now.ToString("MMM d, yyyy hh:mm tt") };
            Collection(path).Add(values);
            return (201, Success(Singular(name), values).Item2);
        }

        /// <summary>Fills a reference given by name or id ({"name": "High"}) from the top-level collection of that name.</summary>
        private void Resolve(JObject values)
        {
            foreach (var property in values.Properties().ToList())
            {
                if (!(property.Value is JObject reference) || (reference["id"] == null && reference["name"] == null))
                {
                    continue;
                }
                var collection = Plurals(property.Name).Select(x => _collections.TryGetValue(x, out var c) ? c : null).FirstOrDefault(x => x != null);
                var found = collection?.FirstOrDefault(x =>
                    (reference["id"] != null && (string)x["id"] == (string)reference["id"]) ||
                    (reference["id"] == null && string.Equals((string)x["name"], (string)reference["name"], StringComparison.OrdinalIgnoreCase)));
                if (found != null)
                {
                    var copy = new JObject { ["id"] = found["id"], ["name"] = found["name"] };
                    if (found["email_id"] != null)
                    {
                        copy["email_id"] = found["email_id"];
                    }
                    property.Value = copy;
                }
            }
        }

        private static IEnumerable<string> Plurals(string field)
        {
            switch (field)
            {
                case "requester":
                case "created_by":
                case "department_head":
                    return new[] { "users" };
                case "owner":
                case "marked_technician":
                case "held_by":
                    return new[] { "technicians", "users" };
                case "change_to_status":
                    return new[] { "statuses" };
            }
            return new[] { field + "s", field + "es", field.EndsWith("y") ? field.Substring(0, field.Length - 1) + "ies" : field };
        }

        private static bool Matches(JObject record, JObject criterion)
        {
            var actual = Value(record, (string)criterion["field"]);
            var values = (criterion["values"] as JArray)?.Select(x => x.Type == JTokenType.Null ? null : x.ToString()).ToList() ?? new List<string>();
            var condition = ((string)criterion["condition"] ?? "is").ToLowerInvariant();
            if (values.Count == 0)
            {
                values.Add(null);
            }
            return values.Any(expected =>
            {
                var comparison = Compare(actual, expected);
                var text = actual ?? string.Empty;
                var part = expected ?? string.Empty;
                switch (condition)
                {
                    case "is": return comparison == 0;
                    case "is not": return comparison != 0;
                    case "lesser than": return comparison < 0;
                    case "greater than": return comparison > 0;
                    case "lesser or equal": return comparison <= 0;
                    case "greater or equal": return comparison >= 0;
                    case "starts with": return text.StartsWith(part, StringComparison.OrdinalIgnoreCase);
                    case "ends with": return text.EndsWith(part, StringComparison.OrdinalIgnoreCase);
                    case "contains": return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
                    case "does not contain": return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) < 0;
                    default: return false;
                }
            });
        }

        /// <summary>The text of a field, following a dotted path such as "status.name"; a reference without a sub-field reads as its name.</summary>
        private static string Value(JObject record, string field)
        {
            JToken token = record;
            foreach (var part in (field ?? string.Empty).Split('.'))
            {
                token = (token as JObject)?[part];
            }
            if (token is JObject reference)
            {
                token = reference["name"] ?? reference["value"] ?? reference["id"];
            }
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        private static int Compare(string a, string b)
        {
            if (double.TryParse(a, out var x) && double.TryParse(b, out var y))
            {
                return x.CompareTo(y);
            }
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private bool ParentExists(string[] segments)
        {
            for (var i = 2; i < segments.Length; i += 2)
            {
                var collection = string.Join("/", segments.Take(i - 1));
                if (!_collections.TryGetValue(collection, out var records) || records.All(x => (string)x["id"] != segments[i - 1]))
                {
                    return false;
                }
            }
            return true;
        }

        private List<JObject> Collection(string path)
        {
            if (!_collections.TryGetValue(path, out var records))
            {
                _collections[path] = records = new List<JObject>();
            }
            return records;
        }

        private string NextId() => (_nextId++).ToString();

        private static string Singular(string plural)
        {
            switch (plural)
            {
                case "notes": return "request_note";
                case "statuses": return "status";
                case "approval_statuses": return "approval_status";
            }
            if (plural.EndsWith("ies", StringComparison.Ordinal))
            {
                return plural.Substring(0, plural.Length - 3) + "y";
            }
            return plural.EndsWith("s", StringComparison.Ordinal) ? plural.Substring(0, plural.Length - 1) : plural;
        }

        private static (int, JObject) Success(string name, JToken value)
        {
            var body = new JObject { ["response_status"] = new JObject { ["status_code"] = 2000, ["status"] = "success" } };
            if (name != null)
            {
                body[name] = value;
            }
            return (200, body);
        }

        private static (int, JObject) Failed(int httpStatus, int code, string message)
        {
            return (httpStatus, new JObject
            {
                ["response_status"] = new JObject
                {
                    ["status_code"] = 4000,
                    ["status"] = "failed",
                    ["messages"] = new JArray(new JObject { ["status_code"] = code, ["type"] = "failed", ["message"] = message })
                }
            });
        }
    }
}
