// Stands in for the service desk REST API that part 005's SolarWindsRestClient calls: "{resource}.json" collections
// (incidents, changes, problems, solutions, users, groups, change_types, catalog_items, custom_forms, dynamic_form_rules, ...)
// read in pages with sort_by/sort_order and filters as query parameters, single records "{resource}/{id}.json" read (with
// their comments), created, updated and deleted, comments under a record, service requests under a catalog item and
// multipart attachments, with the "X-Samanage-Authorization: Bearer {token}" header.
// An in-memory HttpListener on http://127.0.0.1:{port}/. A filter parameter names a field (dots for nested ones, a
// trailing "[]" allowed) with an optional suffix: "_not", "_gt", "_gte", "_lt", "_lte"; "*" in a value is a wildcard and
// an empty value stands for no value. References given as {"email": ...} are resolved to the user or group with that
// email, custom field values by name to the custom fields of the custom forms, and request variables to their values.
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

namespace SolarWindsServiceDesk.Stub
{
    public class ServiceDeskServer
    {
        private static readonly string[] Reserved = { "layout", "page", "per_page", "sort_by", "sort_order" };

        private readonly Dictionary<string, List<JObject>> _records = new Dictionary<string, List<JObject>>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private long _nextId = 1;

        public string Token { get; }

        public ServiceDeskServer(string token = "stand-in-token")
        {
            Token = token;
        }

        /// <summary>Loads records from a JSON object of collections, e.g. {"users": [...], "change_types": [...]}.</summary>
        public void Load(string json)
        {
            foreach (var collection in Parse(json).Properties())
            {
                foreach (JObject record in collection.Value)
                {
                    Add(collection.Name, record);
                }
            }
        }

        /// <summary>Stores a record, giving it an id (unless it has one), a number and time stamps; returns the id.</summary>
        public long Add(string collection, JObject record)
        {
            lock (_lock)
            {
                var records = Records(collection);
                var id = record["id"]?.Value<long>() ?? _nextId;
                _nextId = Math.Max(_nextId, id + 1);
                var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
                record["id"] = id;
                record["number"] = record["number"] ?? (records.Count + 1).ToString(CultureInfo.InvariantCulture);
                record["created_at"] = record["created_at"] ?? now;
                record["updated_at"] = record["updated_at"] ?? now;
                records.Add(record);
                return id;
            }
        }

        public List<JObject> Records(string collection)
        {
            if (!_records.TryGetValue(collection, out var records))
            {
                _records[collection] = records = new List<JObject>();
            }
            return records;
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
                JToken body;
                var headers = new Dictionary<string, string>();
                lock (_lock)
                {
                    try
                    {
                        status = Handle(context.Request, headers, out body);
                    }
                    catch (Exception exception)
                    {
                        status = 422;
                        body = new JObject { ["error"] = exception.Message };
                    }
                }

                try
                {
                    var response = context.Response;
                    response.StatusCode = status;
                    foreach (var header in headers)
                    {
                        response.AddHeader(header.Key, header.Value);
                    }
                    var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                    response.ContentType = "application/json; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                }
                catch (Exception)
                {
                    // The caller went away; serve the next one.
                }
            }
        }

