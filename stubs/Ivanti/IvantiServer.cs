// Stand-in for the Ivanti Service Manager REST/OData API (http://{host}/api/odata/businessObject/... and
// /api/rest/Attachment), kept in memory. Every request must carry "Authorization: rest_api_key={key}". It answers create
// (POST), get, update (PUT) and delete by RecId, queries ($filter with eq/ne/gt/ge/lt/le joined by "and", $orderBy, $top,
// $skip), relationship links ({relation}('{id}')/$Ref by PATCH and DELETE, read as {relation}), and attachment upload
// (multipart, ObjectID/ObjectType headers) and download by ID. A query that finds nothing answers 204 with no body.
// Records of a collection "base__types" are also found by RecId in its base collection "bases", as CI types are in "cis".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ivanti.Server
{
    public class IvantiServer : IDisposable
    {
        private static readonly Regex ObjectPath = new Regex(
            @"^/api/odata/businessObject/(?<type>[^/(]+)(\('(?<id>[^']*)'\))?(/(?<rel>[^/(]+)(\('(?<rid>[^']*)'\)/\$Ref)?)?$",
            RegexOptions.IgnoreCase);
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Dictionary<string, JObject>> _collections =
            new Dictionary<string, Dictionary<string, JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Link> _links = new List<Link>();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly string _key;
        private readonly object _lock = new object();

        private class Link
        {
            public string From, Relation, To;
        }

        private class HttpError : Exception
        {
            public readonly int Status;
            public HttpError(int status, string message) : base(message) { Status = status; }
        }

        public IvantiServer(string restApiKey, int port = 0)
        {
            _key = restApiKey;
            Port = port != 0 ? port : FreePort();
            _listener.Prefixes.Add(Url);
        }

        public int Port { get; }

        /// <summary>The value for the pack's Server URL setting.</summary>
        public string Url => $"http://127.0.0.1:{Port}/";

        /// <summary>The collection an uploaded file becomes a record of.</summary>
        public string AttachmentCollection { get; set; } = "attachments";

        public IvantiServer Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        /// <summary>Loads records: {"collection": [{"RecId": ..., field: value}]}; a record without RecId gets one.</summary>
        public void Load(string json)
        {
            lock (_lock)
            {
                foreach (var collection in Parse(json).Properties())
                {
                    foreach (JObject record in collection.Value)
                    {
                        Store(collection.Name, record);
                    }
                }
            }
        }

        /// <summary>A copy of a record as stored, or null.</summary>
        public JObject Record(string collection, string recId)
        {
            lock (_lock)
            {
                return (JObject)Find(collection, recId)?.DeepClone();
            }
        }

        /// <summary>The RecIds linked to recId through the relation.</summary>
        public IList<string> Linked(string recId, string relation)
        {
            lock (_lock)
            {
                return LinkedIds(recId, relation).ToList();
            }
        }

        public byte[] File(string recId)
        {
            lock (_lock)
            {
                return _files.TryGetValue(recId, out var bytes) ? bytes : null;
            }
        }

        private static string Now => DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);

        private JObject Store(string collection, JObject record)
        {
            if (!_collections.TryGetValue(collection, out var records))
            {
                _collections[collection] = records = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            }
            var recId = (string)record["RecId"] ?? Guid.NewGuid().ToString("N").ToUpperInvariant();
            record["RecId"] = recId;
            if (record["CreatedDateTime"] == null) record["CreatedDateTime"] = Now;
            if (record["LastModDateTime"] == null) record["LastModDateTime"] = record["CreatedDateTime"];
            records[recId] = record;
            return record;
        }

        private IEnumerable<KeyValuePair<string, Dictionary<string, JObject>>> Collections(string collection) =>
            _collections.Where(c => c.Key.Equals(collection, StringComparison.OrdinalIgnoreCase) ||
                                    c.Key.Contains("__") && (c.Key.Substring(0, c.Key.IndexOf("__", StringComparison.Ordinal)) + "s")
                                        .Equals(collection, StringComparison.OrdinalIgnoreCase));

        private JObject Find(string collection, string recId) =>
            Collections(collection).Select(c => c.Value.TryGetValue(recId, out var r) ? r : null).FirstOrDefault(r => r != null);

        private JObject FindAnywhere(string recId) =>
            _collections.Values.Select(c => c.TryGetValue(recId, out var r) ? r : null).FirstOrDefault(r => r != null);

        private IEnumerable<string> LinkedIds(string recId, string relation) =>
            _links.Where(l => l.Relation.Equals(relation, StringComparison.OrdinalIgnoreCase))
                  .Select(l => l.From.Equals(recId, StringComparison.OrdinalIgnoreCase) ? l.To
                             : l.To.Equals(recId, StringComparison.OrdinalIgnoreCase) ? l.From : null)
                  .Where(id => id != null);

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
            var request = context.Request;
            int status;
            byte[] body;
            string contentType = "application/json";
            try
            {
                if (request.Headers["Authorization"] != "rest_api_key=" + _key)
                {
                    throw new HttpError(401, "Invalid REST API key");
                }
                byte[] input;
                using (var memory = new MemoryStream())
                {
                    request.InputStream.CopyTo(memory);
                    input = memory.ToArray();
                }
                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                object result;
                lock (_lock)
                {
                    if (path.Equals("/api/rest/Attachment", StringComparison.OrdinalIgnoreCase))
                    {
                        result = Attachment(request, input, out status);
                    }
                    else
                    {
                        var match = ObjectPath.Match(path);
                        if (!match.Success) throw new HttpError(404, "No resource at " + path);
                        result = BusinessObject(request, match, input, out status);
                    }
                }
                if (result is byte[] bytes)
                {
                    body = bytes;
                    contentType = "application/octet-stream";
                }
                else
                {
                    body = result == null ? new byte[0] : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
                }
            }
            catch (Exception ex)
            {
                status = ex is HttpError http ? http.Status : 500;
                var description = status == 401 ? "Unauthorized" : status == 404 ? "Not Found" : status == 400 ? "Bad Request" : "Internal Server Error";
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new JObject
                {
                    ["code"] = "ISM_" + status, ["description"] = description, ["message"] = new JArray(ex.Message)
                }));
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private object BusinessObject(HttpListenerRequest request, Match match, byte[] input, out int status)
        {
            status = 200;
            var type = match.Groups["type"].Value;
            var id = match.Groups["id"].Success ? match.Groups["id"].Value : null;
            var relation = match.Groups["rel"].Success ? match.Groups["rel"].Value : null;
            var relatedId = match.Groups["rid"].Success ? match.Groups["rid"].Value : null;
            var method = request.HttpMethod;

            if (id == null)
            {
                if (method == "POST")
                {
                    status = 201;
                    var record = Parse(Encoding.UTF8.GetString(input));
                    record.Remove("RecId");
                    return Store(type, record);
                }
                if (method == "GET") return Query(type, request, ref status);
                throw new HttpError(400, $"{method} needs a RecId");
            }

            var found = Find(type, id);
            if (relation == null)
            {
                if (found == null) throw new HttpError(404, $"Business object {type}('{id}') not found");
                switch (method)
                {
                    case "GET":
                        return found;
                    case "PUT":
                        foreach (var property in Parse(Encoding.UTF8.GetString(input)).Properties().Where(p => p.Name != "RecId"))
                        {
                            found[property.Name] = property.Value;
                        }
                        found["LastModDateTime"] = Now;
                        return found;
                    case "DELETE":
                        foreach (var records in Collections(type)) records.Value.Remove(id);
                        _links.RemoveAll(l => l.From.Equals(id, StringComparison.OrdinalIgnoreCase) || l.To.Equals(id, StringComparison.OrdinalIgnoreCase));
                        _files.Remove(id);
                        status = 204;
                        return null;
                }
                throw new HttpError(400, $"{method} is not answered on a business object");
            }

            if (relatedId == null)
            {
                if (method != "GET") throw new HttpError(400, $"{method} is not answered on a relationship");
                if (found == null) throw new HttpError(404, "Linked Resource Not Found");
                var linked = LinkedIds(id, relation).Select(FindAnywhere).Where(r => r != null).ToList();
                if (linked.Count == 0) throw new HttpError(404, "No instances found");
                return new JObject { ["@odata.count"] = linked.Count, ["value"] = new JArray(linked) };
            }

            if (found == null || FindAnywhere(relatedId) == null) throw new HttpError(404, "Linked Resource Not Found");
            var existing = _links.Where(l => l.Relation.Equals(relation, StringComparison.OrdinalIgnoreCase) &&
                                             (l.From.Equals(id, StringComparison.OrdinalIgnoreCase) && l.To.Equals(relatedId, StringComparison.OrdinalIgnoreCase) ||
                                              l.To.Equals(id, StringComparison.OrdinalIgnoreCase) && l.From.Equals(relatedId, StringComparison.OrdinalIgnoreCase)))
                                 .ToList();
            switch (method)
            {
                case "PATCH":
                    if (existing.Count == 0) _links.Add(new Link { From = id, Relation = relation, To = relatedId });
                    status = 204;
                    return null;
                case "DELETE":
                    if (existing.Count == 0) throw new HttpError(404, "Linked Resource Not Found");
                    _links.RemoveAll(existing.Contains);
                    status = 204;
                    return null;
            }
            throw new HttpError(400, $"{method} is not answered on a link");
        }

        private object Query(string type, HttpListenerRequest request, ref int status)
        {
            IEnumerable<JObject> records = Collections(type).SelectMany(c => c.Value.Values);
            var filter = request.QueryString["$filter"];
            if (!string.IsNullOrEmpty(filter))
            {
                var conditions = ParseFilter(filter);
                // Conditions may be joined only by and. OData also allows or, not, parentheses and
                // functions. Here a filter that uses any of them gets a 400 from ParseFilter.
                records = records.Where(r => conditions.All(c => Matches(r[c.Item1], c.Item2, c.Item3)));
            }
            var orderBy = request.QueryString["$orderBy"];
            if (!string.IsNullOrEmpty(orderBy))
            {
                var parts = orderBy.Split(' ');
                var comparer = Comparer<JToken>.Create((a, b) => Compare(a, b == null || b.Type == JTokenType.Null ? null : b.ToString(), false) ?? 0);
                records = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase)
                    ? records.OrderByDescending(r => r[parts[0]], comparer)
                    : records.OrderBy(r => r[parts[0]], comparer);
            }
            var all = records.ToList();
            var skip = int.TryParse(request.QueryString["$skip"], out var s) ? s : 0;
            var page = all.Skip(skip);
            if (int.TryParse(request.QueryString["$top"], out var top)) page = page.Take(top);
            var value = page.ToList();
            if (value.Count == 0)
            {
                status = 204;
                return null;
            }
            return new JObject { ["@odata.count"] = all.Count, ["value"] = new JArray(value) };
        }

        /// <summary>"Field op value and Field op value": a value is 'quoted text' ('' for a quote) or a bare token.</summary>
        private static List<Tuple<string, string, Literal>> ParseFilter(string filter)
        {
            var conditions = new List<Tuple<string, string, Literal>>();
            var i = 0;
            string Word()
            {
                while (i < filter.Length && filter[i] == ' ') i++;
                var start = i;
                while (i < filter.Length && filter[i] != ' ') i++;
                return filter.Substring(start, i - start);
            }
            while (true)
            {
                var field = Word();
                var op = Word().ToLowerInvariant();
                while (i < filter.Length && filter[i] == ' ') i++;
                Literal literal;
                if (i < filter.Length && filter[i] == '\'')
                {
                    var text = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= filter.Length) throw new HttpError(400, "Unterminated text in $filter");
                        if (filter[i] == '\'')
                        {
                            if (i + 1 < filter.Length && filter[i + 1] == '\'') { text.Append('\''); i++; continue; }
                            i++;
                            break;
                        }
                        text.Append(filter[i]);
                    }
                    literal = new Literal { Text = text.ToString(), Quoted = true };
                }
                else
                {
                    literal = new Literal { Text = Word() };
                }
                if (field.Length == 0 || !new[] { "eq", "ne", "gt", "ge", "lt", "le" }.Contains(op))
                {
                    throw new HttpError(400, $"Invalid $filter: {filter}");
                }
                conditions.Add(Tuple.Create(field, op, literal));
                var next = Word();
                if (next.Length == 0) return conditions;
                if (!next.Equals("and", StringComparison.OrdinalIgnoreCase)) throw new HttpError(400, $"Invalid $filter: {filter}");
            }
        }

        private class Literal
        {
            public string Text;
            public bool Quoted;
        }

        private static bool Matches(JToken value, string op, Literal literal)
        {
            var isNull = value == null || value.Type == JTokenType.Null;
            if (!literal.Quoted && literal.Text == "$NULL")
            {
                return op == "eq" ? isNull : op == "ne" && !isNull;
            }
            if (isNull) return op == "ne";
            var compared = Compare(value, literal.Text, literal.Quoted);
            if (compared == null) throw new HttpError(400, $"Cannot compare {value} with {literal.Text}");
            switch (op)
            {
                case "eq": return compared == 0;
                case "ne": return compared != 0;
                case "gt": return compared > 0;
                case "ge": return compared >= 0;
                case "lt": return compared < 0;
                default: return compared <= 0;
            }
        }

        /// <summary>Numbers, dates (with or without offset, UTC assumed) and booleans by value, other text ignoring case.</summary>
        private static int? Compare(JToken value, string literal, bool quoted)
        {
            if (value == null || value.Type == JTokenType.Null) return literal == null ? 0 : -1;
            if (literal == null) return 1;
            var text = value.Type == JTokenType.Boolean ? ((bool)value ? "true" : "false") : value.ToString();
            const NumberStyles number = NumberStyles.Float;
            const DateTimeStyles utc = DateTimeStyles.AssumeUniversal;
            if (!quoted && decimal.TryParse(text, number, CultureInfo.InvariantCulture, out var a) &&
                decimal.TryParse(literal, number, CultureInfo.InvariantCulture, out var b))
            {
                return a.CompareTo(b);
            }
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, utc, out var da) &&
                DateTimeOffset.TryParse(literal, CultureInfo.InvariantCulture, utc, out var db))
            {
                return da.CompareTo(db);
            }
            return string.Compare(text, literal, StringComparison.OrdinalIgnoreCase);
        }

        private object Attachment(HttpListenerRequest request, byte[] input, out int status)
        {
            status = 200;
            if (request.HttpMethod == "GET")
            {
                var id = request.QueryString["ID"];
                if (id == null || !_files.TryGetValue(id, out var bytes)) throw new HttpError(404, $"Attachment {id} not found");
                return bytes;
            }
            if (request.HttpMethod != "POST") throw new HttpError(400, $"{request.HttpMethod} is not answered on Attachment");
            var objectId = request.Headers["ObjectID"];
            var objectType = request.Headers["ObjectType"];
            if (string.IsNullOrEmpty(objectId) || string.IsNullOrEmpty(objectType)) throw new HttpError(400, "ObjectID and ObjectType headers are required");
            if (FindAnywhere(objectId) == null) throw new HttpError(404, $"{objectType} {objectId} not found");
            var (fileName, content) = FilePart(request.ContentType, input);
            var record = Store(AttachmentCollection, new JObject { ["ATTACHNAME"] = fileName, ["ObjectID"] = objectId, ["ObjectType"] = objectType });
            var recId = (string)record["RecId"];
            _files[recId] = content;
            return new JArray(new JObject { ["Message"] = recId, ["FileName"] = fileName });
        }

        /// <summary>The first file of a multipart/form-data body: its file name and bytes.</summary>
        private static (string, byte[]) FilePart(string contentType, byte[] body)
        {
            var boundary = Regex.Match(contentType ?? "", "boundary=\"?(?<b>[^\";]+)\"?").Groups["b"].Value;
            if (boundary.Length == 0) throw new HttpError(400, "A multipart/form-data body is required");
            var text = Encoding.GetEncoding(28591).GetString(body);
            var delimiter = "--" + boundary;
            foreach (var part in text.Split(new[] { delimiter }, StringSplitOptions.None))
            {
                var headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0) continue;
                var name = Regex.Match(part.Substring(0, headerEnd), "filename=\"(?<f>[^\"]*)\"").Groups["f"];
                if (!name.Success) continue;
                var content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n", StringComparison.Ordinal)) content = content.Substring(0, content.Length - 2);
                return (name.Value, Encoding.GetEncoding(28591).GetBytes(content));
            }
            throw new HttpError(400, "No file in the upload");
        }

        private static JObject Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JObject.Load(reader);
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
