// Stand-in for Azure Resource Manager, its Alerts Management API and the Entra ID token endpoint
// (client credentials), as parts 017, 018, 045 and 046 call them. HTTPS on 127.0.0.1 with the
// certificate shipped beside it (azure.pfx, self-signed for localhost, which a host run trusts with cert-sync); one subscription whose
// resource groups, resources and alerts are kept in memory. Only the calls these parts make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Azure.Stub
{
    public class AzureServer
    {
        public static readonly X509Certificate2 Certificate = LoadCertificate();

        private static X509Certificate2 LoadCertificate()
        {
            using (var stream = typeof(AzureServer).Assembly.GetManifestResourceStream("azure.pfx"))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return new X509Certificate2(bytes.ToArray(), "x");
            }
        }

        private readonly object _lock = new object();
        private readonly List<JObject> _groups = new List<JObject>();
        private readonly List<JObject> _resources = new List<JObject>();
        private readonly List<JObject> _alerts = new List<JObject>();
        private readonly Dictionary<string, JArray> _history = new Dictionary<string, JArray>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private TcpListener _listener;

        public string SubscriptionId { get; set; } = "00000000-0000-0000-0000-000000000001";
        /// <summary>Other subscriptions the credential may see, listed before this one; they hold nothing.</summary>
        public List<string> OtherSubscriptionIds { get; } = new List<string>();
        public string TenantId { get; set; } = "00000000-0000-0000-0000-0000000000aa";
        public string ClientId { get; set; } = "stand-in-client";
        public string ClientSecret { get; set; } = "stand-in-secret";
        public int Port { get; private set; }
        public string Url => "https://localhost:" + Port;
        private string Sub => "/subscriptions/" + SubscriptionId;

        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                try { while (true) { var client = _listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(client)); } }
                catch (SocketException) { } catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => _listener?.Stop();

        public string AddResourceGroup(string name, string location, IDictionary<string, string> tags = null)
        {
            var id = Sub + "/resourceGroups/" + name;
            lock (_lock) _groups.Add(new JObject { ["id"] = id, ["name"] = name, ["type"] = "Microsoft.Resources/resourceGroups",
                ["location"] = location, ["tags"] = JObject.FromObject(tags ?? new Dictionary<string, string>()),
                ["properties"] = new JObject { ["provisioningState"] = "Succeeded" } });
            return id;
        }

        public string AddResource(string group, string type, string name, string location, IDictionary<string, string> tags = null, JObject properties = null)
        {
            var id = Sub + "/resourceGroups/" + group + "/providers/" + type + "/" + name;
            lock (_lock) _resources.Add(new JObject { ["id"] = id, ["name"] = name, ["type"] = type, ["location"] = location,
                ["tags"] = JObject.FromObject(tags ?? new Dictionary<string, string>()), ["properties"] = properties ?? new JObject() });
            return id;
        }

        public string AddAlert(string name, string severity, string state, string monitorService, string targetResourceId, DateTime start)
        {
            var target = new Regex("/resourceGroups/([^/]+)/providers/(.+)/([^/]+)$", RegexOptions.IgnoreCase).Match(targetResourceId);
            var id = Sub + "/providers/Microsoft.AlertsManagement/alerts/" + Guid.NewGuid();
            var essentials = new JObject { ["severity"] = severity, ["alertState"] = state, ["monitorCondition"] = "Fired",
                ["monitorService"] = monitorService, ["signalType"] = "Metric", ["targetResource"] = targetResourceId,
                ["targetResourceGroup"] = target.Groups[1].Value, ["targetResourceType"] = target.Groups[2].Value,
                ["targetResourceName"] = target.Groups[3].Value, ["startDateTime"] = start, ["lastModifiedDateTime"] = start,
                ["alertRule"] = Sub + "/resourceGroups/" + target.Groups[1].Value + "/providers/microsoft.insights/metricalerts/" + name };
            lock (_lock)
            {
                _alerts.Add(new JObject { ["id"] = id, ["name"] = name, ["type"] = "Microsoft.AlertsManagement/alerts",
                    ["properties"] = new JObject { ["essentials"] = essentials } });
                _history[id] = new JArray(History(id, name, "AlertCreated", null, state));
            }
            return id;
        }

        private static JObject History(string id, string name, string ev, string oldValue, string newValue) => new JObject
        {
            ["alertId"] = id, ["alertName"] = name, ["modificationEvent"] = ev, ["oldValue"] = oldValue, ["newValue"] = newValue,
            ["modifiedAt"] = DateTime.UtcNow, ["modifiedBy"] = "System", ["comments"] = "", ["description"] = ev
        };

        private void Serve(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                try
                {
                    ssl.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12, false);
                    var reader = new StreamReader(ssl, Encoding.UTF8);
                    var requestLine = reader.ReadLine()?.Split(' ');
                    if (requestLine == null || requestLine.Length < 2) return;
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                        var colon = line.IndexOf(':');
                        headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
                    }
                    var body = new char[headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0];
                    for (var read = 0; read < body.Length;) read += reader.Read(body, read, body.Length - read);

                    int status;
                    JToken answer;
                    try { answer = Handle(requestLine[0], new Uri("https://127.0.0.1" + requestLine[1]), headers, new string(body), out status); }
                    catch (Exception e) { status = 500; answer = Error("InternalError", e.Message); }
                    var bytes = Encoding.UTF8.GetBytes(answer?.ToString() ?? "");
                    var head = $"HTTP/1.1 {status} {(HttpStatusCode)status}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n";
                    ssl.Write(Encoding.ASCII.GetBytes(head));
                    ssl.Write(bytes);
                    ssl.Flush();
                }
                catch (IOException) { }
                catch (AuthenticationException) { }
            }
        }

        private static JObject Error(string code, string message) => new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };

        private JToken Handle(string method, Uri uri, IDictionary<string, string> headers, string body, out int status)
        {
            status = 200;
            var path = Uri.UnescapeDataString(uri.AbsolutePath).TrimEnd('/');
            var query = uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "", StringComparer.OrdinalIgnoreCase);

            if (method == "POST" && path.EndsWith("/oauth2/v2.0/token", StringComparison.OrdinalIgnoreCase))
            {
                var form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : ""));
                // The grant_type and scope fields of the form are never read here, so the stub
                // hands out a token without them. Entra ID answers 400 when either is missing.
                if (!path.StartsWith("/" + TenantId + "/") || form.GetValueOrNull("client_id") != ClientId || form.GetValueOrNull("client_secret") != ClientSecret)
                {
                    status = 401;
                    return new JObject { ["error"] = "invalid_client", ["error_description"] = "AADSTS7000215: Invalid client secret provided." };
                }
                var token = Guid.NewGuid().ToString("N");
                lock (_lock) _tokens.Add(token);
                // A token from this stub stays valid for as long as the server runs, though
                // expires_in says 3600. Entra ID tokens stop working once that time has passed.
                return new JObject { ["token_type"] = "Bearer", ["expires_in"] = 3600, ["ext_expires_in"] = 3600, ["access_token"] = token };
            }

            lock (_lock)
            {
                if (!headers.TryGetValue("Authorization", out var auth) || !auth.StartsWith("Bearer ") || !_tokens.Contains(auth.Substring(7)))
                {
                    status = 401;
                    return Error("AuthenticationFailed", "Authentication failed. The 'Authorization' header is missing or invalid.");
                }

                if (path.Equals("/subscriptions", StringComparison.OrdinalIgnoreCase))
                    return new JObject { ["value"] = new JArray(OtherSubscriptionIds.Select(id => SubscriptionData(id, "Other subscription")).Concat(new[] { SubscriptionData() })) };
                if (!path.StartsWith(Sub, StringComparison.OrdinalIgnoreCase))
                {
                    status = 404;
                    return Error("SubscriptionNotFound", "The subscription could not be found.");
                }
                var rest = path.Substring(Sub.Length);
                // The api-version query parameter is never checked in this stub. Resource Manager
                // rejects a request without it with 400.
                var filter = ParseFilter(query.GetValueOrNull("$filter"));

                if (rest == "") return SubscriptionData();
                if (rest.Equals("/locations", StringComparison.OrdinalIgnoreCase))
                    return new JObject { ["value"] = new JArray(Locations().Select(l => new JObject { ["id"] = Sub + "/locations/" + l, ["name"] = l, ["displayName"] = l, ["type"] = "Region" })) };
                if (rest.Equals("/providers", StringComparison.OrdinalIgnoreCase))
                    return new JObject { ["value"] = new JArray(Providers()) };
                if (rest.Equals("/resourcegroups", StringComparison.OrdinalIgnoreCase))
                    return new JObject { ["value"] = new JArray(_groups.Where(g => Matches(g, filter))) };
                var group = Regex.Match(rest, "^/resourcegroups/([^/]+)$", RegexOptions.IgnoreCase);
                if (group.Success)
                {
                    var match = _groups.FirstOrDefault(g => ((string)g["name"]).Equals(group.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                    if (match == null) { status = 404; return Error("ResourceGroupNotFound", "Resource group '" + group.Groups[1].Value + "' could not be found."); }
                    return match;
                }
                if (rest.Equals("/resources", StringComparison.OrdinalIgnoreCase))
                    return new JObject { ["value"] = new JArray(_resources.Where(r => Matches(r, filter))) };
                if (rest.StartsWith("/providers/Microsoft.AlertsManagement/alerts", StringComparison.OrdinalIgnoreCase))
                    return Alerts(method, path, rest, query, uri, out status);
                var move = Regex.Match(rest, "^/resourcegroups/([^/]+)/(validateMoveResources|moveResources)$", RegexOptions.IgnoreCase);
                if (move.Success && method == "POST")
                    return Move(move.Groups[1].Value, move.Groups[2].Value.Equals("moveResources", StringComparison.OrdinalIgnoreCase), JObject.Parse(body), out status);
                var deployment = Regex.Match(rest, "^/resourcegroups/([^/]+)/providers/Microsoft.Resources/deployments/([^/]+)$", RegexOptions.IgnoreCase);
                if (deployment.Success)
                    return Deployment(method, deployment.Groups[1].Value, deployment.Groups[2].Value, body, out status);
                var tags = Regex.Match(path, "^(.+)/providers/Microsoft.Resources/tags/default$", RegexOptions.IgnoreCase);
                var tagged = tags.Success ? _resources.FirstOrDefault(r => ((string)r["id"]).Equals(tags.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) : null;
                // The tags API: a PATCH merges the tags it names into the resource's, or deletes them.
                if (tagged != null && method == "PATCH")
                {
                    var patch = JObject.Parse(body);
                    var given = (JObject)patch["properties"]?["tags"] ?? new JObject();
                    var current = (JObject)tagged["tags"];
                    // Any operation other than Delete merges here. The Replace operation of the
                    // real tags API swaps the resource's whole tag set for the tags given.
                    if ((string)patch["operation"] == "Delete") foreach (var t in given.Properties()) current.Remove(t.Name);
                    else current.Merge(given);
                    return new JObject { ["id"] = path, ["name"] = "default", ["type"] = "Microsoft.Resources/tags", ["properties"] = new JObject { ["tags"] = tagged["tags"] } };
                }
                var provider = Regex.Match(rest, "^/providers/([^/]+)$", RegexOptions.IgnoreCase);
                var found = provider.Success ? Providers().FirstOrDefault(p => ((string)p["namespace"]).Equals(provider.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) : null;
                if (found != null) return found;
                var resource = _resources.FirstOrDefault(r => ((string)r["id"]).Equals(path, StringComparison.OrdinalIgnoreCase));
                if (resource != null && method == "GET") return resource;
                if (resource != null && method == "DELETE") { _resources.Remove(resource); return null; }
                status = 404;
                return Error("ResourceNotFound", "The resource '" + path + "' was not found.");
            }
        }

        private JToken Alerts(string method, string path, string rest, IDictionary<string, string> query, Uri uri, out int status)
        {
            status = 200;
            var m = Regex.Match(rest, "^/providers/Microsoft.AlertsManagement/alerts(?:/([^/]+))?(?:/(history|changestate))?$", RegexOptions.IgnoreCase);
            if (!m.Success) { status = 404; return Error("NotFound", path); }
            if (!m.Groups[1].Success)
            {
                var list = _alerts.Where(a => query.All(q => !FilterKeys.Contains(q.Key)
                    || string.Equals((string)a["properties"]["essentials"][q.Key], q.Value, StringComparison.OrdinalIgnoreCase))).ToList();
                if (query.TryGetValue("sortBy", out var sortBy) && sortBy != "")
                {
                    list = list.OrderBy(a => sortBy == "name" ? (string)a["name"] : a["properties"]["essentials"][sortBy]?.ToString(), StringComparer.Ordinal).ToList();
                    if (query.GetValueOrNull("sortOrder") == "desc") list.Reverse();
                }
                var skip = int.TryParse(query.GetValueOrNull("skip"), out var s) ? s : 0;
                var pageCount = int.TryParse(query.GetValueOrNull("pageCount"), out var p) && p > 0 ? p : 25;
                var page = new JObject { ["value"] = new JArray(list.Skip(skip).Take(pageCount)) };
                if (skip + pageCount < list.Count)
                {
                    var rebuilt = string.Join("&", query.Where(q => q.Key != "skip").Select(q => q.Key + "=" + Uri.EscapeDataString(q.Value)));
                    page["nextLink"] = Url + uri.AbsolutePath + "?" + rebuilt + "&skip=" + (skip + pageCount);
                }
                return page;
            }
            var alert = _alerts.FirstOrDefault(a => ((string)a["id"]).Equals(path.Substring(0, path.Length - (m.Groups[2].Success ? m.Groups[2].Length + 1 : 0)), StringComparison.OrdinalIgnoreCase));
            if (alert == null) { status = 404; return Error("ResourceNotFound", "Alert '" + m.Groups[1].Value + "' was not found."); }
            var id = (string)alert["id"];
            if (!m.Groups[2].Success) return alert;
            if (m.Groups[2].Value.Equals("history", StringComparison.OrdinalIgnoreCase))
                return new JObject { ["id"] = id + "/history/default", ["name"] = "default", ["type"] = "Microsoft.AlertsManagement/alerts",
                    ["properties"] = new JObject { ["alertId"] = m.Groups[1].Value, ["modifications"] = _history[id] } };
            if (method != "POST") { status = 405; return Error("MethodNotAllowed", method); }
            var essentials = (JObject)alert["properties"]["essentials"];
            var newState = query.GetValueOrNull("newState");
            if (!new[] { "New", "Acknowledged", "Closed" }.Contains(newState)) { status = 400; return Error("InvalidArgument", "newState '" + newState + "' is not valid."); }
            var oldState = (string)essentials["alertState"];
            if (oldState == newState) { status = 304; return null; }
            essentials["alertState"] = newState;
            essentials["lastModifiedDateTime"] = DateTime.UtcNow;
            _history[id].Add(History(id, (string)alert["name"], "StateChange", oldState, newState));
            return alert;
        }

        // Validation and move check that every resource stands in the source group and that the target group exists;
        // the move gives each resource its id in the target group. Both answer 204 when done, 409 when refused.
        private JToken Move(string sourceGroup, bool move, JObject content, out int status)
        {
            status = 409;
            var targetId = (string)content["targetResourceGroup"] ?? "";
            var target = _groups.FirstOrDefault(g => ((string)g["id"]).Equals(targetId, StringComparison.OrdinalIgnoreCase));
            if (target == null) return Error("ResourceMoveValidationFailed", "Target resource group '" + targetId + "' was not found.");
            var moving = new List<JObject>();
            foreach (var id in content["resources"]?.Values<string>() ?? Enumerable.Empty<string>())
            {
                var found = _resources.FirstOrDefault(r => ((string)r["id"]).Equals(id, StringComparison.OrdinalIgnoreCase)
                    && id.StartsWith(Sub + "/resourceGroups/" + sourceGroup + "/", StringComparison.OrdinalIgnoreCase));
                if (found == null) return Error("ResourceMoveValidationFailed", "Resource '" + id + "' is not in resource group '" + sourceGroup + "'.");
                moving.Add(found);
            }
            // Both calls finish at once with 204 in this stub. Resource Manager first answers 202
            // Accepted with a Location header that the caller polls until the outcome is known.
            status = 204;
            if (move)
                foreach (var r in moving) r["id"] = (string)target["id"] + "/providers/" + r["type"] + "/" + r["name"];
            return null;
        }

        // A deployment is accepted Running (201) after its template is checked; the first read after that does the work:
        // the template's resources are put in the group (Incremental) and its outputs worked out. Expressions known:
        // [parameters('name')] and [resourceGroup().location].
        private readonly Dictionary<string, JObject> _deployments = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Action> _pending = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

        private JToken Deployment(string method, string groupName, string name, string body, out int status)
        {
            status = 200;
            var group = _groups.FirstOrDefault(g => ((string)g["name"]).Equals(groupName, StringComparison.OrdinalIgnoreCase));
            if (group == null) { status = 404; return Error("ResourceGroupNotFound", "Resource group '" + groupName + "' could not be found."); }
            var id = (string)group["id"] + "/providers/Microsoft.Resources/deployments/" + name;
            if (method == "GET")
            {
                if (!_deployments.TryGetValue(id, out var existing)) { status = 404; return Error("DeploymentNotFound", "Deployment '" + name + "' could not be found."); }
                if (_pending.TryGetValue(id, out var work)) { _pending.Remove(id); work(); existing["properties"]["provisioningState"] = "Succeeded"; }
                return existing;
            }
            if (method != "PUT") { status = 405; return Error("MethodNotAllowed", method); }
            var properties = (JObject)JObject.Parse(body)["properties"];
            var template = (JObject)properties["template"];
            var given = (JObject)properties["parameters"] ?? new JObject();
            var values = new JObject();
            var created = new List<JObject>();
            var outputs = new JObject();
            try
            {
                foreach (var p in ((JObject)template["parameters"] ?? new JObject()).Properties())
                    values[p.Name] = given[p.Name]?["value"] ?? p.Value["defaultValue"] ?? throw new ArgumentException("The value for the template parameter '" + p.Name + "' is not provided.");
                Func<JToken, JToken> eval = token =>
                {
                    var text = token?.Type == JTokenType.String ? (string)token : null;
                    if (text == null || !text.StartsWith("[") || !text.EndsWith("]")) return token;
                    var parameter = Regex.Match(text, "^\\[parameters\\('([^']+)'\\)\\]$");
                    if (parameter.Success) return values[parameter.Groups[1].Value] ?? throw new ArgumentException("The template parameter '" + parameter.Groups[1].Value + "' is not found.");
                    if (text == "[resourceGroup().location]") return group["location"];
                    throw new ArgumentException("The template expression '" + text + "' is not valid.");
                };
                foreach (var r in template["resources"] ?? new JArray())
                    created.Add(new JObject { ["type"] = eval(r["type"]), ["name"] = eval(r["name"]), ["location"] = eval(r["location"] ?? group["location"]),
                        ["tags"] = r["tags"] ?? new JObject(), ["properties"] = r["properties"] ?? new JObject() });
                foreach (var o in ((JObject)template["outputs"] ?? new JObject()).Properties())
                    outputs[o.Name] = new JObject { ["type"] = o.Value["type"], ["value"] = eval(o.Value["value"]) };
            }
            catch (ArgumentException e) { status = 400; return Error("InvalidTemplate", "Deployment template validation failed: " + e.Message); }
            _pending[id] = () =>
            {
                foreach (var r in created)
                {
                    _resources.RemoveAll(x => ((string)x["id"]).Equals((string)group["id"] + "/providers/" + r["type"] + "/" + r["name"], StringComparison.OrdinalIgnoreCase));
                    AddResource(groupName, (string)r["type"], (string)r["name"], (string)r["location"], ((JObject)r["tags"]).ToObject<Dictionary<string, string>>(), (JObject)r["properties"]);
                }
                _deployments[id]["properties"]["outputs"] = outputs;
            };
            _deployments[id] = new JObject { ["id"] = id, ["name"] = name, ["type"] = "Microsoft.Resources/deployments",
                ["properties"] = new JObject { ["provisioningState"] = "Running", ["mode"] = properties["mode"], ["correlationId"] = Guid.NewGuid().ToString(),
                    ["timestamp"] = DateTime.UtcNow, ["parameters"] = given } };
            // This stub always answers 201, even when a deployment of that name already exists.
            // Resource Manager answers 200 when a PUT updates an existing deployment.
            status = 201;
            return _deployments[id];
        }

        private static readonly HashSet<string> FilterKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "alertState", "severity", "monitorService", "monitorCondition", "targetResource", "targetResourceGroup", "targetResourceType", "alertRule", "smartGroupId" };

        private JObject SubscriptionData() => SubscriptionData(SubscriptionId, "Stand-in subscription");

        private JObject SubscriptionData(string id, string displayName) => new JObject { ["id"] = "/subscriptions/" + id, ["subscriptionId"] = id,
            ["tenantId"] = TenantId, ["displayName"] = displayName, ["state"] = "Enabled", ["tags"] = new JObject() };

        private IEnumerable<string> Locations() => _groups.Concat(_resources).Select(r => (string)r["location"]).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(l => l);

        private IEnumerable<JObject> Providers() => _resources.Select(r => ((string)r["type"]).Split(new[] { '/' }, 2))
            .GroupBy(t => t[0], StringComparer.OrdinalIgnoreCase)
            .Select(g => new JObject
            {
                ["id"] = Sub + "/providers/" + g.Key, ["namespace"] = g.Key, ["registrationState"] = "Registered",
                ["resourceTypes"] = new JArray(g.Select(t => t[1]).Distinct(StringComparer.OrdinalIgnoreCase).Select(t => new JObject
                {
                    ["resourceType"] = t, ["apiVersions"] = new JArray("2023-03-01"),
                    ["locations"] = new JArray(_resources.Where(r => ((string)r["type"]).Equals(g.Key + "/" + t, StringComparison.OrdinalIgnoreCase))
                        .Select(r => (string)r["location"]).Distinct())
                }))
            });

        // $filter as the code writes it: "name eq 'value'" terms joined by "and".
        private static List<KeyValuePair<string, string>> ParseFilter(string filter) =>
            filter == null ? new List<KeyValuePair<string, string>>()
                : Regex.Matches(filter, "(\\w+) eq '((?:[^']|'')*)'").Cast<Match>()
                    .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value.Replace("''", "'"))).ToList();

        private static bool Matches(JObject item, List<KeyValuePair<string, string>> filter) => filter.All(f =>
        {
            var tags = (JObject)item["tags"];
            switch (f.Key.ToLowerInvariant())
            {
                case "tagname": return tags.Properties().Any(p => p.Name.Equals(f.Value, StringComparison.OrdinalIgnoreCase));
                case "tagvalue": return tags.Properties().Any(p => ((string)p.Value) == f.Value);
                case "resourcegroup": return ((string)item["id"]).IndexOf("/resourceGroups/" + f.Value + "/", StringComparison.OrdinalIgnoreCase) >= 0;
                case "resourceid": return ((string)item["id"]).Equals(f.Value, StringComparison.OrdinalIgnoreCase);
                default: return string.Equals((string)item.GetValue(f.Key.Equals("resourceType", StringComparison.OrdinalIgnoreCase) ? "type" : f.Key, StringComparison.OrdinalIgnoreCase), f.Value, StringComparison.OrdinalIgnoreCase);
            }
        });
    }

    internal static class DictionaryExtensions
    {
        public static string GetValueOrNull(this IDictionary<string, string> d, string key) => key != null && d.TryGetValue(key, out var v) ? v : null;
    }
}