        private int Handle(HttpListenerRequest request, Dictionary<string, string> headers, out JToken body)
        {
            if (request.Headers["X-Samanage-Authorization"] != "Bearer " + Token)
            {
                body = new JObject { ["error"] = "Invalid token" };
                return 401;
            }

            var route = request.Url.AbsolutePath.Trim('/');
            var method = request.HttpMethod;
            Match match;
            body = new JObject { ["error"] = $"No route for {method} {route}" };

            if (route == "attachments.json" && method == "POST")
            {
                return Attach(request, out body);
            }
            if ((match = Regex.Match(route, @"^catalog_items/(\d+)/service_requests\.json$")).Success && method == "POST")
            {
                var catalog = Find("catalog_items", long.Parse(match.Groups[1].Value));
                if (catalog == null)
                {
                    return 404;
                }
                var values = Payload(request);
                values["catalog_item"] = new JObject { ["id"] = catalog["id"], ["name"] = catalog["name"] };
                values["is_service_request"] = true;
                body = Create("incidents", values);
                return 200;
            }
            if ((match = Regex.Match(route, @"^(\w+)/(\d+)/comments\.json$")).Success && method == "POST")
            {
                var record = Find(match.Groups[1].Value, long.Parse(match.Groups[2].Value));
                if (record == null)
                {
                    return 404;
                }
                body = AddComment(match.Groups[1].Value, record, Payload(request));
                return 200;
            }
            if ((match = Regex.Match(route, @"^(\w+)\.json$")).Success)
            {
                var collection = match.Groups[1].Value;
                if (method == "GET")
                {
                    body = List(request, collection, headers);
                    return 200;
                }
                if (method == "POST")
                {
                    body = Create(collection, Payload(request));
                    return 200;
                }
            }
            if ((match = Regex.Match(route, @"^(\w+)/(\d+)\.json$")).Success)
            {
                var collection = match.Groups[1].Value;
                var id = long.Parse(match.Groups[2].Value);
                var record = Find(collection, id);
                if (record == null)
                {
                    body = new JObject { ["error"] = $"{collection} {id} not found" };
                    return 404;
                }
                switch (method)
                {
                    case "GET":
                        body = View(record, request.QueryString["layout"] == "long");
                        return 200;
                    case "PUT":
                        Update(record, Payload(request));
                        body = View(record, true);
                        return 200;
                    case "DELETE":
                        Records(collection).Remove(record);
                        body = new JObject { ["deleted_ids"] = new JArray(id) };
                        return 200;
                }
            }
            return 404;
        }

        private JObject Find(string collection, long id)
        {
            return _records.TryGetValue(collection, out var records) ? records.FirstOrDefault(r => (long)r["id"] == id) : null;
        }

        /// <summary>The short layout leaves a record's comments out.</summary>
        private static JObject View(JObject record, bool full)
        {
            var view = (JObject)record.DeepClone();
            if (!full)
            {
                view.Remove("comments");
            }
            return view;
        }

        private JArray List(HttpListenerRequest request, string collection, Dictionary<string, string> headers)
        {
            IEnumerable<JObject> records = Records(collection);
            var query = request.QueryString;
            foreach (var key in query.AllKeys.Where(k => k != null && !Reserved.Contains(k)))
            {
                var values = query.GetValues(key);
                records = records.Where(r => Matches(r, key, values)).ToList();
            }

            var sortBy = query["sort_by"];
            if (!string.IsNullOrEmpty(sortBy))
            {
                var sorted = records.OrderBy(r => r.SelectToken(sortBy), Comparer<JToken>.Create(Compare)).ToList();
                records = string.Equals(query["sort_order"], "DESC", StringComparison.OrdinalIgnoreCase) ? sorted.AsEnumerable().Reverse() : sorted;
            }

            var all = records.ToList();
            var perPage = int.TryParse(query["per_page"], out var size) && size > 0 ? size : 25;
            var page = int.TryParse(query["page"], out var number) && number > 0 ? number : 1;
            headers["X-Current-Page"] = page.ToString(CultureInfo.InvariantCulture);
            headers["X-Per-Page"] = perPage.ToString(CultureInfo.InvariantCulture);
            headers["X-Total-Count"] = all.Count.ToString(CultureInfo.InvariantCulture);
            headers["X-Total-Pages"] = ((all.Count + perPage - 1) / perPage).ToString(CultureInfo.InvariantCulture);
            var full = query["layout"] == "long";
            return new JArray(all.Skip((page - 1) * perPage).Take(perPage).Select(r => View(r, full)));
        }

