// Stands in for Microsoft Graph v1.0 and its sign-in endpoint as pack 065 calls them: the OAuth2 token endpoint
// ({tenant}/oauth2/v2.0/token, client_credentials or password grant), users (list with $filter/$orderby/$top/$select
// and @odata.nextLink paging, get by id or userPrincipalName, create, update, delete), assignLicense and
// licenseDetails against the tenant's subscribed SKUs, groups (list, get) and their members (list with a type cast,
// get one, add by $ref, remove by $ref). Every Graph call needs a token it handed out.
// An in-memory HttpListener on http://127.0.0.1:{port}/; the pack reaches it through AZURE_AD_LOGIN_URL
// (http://127.0.0.1:{port}) and AZURE_AD_GRAPH_URL (http://127.0.0.1:{port}/v1.0).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Graph.Stub
{
    public class GraphServer
    {
        private static readonly HashSet<string> UserProperties = new HashSet<string>(new[]
        {
            "id", "accountEnabled", "assignedLicenses", "businessPhones", "city", "country", "createdDateTime",
            "deletedDateTime", "department", "displayName", "faxNumber", "givenName", "jobTitle", "surname",
            "lastPasswordChangeDateTime", "mail", "mailNickname", "mobilePhone", "officeLocation", "onPremisesImmutableId",
            "onPremisesLastSyncDateTime", "otherMails", "passwordPolicies", "passwordProfile", "postalCode",
            "preferredLanguage", "state", "streetAddress", "usageLocation", "userPrincipalName", "userType",
        });
        private static readonly HashSet<string> GroupProperties = new HashSet<string>(new[]
        {
            "id", "createdDateTime", "description", "displayName", "groupTypes", "mail", "mailEnabled", "mailNickname",
            "securityEnabled",
        });
        private static readonly JsonSerializerSettings Raw = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly List<JObject> _users = new List<JObject>();
        private readonly List<JObject> _groups = new List<JObject>();
        private readonly List<JObject> _skus = new List<JObject>();
        private readonly Dictionary<string, List<string>> _members = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, string> _apps = new Dictionary<string, string>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private string _baseUrl;

        public GraphServer(string tenantId = "stand-in-tenant") { TenantId = tenantId; }

        public string TenantId { get; }
        /// <summary>Items per page of a list when the request gives no $top.</summary>
        public int PageSize { get; set; } = 100;

        /// <summary>An application registration for the client-credentials grant (and the client of the password grant).</summary>
        public void AddApplication(string clientId, string clientSecret) { lock (_lock) _apps[clientId] = clientSecret; }

        /// <summary>Loads {"skus": [...], "users": [...], "groups": [{..., "members": [upn or group name]}]}.</summary>
        public void Seed(string json)
        {
            var seed = JsonConvert.DeserializeObject<JObject>(json, Raw);
            lock (_lock)
            {
                foreach (JObject sku in seed["skus"] ?? new JArray()) _skus.Add(sku);
                foreach (JObject user in seed["users"] ?? new JArray()) CreateUser(user);
                foreach (JObject group in seed["groups"] ?? new JArray())
                {
                    var members = group["members"] as JArray;
                    group.Remove("members");
                    var id = CreateGroup(group);
                    foreach (var member in members ?? new JArray())
                        _members[id].Add(Find(_users, (string)member)?["id"]?.ToString() ?? _groups.First(g => (string)g["displayName"] == (string)member)["id"].ToString());
                }
            }
        }

        public string CreateUser(JObject user)
        {
            lock (_lock)
            {
                user["id"] = Guid.NewGuid().ToString();
                user["createdDateTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                user["assignedLicenses"] = user["assignedLicenses"] ?? new JArray();
                user["userType"] = user["userType"] ?? "Member";
                _users.Add(user);
                return (string)user["id"];
            }
        }

        public string CreateGroup(JObject group)
        {
            lock (_lock)
            {
                group["id"] = Guid.NewGuid().ToString();
                group["createdDateTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                group["groupTypes"] = group["groupTypes"] ?? new JArray();
                _groups.Add(group);
                _members[(string)group["id"]] = new List<string>();
                return (string)group["id"];
            }
        }

        /// <summary>A user by id or userPrincipalName, as stored (null when there is none).</summary>
        public JObject User(string key) { lock (_lock) return Find(_users, key); }

        public IList<string> Members(string groupId) { lock (_lock) return _members[groupId].ToList(); }

        public void Start(int port)
        {
            _baseUrl = $"http://127.0.0.1:{port}";
            _listener = new HttpListener();
            _listener.Prefixes.Add(_baseUrl + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop() => _listener?.Close();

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

        private void Serve(HttpListenerContext context)
        {
            int status;
            JToken body;
            try
            {
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                lock (_lock) (status, body) = Route(context.Request, text);
            }
            catch (GraphError e) { (status, body) = (e.Status, Error(e.Code, e.Message)); }
            catch (Exception e) { (status, body) = (400, Error("Request_BadRequest", e.Message)); }

            var response = context.Response;
            response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                response.ContentType = "application/json";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        private static JObject Error(string code, string message) =>
            new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message, ["innerError"] = new JObject { ["request-id"] = Guid.NewGuid().ToString(), ["date"] = DateTime.UtcNow.ToString("s") } } };

        private (int, JToken) Route(HttpListenerRequest request, string text)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            var query = HttpUtility.ParseQueryString(request.Url.Query);
            var method = request.HttpMethod;

            if (path.EndsWith("/oauth2/v2.0/token", StringComparison.Ordinal) && method == "POST")
                return Token(path.Split('/')[0], HttpUtility.ParseQueryString(text));

            if (!path.StartsWith("v1.0/", StringComparison.Ordinal))
                throw new GraphError(404, "Request_ResourceNotFound", $"Resource not found for the segment '{path}'.");
            var auth = request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ", StringComparison.Ordinal) || !_tokens.Contains(auth.Substring(7)))
                throw new GraphError(401, "InvalidAuthenticationToken", "Access token is empty or not valid.");

            var s = path.Substring(5).Split('/');
            var input = text.Length > 0 ? JsonConvert.DeserializeObject<JObject>(text, Raw) : null;
            switch (s[0])
            {
                case "users" when s.Length == 1 && method == "GET":
                    return (200, List(_users, UserProperties, query, "users"));
                case "users" when s.Length == 1 && method == "POST":
                    return (201, AddUser(input));
                case "users" when s.Length == 2 && method == "GET":
                    return (200, Select(Get(_users, s[1], "User"), query));
                case "users" when s.Length == 2 && method == "PATCH":
                    UpdateUser(Get(_users, s[1], "User"), input);
                    return (204, null);
                case "users" when s.Length == 2 && method == "DELETE":
                    var user = Get(_users, s[1], "User");
                    _users.Remove(user);
                    foreach (var members in _members.Values) members.Remove((string)user["id"]);
                    return (204, null);
                case "users" when s.Length == 3 && s[2] == "assignLicense" && method == "POST":
                    return (200, AssignLicense(Get(_users, s[1], "User"), input));
                case "users" when s.Length == 3 && s[2] == "licenseDetails" && method == "GET":
                    return (200, new JObject { ["value"] = new JArray(Get(_users, s[1], "User")["assignedLicenses"].Select(LicenseDetails)) });
                case "groups" when s.Length == 1 && method == "GET":
                    return (200, List(_groups, GroupProperties, query, "groups"));
                case "groups" when s.Length == 2 && method == "GET":
                    return (200, Select(Get(_groups, s[1], "Group"), query));
                case "groups" when s.Length >= 3 && s[2] == "members":
                    return GroupMembers(Get(_groups, s[1], "Group"), s.Skip(3).ToArray(), method, query, input);
            }
            throw new GraphError(400, "Request_BadRequest", $"Unsupported request {method} /{path}.");
        }

        private (int, JToken) Token(string tenant, NameValueCollection form)
        {
            if (tenant != TenantId)
                return (400, new JObject { ["error"] = "invalid_request", ["error_description"] = $"AADSTS90002: Tenant '{tenant}' not found." });
            var clientId = form["client_id"] ?? "";
            var valid = form["grant_type"] == "client_credentials"
                ? _apps.TryGetValue(clientId, out var secret) && secret == form["client_secret"]
                : form["grant_type"] == "password" && _apps.ContainsKey(clientId)
                  && Find(_users, form["username"]) is JObject user && (bool?)user["accountEnabled"] != false
                  && (string)user["passwordProfile"]?["password"] == form["password"];
            if (!valid)
                return (401, new JObject { ["error"] = "invalid_client", ["error_description"] = "AADSTS7000215: Invalid client or user credentials." });
            var token = Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            return (200, new JObject { ["token_type"] = "Bearer", ["expires_in"] = 3599, ["access_token"] = token });
        }

        private JObject List(IEnumerable<JObject> source, ISet<string> properties, NameValueCollection query, string resource)
        {
            var items = source;
            if (!string.IsNullOrEmpty(query["$filter"]))
            {
                var filter = new ODataFilter(query["$filter"], properties);
                items = items.Where(filter.Matches);
            }
            var orderBy = (query["$orderby"] ?? "").Trim();
            if (orderBy.Length > 0)
            {
                var parts = orderBy.Split(' ');
                var property = properties.FirstOrDefault(p => p.Equals(parts[0], StringComparison.OrdinalIgnoreCase))
                               ?? throw new GraphError(400, "Request_UnsupportedQuery", $"Could not find a property named '{parts[0]}'.");
                Func<JObject, string> key = o => o.GetValue(property, StringComparison.OrdinalIgnoreCase)?.ToString() ?? "";
                items = parts.Length > 1 && parts[1] == "desc"
                    ? items.OrderByDescending(key, StringComparer.OrdinalIgnoreCase)
                    : items.OrderBy(key, StringComparer.OrdinalIgnoreCase);
            }
            var all = items.ToList();
            var top = int.TryParse(query["$top"], out var t) ? t : PageSize;
            var skip = int.TryParse(query["$skiptoken"], out var k) ? k : 0;
            var result = new JObject { ["@odata.context"] = $"{_baseUrl}/v1.0/$metadata#{resource}" };
            if (query["$count"] == "true") result["@odata.count"] = all.Count;
            result["value"] = new JArray(all.Skip(skip).Take(top).Select(o => Select(o, query)));
            if (skip + top < all.Count)
            {
                var next = HttpUtility.ParseQueryString(query.ToString());
                next["$skiptoken"] = (skip + top).ToString();
                next["$top"] = top.ToString();
                result["@odata.nextLink"] = $"{_baseUrl}/v1.0/{resource}?{next}";
            }
            return result;
        }

        /// <summary>A copy without the password; with $select, only the properties named.</summary>
        private static JObject Select(JObject item, NameValueCollection query)
        {
            var copy = (JObject)item.DeepClone();
            copy.Remove("passwordProfile");
            var select = query["$select"];
            if (string.IsNullOrEmpty(select)) return copy;
            var names = select.Split(',');
            foreach (var property in copy.Properties().ToList())
                if (property.Name != "@odata.type" && !names.Contains(property.Name, StringComparer.OrdinalIgnoreCase))
                    property.Remove();
            return copy;
        }

        private static JObject Find(IEnumerable<JObject> items, string key) =>
            items.FirstOrDefault(o => (string)o["id"] == key || string.Equals((string)o["userPrincipalName"], key, StringComparison.OrdinalIgnoreCase));

        private static JObject Get(IEnumerable<JObject> items, string key, string type) =>
            Find(items, key) ?? throw new GraphError(404, "Request_ResourceNotFound", $"Resource '{key}' does not exist or one of its queried reference-property objects are not present.");

        private JObject AddUser(JObject user)
        {
            foreach (var required in new[] { "accountEnabled", "displayName", "mailNickname", "userPrincipalName", "passwordProfile" })
                if (user?[required] == null)
                    throw new GraphError(400, "Request_BadRequest", $"Invalid value specified for property '{required}' of resource 'User'.");
            if (Find(_users, (string)user["userPrincipalName"]) != null)
                throw new GraphError(400, "Request_BadRequest", "Another object with the same value for property userPrincipalName already exists.");
            CreateUser(user);
            return Select(user, new NameValueCollection());
        }

        private void UpdateUser(JObject user, JObject changes)
        {
            var upn = (string)changes["userPrincipalName"];
            if (upn != null && Find(_users, upn) is JObject other && other != user)
                throw new GraphError(400, "Request_BadRequest", "Another object with the same value for property userPrincipalName already exists.");
            foreach (var property in changes.Properties())
            {
                if (!UserProperties.Contains(property.Name) || property.Name == "id")
                    throw new GraphError(400, "Request_BadRequest", $"Property '{property.Name}' is read-only or does not exist.");
                if (property.Name == "passwordProfile" && user["passwordProfile"] is JObject profile)
                {
                    profile.Merge(property.Value);
                    user["lastPasswordChangeDateTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                }
                else
                    user[property.Name] = property.Value.DeepClone();
            }
        }

        private JObject AssignLicense(JObject user, JObject request)
        {
            var licenses = (JArray)user["assignedLicenses"];
            foreach (var skuId in request["removeLicenses"] as JArray ?? new JArray())
            {
                var assigned = licenses.FirstOrDefault(l => string.Equals((string)l["skuId"], (string)skuId, StringComparison.OrdinalIgnoreCase))
                               ?? throw new GraphError(400, "Request_BadRequest", $"User does not have a corresponding license {skuId}.");
                assigned.Remove();
            }
            foreach (JObject add in request["addLicenses"] as JArray ?? new JArray())
            {
                var sku = Sku((string)add["skuId"]);
                if (user["usageLocation"] == null || user["usageLocation"].Type == JTokenType.Null)
                    throw new GraphError(400, "Request_BadRequest", "License assignment cannot be done for user with invalid usage location.");
                foreach (var plan in add["disabledPlans"] as JArray ?? new JArray())
                    if (!sku["servicePlans"].Any(p => string.Equals((string)p["servicePlanId"], (string)plan, StringComparison.OrdinalIgnoreCase)))
                        throw new GraphError(400, "Request_BadRequest", $"Service plan {plan} is not part of license {sku["skuId"]}.");
                licenses.Where(l => string.Equals((string)l["skuId"], (string)add["skuId"], StringComparison.OrdinalIgnoreCase)).ToList().ForEach(l => l.Remove());
                licenses.Add(new JObject { ["disabledPlans"] = add["disabledPlans"] ?? new JArray(), ["skuId"] = sku["skuId"] });
            }
            return Select(user, new NameValueCollection());
        }

        private JObject Sku(string skuId) =>
            _skus.FirstOrDefault(s => string.Equals((string)s["skuId"], skuId, StringComparison.OrdinalIgnoreCase))
            ?? throw new GraphError(400, "Request_BadRequest", $"License {skuId} does not correspond to a valid company License.");

        private JObject LicenseDetails(JToken assigned)
        {
            var sku = Sku((string)assigned["skuId"]);
            var disabled = ((JArray)assigned["disabledPlans"]).Select(p => ((string)p).ToLowerInvariant()).ToList();
            return new JObject
            {
                ["id"] = Guid.NewGuid().ToString(), ["skuId"] = sku["skuId"], ["skuPartNumber"] = sku["skuPartNumber"],
                ["servicePlans"] = new JArray(sku["servicePlans"].Select(p => new JObject
                {
                    ["servicePlanId"] = p["servicePlanId"], ["servicePlanName"] = p["servicePlanName"], ["appliesTo"] = "User",
                    ["provisioningStatus"] = disabled.Contains(((string)p["servicePlanId"]).ToLowerInvariant()) ? "Disabled" : "Success",
                })),
            };
        }

        private (int, JToken) GroupMembers(JObject group, string[] rest, string method, NameValueCollection query, JObject input)
        {
            var ids = _members[(string)group["id"]];
            if (rest.Length == 1 && rest[0] == "$ref" && method == "POST")
            {
                var memberId = ((string)input?["@odata.id"] ?? "").Split('/').Last();
                if (Member(memberId) == null)
                    throw new GraphError(404, "Request_ResourceNotFound", $"Resource '{memberId}' does not exist or one of its queried reference-property objects are not present.");
                if (ids.Contains(memberId))
                    throw new GraphError(400, "Request_BadRequest", "One or more added object references already exist for the following modified properties: 'members'.");
                ids.Add(memberId);
                return (204, null);
            }
            if (rest.Length == 2 && rest[1] == "$ref" && method == "DELETE")
            {
                if (!ids.Remove(rest[0]))
                    throw new GraphError(404, "Request_ResourceNotFound", $"Resource '{rest[0]}' does not exist or one of its queried reference-property objects are not present.");
                return (204, null);
            }
            if (method != "GET" || rest.Length > 1)
                throw new GraphError(400, "Request_BadRequest", $"Unsupported request {method} on group members.");
            var members = ids.Select(Member).Where(m => m != null);
            if (rest.Length == 1 && rest[0].StartsWith("microsoft.graph.", StringComparison.Ordinal))
            {
                var cast = "#" + rest[0];
                if (cast != "#microsoft.graph.user" && cast != "#microsoft.graph.group")
                    throw new GraphError(400, "Request_BadRequest", $"Type '{rest[0]}' is not a directory object type.");
                members = members.Where(m => (string)m["@odata.type"] == cast);
            }
            else if (rest.Length == 1)
            {
                var member = members.FirstOrDefault(m => (string)m["id"] == rest[0])
                             ?? throw new GraphError(404, "Request_ResourceNotFound", $"Resource '{rest[0]}' does not exist or one of its queried reference-property objects are not present.");
                return (200, Select(member, query));
            }
            var properties = new HashSet<string>(UserProperties.Concat(GroupProperties));
            return (200, List(members, properties, query, $"groups/{group["id"]}/members{(rest.Length == 1 ? "/" + rest[0] : "")}"));
        }

        /// <summary>A user or group as a directoryObject, typed with @odata.type.</summary>
        private JObject Member(string id)
        {
            var user = _users.FirstOrDefault(u => (string)u["id"] == id);
            var item = (JObject)(user ?? _groups.FirstOrDefault(g => (string)g["id"] == id))?.DeepClone();
            if (item != null) item.AddFirst(new JProperty("@odata.type", user != null ? "#microsoft.graph.user" : "#microsoft.graph.group"));
            return item;
        }

        private class GraphError : Exception
        {
            public GraphError(int status, string code, string message) : base(message) { Status = status; Code = code; }
            public int Status { get; }
            public string Code { get; }
        }
    }
}
