// Stand-in for System Center Orchestrator's own web service, serving the same in-memory records two ways:
//  - the legacy OData service (/Orchestrator2012/Orchestrator.svc/{Set}): Atom feeds and entries, $filter, $top,
//    $skip, $orderby; POST of a new job, MERGE of a job's status;
//  - the REST web API (/api/{Set}): JSON {"Value": [...]}, $filter, $orderBy, $top, $skip; POST Jobs, PATCH Jobs/{id}.
// Records: Folders, Runbooks, RunbookParameters, RunbookServers, Jobs, RunbookInstances, RunbookInstanceParameters,
// Events. A new job is taken by the first runbook server: it runs one instance of its runbook, whose "Out"
// parameters take the value of the "In" parameter of the same name, then completes and logs an event.
// No authentication is asked for.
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
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OrchestratorWebService
{
    public class ScoServer : IDisposable
    {
        private const string ODataPath = "/Orchestrator2012/Orchestrator.svc/";
        private const string RestPath = "/api/";
        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace D = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        private static readonly XNamespace M = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";
        private static readonly string[] Sets = { "Folders", "Runbooks", "RunbookParameters", "RunbookServers", "Jobs", "RunbookInstances", "RunbookInstanceParameters", "Events" };

        private readonly Dictionary<string, List<JObject>> _sets = Sets.ToDictionary(s => s, s => new List<JObject>());
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private Thread _thread;

        public ScoServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public int Port { get; }
        public string ODataUrl => $"http://127.0.0.1:{Port}{ODataPath}";
        public string RestUrl => $"http://127.0.0.1:{Port}{RestPath}";

        public IList<JObject> this[string set] => _sets[set];

        public ScoServer Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
            return this;
        }

        /// <summary>Adds the records of a seed file: {"Runbooks": [{...}], ...}.</summary>
        public void Load(string json)
        {
            foreach (var set in JObject.Parse(json).Properties())
                _sets[set.Name].AddRange(set.Value.Children<JObject>());
        }

        public void Dispose()
        {
            try { _listener.Stop(); } catch (ObjectDisposedException) { }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    lock (_lock) Handle(context);
                }
                catch (Exception e)
                {
                    // Errors on the legacy path are also sent as JSON with status 500, where an
                    // OData service replies with an XML error document.
                    Write(context.Response, 500, "application/json", new JObject { ["error"] = new JObject { ["message"] = e.Message } }.ToString());
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var odata = path.StartsWith(ODataPath, StringComparison.OrdinalIgnoreCase);
            if (!odata && !path.StartsWith(RestPath, StringComparison.OrdinalIgnoreCase))
            {
                Write(context.Response, 404, "text/plain", "not found");
                return;
            }

            // Set, Set(guid'id') or Set/id
            var match = Regex.Match(path.Substring(odata ? ODataPath.Length : RestPath.Length), @"^(\w+)(?:\((?:guid)?'?([^')]*)'?\)|/([^/]+))?$");
            if (!match.Success || !_sets.ContainsKey(match.Groups[1].Value))
            {
                Write(context.Response, 404, "text/plain", "no such resource: " + path);
                return;
            }
            var set = match.Groups[1].Value;
            var key = match.Groups[2].Length > 0 ? match.Groups[2].Value : match.Groups[3].Success ? match.Groups[3].Value : null;
            var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            var method = request.Headers["X-HTTP-Method"] ?? request.HttpMethod;

            if (method == "GET")
            {
                // Decoded without turning '+' into a space, so a date's "+00:00" offset stays.
                var query = request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
                var records = key != null ? _sets[set].Where(r => SameId((string)r["Id"], key)).ToList() : Query(set, query);
                if (odata)
                    WriteAtom(context.Response, 200, set, records, key != null);
                else
                    Write(context.Response, 200, "application/json", new JObject { ["Value"] = new JArray(records) }.ToString());
                return;
            }

            if (set != "Jobs")
            {
                Write(context.Response, 405, "text/plain", "read-only resource");
                return;
            }

            var values = odata ? ReadAtomEntry(body) : JObject.Parse(body);
            if (method == "POST" && key == null)
            {
                var job = StartJob(values);
                if (odata)
                {
                    context.Response.Headers["Location"] = ODataUrl + $"Jobs(guid'{job["Id"]}')";
                    WriteAtom(context.Response, 201, set, new List<JObject> { job }, true);
                }
                else
                    Write(context.Response, 201, "application/json", job.ToString());
                return;
            }

            if ((method == "PATCH" || method == "MERGE" || method == "PUT") && key != null)
            {
                var job = _sets["Jobs"].FirstOrDefault(r => SameId((string)r["Id"], key));
                if (job == null)
                {
                    Write(context.Response, 404, "application/json", new JObject { ["error"] = new JObject { ["message"] = "Job not found." } }.ToString());
                    return;
                }
                if (values["Status"] != null && (string)values["Status"] != (string)job["Status"])
                {
                    // The new status is only stored, and any status text is accepted. Orchestrator
                    // stops a running job when its status is set to Canceled; here nothing is
                    // stopped.
                    job["Status"] = values["Status"];
                    job["LastModifiedTime"] = Now();
                }
                if (odata)
                    Write(context.Response, 204, null, null);
                else
                    Write(context.Response, 200, "application/json", job.ToString());
                return;
            }

            Write(context.Response, 405, "text/plain", "method not allowed");
        }

        private JObject StartJob(JObject values)
        {
            var runbookId = (string)values["RunbookId"];
            var runbook = _sets["Runbooks"].FirstOrDefault(r => SameId((string)r["Id"], runbookId));
            if (runbook == null)
                throw new InvalidOperationException($"Runbook {runbookId} not found.");

            // Legacy: RunbookServers is a comma-separated name list and Parameters the <Data> XML;
            // REST: a list of names and a list of {Name, Value} by parameter name.
            var serverNames = values["RunbookServers"] is JArray names ? names.Select(n => (string)n).ToList()
                : ((string)values["RunbookServers"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var server = serverNames.Count == 0 ? _sets["RunbookServers"].FirstOrDefault()
                : _sets["RunbookServers"].FirstOrDefault(s => serverNames.Contains((string)s["Name"], StringComparer.OrdinalIgnoreCase));
            if (server == null)
                throw new InvalidOperationException("No runbook server can take the job.");

            var parameters = _sets["RunbookParameters"].Where(p => SameId((string)p["RunbookId"], runbookId)).ToList();
            var inputs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (values["Parameters"] is JArray given)
                foreach (var p in given) inputs[(string)p["Name"]] = (string)p["Value"];
            else if (!string.IsNullOrEmpty((string)values["Parameters"]))
                foreach (var p in XElement.Parse((string)values["Parameters"]).Elements("Parameter"))
                {
                    var parameter = parameters.FirstOrDefault(x => SameId((string)x["Id"], p.Element("ID").Value));
                    if (parameter == null) throw new InvalidOperationException($"Unknown runbook parameter {p.Element("ID").Value}.");
                    inputs[(string)parameter["Name"]] = p.Element("Value").Value;
                }

            var now = Now();
            // The job and its instance are written as finished at once. In Orchestrator a new job
            // starts as Pending and a runbook server runs it later, so a client that polls for
            // completion never sees it running here.
            var job = new JObject
            {
                ["Id"] = Guid.NewGuid().ToString("D"), ["RunbookId"] = runbook["Id"], ["RunbookServerId"] = server["Id"],
                ["Status"] = "Completed", ["CreationTime"] = now, ["LastModifiedTime"] = now,
                ["Parameters"] = values["Parameters"] is JArray ? null : values["Parameters"],
            };
            _sets["Jobs"].Add(job);
            var instance = new JObject
            {
                ["Id"] = Guid.NewGuid().ToString("D"), ["RunbookId"] = runbook["Id"], ["JobId"] = job["Id"],
                ["RunbookServerId"] = server["Id"], ["Status"] = "Success", ["CreationTime"] = now,
            };
            _sets["RunbookInstances"].Add(instance);
            foreach (var parameter in parameters)
            {
                inputs.TryGetValue((string)parameter["Name"], out var value);
                _sets["RunbookInstanceParameters"].Add(new JObject
                {
                    ["Id"] = Guid.NewGuid().ToString("D"), ["RunbookInstanceId"] = instance["Id"], ["RunbookParameterId"] = parameter["Id"],
                    ["Name"] = parameter["Name"], ["Value"] = value ?? "", ["Direction"] = parameter["Direction"], ["GroupId"] = null,
                });
            }
            _sets["Events"].Add(new JObject
            {
                ["Id"] = Guid.NewGuid().ToString("D"), ["Type"] = "Information", ["SourceName"] = server["Name"], ["SourceId"] = server["Id"],
                ["CreationTime"] = now, ["Summary"] = $"Runbook {runbook["Name"]} completed", ["Description"] = $"Job {job["Id"]} completed on {server["Name"]}.",
            });
            return job;
        }

        private List<JObject> Query(string set, Dictionary<string, string> query)
        {
            IEnumerable<JObject> records = _sets[set];
            query.TryGetValue("$filter", out var filter);
            query.TryGetValue("$skip", out var skipText);
            query.TryGetValue("$top", out var topText);
            if (!query.TryGetValue("$orderby", out var orderBy)) query.TryGetValue("$orderBy", out orderBy);
            if (!string.IsNullOrEmpty(filter))
            {
                // Only conditions joined by a top-level "and" are split apart. A filter using "or"
                // reaches Matches whole and fails as unsupported, while Orchestrator's OData
                // service accepts "or".
                var conditions = SplitAnd(filter);
                records = records.Where(r => conditions.All(c => Matches(set, r, c)));
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                var parts = orderBy.Trim().Split(' ');
                Func<JObject, object> sortKey = r => SortKey(Value(set, r, parts[0]));
                records = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase)
                    ? records.OrderByDescending(sortKey) : records.OrderBy(sortKey);
            }
            if (int.TryParse(skipText, out var skip)) records = records.Skip(skip);
            if (int.TryParse(topText, out var top)) records = records.Take(top);
            return records.ToList();
        }

        /// <summary>Splits "a and (b) and c" at top-level "and"s, outside quotes and parentheses.</summary>
        private static List<string> SplitAnd(string filter)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            var quoted = false;
            for (var i = 0; i < filter.Length; i++)
            {
                var c = filter[i];
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                else if (!quoted && depth == 0 && string.Compare(filter, i, " and ", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parts.Add(filter.Substring(start, i - start));
                    start = i + 5;
                    i += 4;
                }
            }
            parts.Add(filter.Substring(start));
            return parts.Select(Unwrap).ToList();
        }

        private static string Unwrap(string condition)
        {
            condition = condition.Trim();
            while (condition.StartsWith("(") && condition.EndsWith(")") && SplitAnd(condition.Substring(1, condition.Length - 2)).Count >= 1
                   && Balanced(condition.Substring(1, condition.Length - 2)))
                condition = condition.Substring(1, condition.Length - 2).Trim();
            return condition;
        }

        private static bool Balanced(string text)
        {
            var depth = 0;
            var quoted = false;
            foreach (var c in text)
            {
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')' && --depth < 0) return false;
            }
            return depth == 0;
        }

        private bool Matches(string set, JObject record, string condition)
        {
            var function = Regex.Match(condition, @"^(not\s+)?(contains|startswith|endswith|substringof)\(\s*([\w/]+|'(?:[^']|'')*')\s*,\s*(.+?)\s*\)$", RegexOptions.IgnoreCase);
            if (function.Success)
            {
                string field = function.Groups[3].Value, literal = function.Groups[4].Value;
                if (function.Groups[2].Value.Equals("substringof", StringComparison.OrdinalIgnoreCase))
                {
                    field = function.Groups[4].Value;
                    literal = function.Groups[3].Value;
                }
                var text = Value(set, record, field) ?? "";
                var value = Literal(literal) ?? "";
                bool result;
                switch (function.Groups[2].Value.ToLowerInvariant())
                {
                    case "startswith": result = text.StartsWith(value, StringComparison.OrdinalIgnoreCase); break;
                    case "endswith": result = text.EndsWith(value, StringComparison.OrdinalIgnoreCase); break;
                    default: result = text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0; break;
                }
                return function.Groups[1].Success ? !result : result;
            }

            var binary = Regex.Match(condition, @"^([\w/]+)\s+(eq|ne|lt|le|gt|ge)\s+(.+)$", RegexOptions.IgnoreCase);
            if (!binary.Success)
                throw new FormatException($"Unsupported filter: {condition}");
            var comparison = Compare(Value(set, record, binary.Groups[1].Value), Literal(binary.Groups[3].Value));
            switch (binary.Groups[2].Value.ToLowerInvariant())
            {
                case "eq": return comparison == 0;
                case "ne": return comparison != 0;
                case "lt": return comparison < 0;
                case "le": return comparison <= 0;
                case "gt": return comparison > 0;
                default: return comparison >= 0;
            }
        }

        /// <summary>A field, or the Path of a runbook's folder through its navigation "Folder/Path".</summary>
        private string Value(string set, JObject record, string field)
        {
            if (field == "Folder/Path")
                return (string)_sets["Folders"].FirstOrDefault(f => SameId((string)f["Id"], (string)record["FolderId"]))?["Path"];
            var token = record[field];
            if (token == null || token.Type == JTokenType.Null) return null;
            return token.Type == JTokenType.Date ? ((DateTime)token).ToUniversalTime().ToString("o") : token.Type == JTokenType.Boolean ? ((bool)token ? "true" : "false") : (string)token;
        }

        private static string Literal(string literal)
        {
            literal = literal.Trim();
            if (literal == "null") return null;
            var quoted = Regex.Match(literal, @"^(?:guid|datetime|datetimeoffset)?'(.*)'$", RegexOptions.Singleline);
            return quoted.Success ? quoted.Groups[1].Value.Replace("''", "'") : literal;
        }

        private static int Compare(string left, string right)
        {
            if (left == null || right == null) return left == null && right == null ? 0 : left == null ? -1 : 1;
            if (Guid.TryParse(left, out var g1) && Guid.TryParse(right, out var g2)) return g1 == g2 ? 0 : string.CompareOrdinal(g1.ToString(), g2.ToString());
            if (TryDate(left, out var d1) && TryDate(right, out var d2)) return d1.CompareTo(d2);
            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
        }

        private static object SortKey(string value) => value != null && TryDate(value, out var date) ? date.Ticks.ToString("D20") : value ?? "";

        private static bool TryDate(string text, out DateTime date) =>
            DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date) && text.Contains("-");

        private static bool SameId(string left, string right) =>
            Guid.TryParse(left, out var g1) && Guid.TryParse(right, out var g2) ? g1 == g2 : string.Equals(left, right, StringComparison.OrdinalIgnoreCase);

        private static string Now() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

        // ----- Atom (legacy OData) -----

        private static readonly HashSet<string> GuidFields = new HashSet<string> { "Id", "RunbookId", "FolderId", "ParentId", "JobId", "RunbookServerId", "RunbookInstanceId", "RunbookParameterId", "SourceId" };
        private static readonly HashSet<string> DateFields = new HashSet<string> { "CreationTime", "LastModifiedTime" };

        private void WriteAtom(HttpListenerResponse response, int status, string set, List<JObject> records, bool single)
        {
            if (single && records.Count == 0)
            {
                Write(response, 404, "application/xml", "<error xmlns=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\"><message>Resource not found.</message></error>");
                return;
            }
            var entries = records.Select(r => Entry(set, r)).ToList();
            var document = single ? entries[0] : new XElement(Atom + "feed",
                new XAttribute(XNamespace.Xml + "base", ODataUrl),
                new XElement(Atom + "title", set), new XElement(Atom + "id", ODataUrl + set), new XElement(Atom + "updated", Now()),
                new XElement(Atom + "link", new XAttribute("rel", "self"), new XAttribute("title", set), new XAttribute("href", set)),
                entries);
            document.SetAttributeValue(XNamespace.Xmlns + "d", D.NamespaceName);
            document.SetAttributeValue(XNamespace.Xmlns + "m", M.NamespaceName);
            response.Headers["DataServiceVersion"] = "1.0;";
            Write(response, status, single ? "application/atom+xml;type=entry;charset=utf-8" : "application/atom+xml;charset=utf-8",
                "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>" + document.ToString(SaveOptions.DisableFormatting));
        }

        private XElement Entry(string set, JObject record)
        {
            var href = $"{set}(guid'{record["Id"]}')";
            var type = "Microsoft.SystemCenter.Orchestrator.WebService." + set.Substring(0, set.Length - 1);
            return new XElement(Atom + "entry",
                new XElement(Atom + "id", ODataUrl + href),
                new XElement(Atom + "title", new XAttribute("type", "text")),
                new XElement(Atom + "updated", Now()),
                new XElement(Atom + "author", new XElement(Atom + "name")),
                new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("href", href)),
                new XElement(Atom + "category", new XAttribute("term", type), new XAttribute("scheme", "http://schemas.microsoft.com/ado/2007/08/dataservices/scheme")),
                new XElement(Atom + "content", new XAttribute("type", "application/xml"),
                    new XElement(M + "properties", record.Properties().Select(p => Property(set, record, p.Name)))));
        }

        private XElement Property(string set, JObject record, string name)
        {
            var value = Value(set, record, name);
            var element = new XElement(D + name);
            var edm = GuidFields.Contains(name) ? "Edm.Guid" : DateFields.Contains(name) ? "Edm.DateTime"
                : record[name]?.Type == JTokenType.Boolean ? "Edm.Boolean" : record[name]?.Type == JTokenType.Integer || name == "GroupId" ? "Edm.Int32" : null;
            if (edm != null) element.Add(new XAttribute(M + "type", edm));
            if (value == null) element.Add(new XAttribute(M + "null", "true"));
            else element.Value = edm == "Edm.DateTime" && TryDate(value, out var date) ? date.ToString("yyyy-MM-ddTHH:mm:ss.fff") : value;
            return element;
        }

        private static JObject ReadAtomEntry(string body)
        {
            var values = new JObject();
            var properties = XElement.Parse(body).Descendants(M + "properties").FirstOrDefault();
            foreach (var p in properties?.Elements() ?? Enumerable.Empty<XElement>())
                values[p.Name.LocalName] = (string)p.Attribute(M + "null") == "true" ? null : p.Value;
            return values;
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string body)
        {
            response.StatusCode = status;
            if (contentType != null) response.ContentType = contentType;
            var bytes = Encoding.UTF8.GetBytes(body ?? "");
            response.ContentLength64 = bytes.Length;
            if (bytes.Length > 0) response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