        private static bool Matches(JObject record, string key, string[] values)
        {
            var match = Regex.Match(key.Replace("[]", ""), @"^(.+?)(?:_(not|gt|gte|lt|lte))?$");
            var token = record.SelectToken(match.Groups[1].Value);
            var op = match.Groups[2].Value;
            switch (op)
            {
                case "not":
                    return values.All(v => !Equal(token, v));
                case "":
                    return values.Any(v => Equal(token, v));
                default:
                    var order = Compare(token, values[0]);
                    return token != null && token.Type != JTokenType.Null
                        && (op == "gt" ? order > 0 : op == "gte" ? order >= 0 : op == "lt" ? order < 0 : order <= 0);
            }
        }

        private static bool Equal(JToken token, string value)
        {
            var text = token?.Type == JTokenType.Boolean ? ((bool)token ? "1" : "0") : Text(token);
            if (value.Contains("*"))
            {
                return Regex.IsMatch(text, "^" + string.Join(".*", value.Split('*').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            return string.Equals(text, value == "true" ? "1" : value == "false" ? "0" : value, StringComparison.OrdinalIgnoreCase);
        }

        private static string Text(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? "" : token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }

        /// <summary>Dates compare as instants, numbers as numbers, anything else as text.</summary>
        private static int Compare(JToken left, JToken right)
        {
            string a = Text(left), b = Text(right);
            var styles = DateTimeStyles.AssumeUniversal;
            if (DateTimeOffset.TryParse(a, CultureInfo.InvariantCulture, styles, out var dateA) && DateTimeOffset.TryParse(b, CultureInfo.InvariantCulture, styles, out var dateB))
            {
                return dateA.CompareTo(dateB);
            }
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var numberA) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var numberB))
            {
                return numberA.CompareTo(numberB);
            }
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The record inside a body such as {"incident": {...}}.</summary>
        private static JObject Payload(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                var body = Parse(reader.ReadToEnd());
                return body?.Properties().FirstOrDefault()?.Value as JObject ?? throw new InvalidOperationException("The body holds no record.");
            }
        }

        private static JObject Parse(string json)
        {
            return JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        private JObject Create(string collection, JObject values)
        {
            var record = new JObject();
            Update(record, values);
            Add(collection, record);
            return View(record, true);
        }

        private void Update(JObject record, JObject values)
        {
            foreach (var property in values.Properties())
            {
                switch (property.Name)
                {
                    case "custom_fields_values":
                        SetCustomFields(record, property.Value["custom_fields_value"] as JArray ?? new JArray());
                        break;
                    case "request_variables_attributes":
                        record["request_variables"] = new JArray(((JArray)property.Value).Select(RequestVariable));
                        break;
                    default:
                        record[property.Name] = Resolve(property.Value);
                        break;
                }
            }
            record["updated_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
        }

        /// <summary>{"email": ...} becomes the user (or else the group) with that email; other values stay as given.</summary>
        private JToken Resolve(JToken value)
        {
            if (value is JObject reference && reference.Count == 1 && reference["email"] != null)
            {
                var email = (string)reference["email"];
                var user = Records("users").FirstOrDefault(u => string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase));
                if (user != null)
                {
                    var self = Records("groups").FirstOrDefault(g => g["is_user"]?.Value<bool>() == true && (string)g["name"] == (string)user["name"]);
                    return new JObject { ["id"] = user["id"], ["name"] = user["name"], ["email"] = user["email"], ["is_user"] = true, ["group_id"] = self?["id"] };
                }
                var group = Records("groups").FirstOrDefault(g => string.Equals((string)g["email"], email, StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException($"No user or group has the email '{email}'.");
                return new JObject { ["id"] = group["id"], ["name"] = group["name"], ["email"] = group["email"], ["is_user"] = false };
            }
            return value;
        }

        private void SetCustomFields(JObject record, JArray values)
        {
            var fields = Records("custom_forms").SelectMany(f => f["custom_form_fields"] ?? new JArray()).Select(f => f["custom_field"]).Where(f => f != null).ToList();
            var stored = record["custom_fields_values"] as JArray ?? new JArray();
            foreach (var value in values)
            {
                var field = fields.FirstOrDefault(f => (string)f["name"] == (string)value["name"])
                    ?? throw new InvalidOperationException($"Unknown custom field '{value["name"]}'.");
                stored.Where(v => (long)v["custom_field_id"] == (long)field["id"]).ToList().ForEach(v => v.Remove());
                stored.Add(new JObject { ["custom_field_id"] = field["id"], ["name"] = field["name"], ["value"] = value["value"] });
            }
            record["custom_fields_values"] = stored;
        }

        /// <summary>A user variable holds a user id in "value" or an email in "user_value"; both give the user.</summary>
        private JObject RequestVariable(JToken attribute)
        {
            var variable = new JObject { ["name"] = attribute["name"], ["value"] = attribute["value"] };
            var email = (string)attribute["user_value"]?["email"];
            var user = email != null
                ? Records("users").FirstOrDefault(u => string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase))
                : attribute["user_value"] != null && attribute["value"]?.Type == JTokenType.Integer ? Find("users", (long)attribute["value"]) : null;
            if (user != null)
            {
                variable["value"] = user["id"];
                variable["user"] = new JObject { ["id"] = user["id"], ["name"] = user["name"], ["email"] = user["email"] };
            }
            return variable;
        }

        /// <summary>Comments are written by the token's user, the first of "users".</summary>
        private JObject AddComment(string collection, JObject record, JObject values)
        {
            var agent = Records("users").FirstOrDefault() ?? throw new InvalidOperationException("No user owns the token.");
            var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            var comment = new JObject
            {
                ["id"] = _nextId++, ["body"] = values["body"], ["is_private"] = values["is_private"] ?? false,
                ["created_at"] = now, ["updated_at"] = now, ["commenter_id"] = record["id"],
                ["commenter_type"] = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(Regex.Replace(collection, "s$", "")),
                ["user"] = new JObject { ["id"] = agent["id"], ["name"] = agent["name"], ["email"] = agent["email"] }
            };
            var comments = record["comments"] as JArray ?? new JArray();
            comments.Add(comment);
            record["comments"] = comments;
            return comment;
        }

        /// <summary>multipart/form-data with file[attachable_type], file[attachable_id] and file[attachment].</summary>
        private int Attach(HttpListenerRequest request, out JToken body)
        {
            var boundary = "--" + Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
            string content;
            using (var reader = new StreamReader(request.InputStream, Encoding.GetEncoding("ISO-8859-1")))
            {
                content = reader.ReadToEnd();
            }
            var parts = new Dictionary<string, string>();
            string fileName = null;
            foreach (var part in content.Split(new[] { boundary }, StringSplitOptions.None))
            {
                var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                var name = Regex.Match(part, "name=\"([^\"]+)\"");
                if (split < 0 || !name.Success)
                {
                    continue;
                }
                var file = Regex.Match(part.Substring(0, split), "filename=\"([^\"]*)\"");
                fileName = file.Success ? file.Groups[1].Value : fileName;
                parts[name.Groups[1].Value] = part.Substring(split + 4, part.Length - split - 6);
            }

            parts.TryGetValue("file[attachable_type]", out var type);
            parts.TryGetValue("file[attachable_id]", out var recordId);
            var collection = Regex.Replace((type ?? "").ToLowerInvariant(), "(?<!s)$", "s");
            var record = long.TryParse(recordId, out var id) ? Find(collection, id) : null;
            if (record == null || !parts.ContainsKey("file[attachment]"))
            {
                body = new JObject { ["error"] = $"No {type} {recordId} to attach to, or no file." };
                return 422;
            }
            var attachment = new JObject
            {
                ["filename"] = fileName, ["size"] = parts["file[attachment]"].Length,
                ["attachable_type"] = type, ["attachable_id"] = id
            };
            Add("attachments", attachment);
            var attachments = record["attachments"] as JArray ?? new JArray();
            attachments.Add(new JObject { ["id"] = attachment["id"], ["filename"] = fileName });
            record["attachments"] = attachments;
            body = attachment;
            return 200;
        }
    }
}
