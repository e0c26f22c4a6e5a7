// Stands in for a ServiceNow instance that library 026 (and through it pack 037 and module 041) and pack 036 call:
// an HttpListener on http://127.0.0.1:{port}/ serving, from one in-memory Store,
//   REST  {url}/api/now/table/{table}[/{sys_id}]   GET (sysparm_query, sysparm_offset, sysparm_limit), POST, PUT, DELETE
//         {url}/api/now/stats/{table}               GET sysparm_count=true (record count for sysparm_query)
//         {url}/api/now/attachment                  GET (sys_attachment records for sysparm_query)
//         {url}/api/now/attachment/file             POST file_name, table_name, table_sys_id; body = the file
//         {url}/api/now/attachment/{sys_id}/file    GET the file
//         {url}/api/now/import/{staging table}      POST a row, transformed by the active sys_transform_map rows
//         {url}/api/now/identifyreconcile           POST {"items":[{"className","values"}]}, identified by cmdb_identifier_entry
//   OAuth {url}/oauth_token.do                      POST grant_type password, client_credentials or refresh_token
//   SOAP  {url}/{table}.do?WSDL and ?SOAP           (SoapService.cs)
// Requests carry Basic credentials of the configured user or a Bearer token that this stand-in issued.
// Anything in the path before "/api/" is ignored, so ServiceNow URL http://127.0.0.1:{port} points the clients here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceNow.Stub
{
    public partial class ServiceNowServer
    {
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly HashSet<string> _refreshTokens = new HashSet<string>();
        private HttpListener _listener;
        private int _importSets;

        public ServiceNowServer(string user = "admin", string password = "secret", string clientId = "client", string clientSecret = "client-secret")
        {
            User = user;
            Password = password;
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public Store Store { get; } = new Store();
        public string User { get; }
        public string Password { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }
        public string Url { get; private set; }

        public void Start(int port)
        {
            Url = $"http://127.0.0.1:{port}";
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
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
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }

                var path = request.Url.AbsolutePath;
                lock (Store.Lock)
                {
                    if (path.EndsWith("/oauth_token.do", StringComparison.Ordinal))
                    {
                        Token(response, Encoding.UTF8.GetString(body));
                    }
                    else if (!Authenticated(request, out var user))
                    {
                        response.AddHeader("WWW-Authenticate", "Basic realm=\"ServiceNow\"");
                        if (request.Url.Query.Contains("SOAP") || request.Url.Query.Contains("WSDL"))
                        {
                            response.StatusCode = 401;
                        }
                        else
                        {
                            Error(response, 401, "User Not Authenticated", "Required to provide Auth information");
                        }
                    }
                    else if (path.Contains("/api/"))
                    {
                        Rest(request, response, path.Substring(path.IndexOf("/api/", StringComparison.Ordinal) + 5).Split('/').Skip(1).ToArray(), body, user);
                    }
                    else if (path.EndsWith(".do", StringComparison.Ordinal))
                    {
                        Soap(request, response, Path.GetFileNameWithoutExtension(path), body, user);
                    }
                    else
                    {
                        Error(response, 400, "Requested URI does not represent any resource", path);
                    }
                }
            }
            catch (Exception ex)
            {
                Error(response, 500, ex.GetType().Name, ex.Message);
            }
            finally
            {
                response.Close();
            }
        }

        private bool Authenticated(HttpListenerRequest request, out string user)
        {
            user = null;
            var header = request.Headers["Authorization"] ?? "";
            if (header.StartsWith("Basic ", StringComparison.Ordinal))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
                user = pair[0];
                return pair.Length == 2 && pair[0] == User && pair[1] == Password;
            }

            if (header.StartsWith("Bearer ", StringComparison.Ordinal) && _accessTokens.Contains(header.Substring(7)))
            {
                user = User;
                return true;
            }

            return false;
        }

        private void Token(HttpListenerResponse response, string form)
        {
            var values = form.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
            string Value(string key) => values.TryGetValue(key, out var v) ? v : null;
            var granted = Value("client_id") == ClientId && Value("client_secret") == ClientSecret
                && (Value("grant_type") == "client_credentials"
                    || (Value("grant_type") == "password" && Value("username") == User && Value("password") == Password)
                    || (Value("grant_type") == "refresh_token" && _refreshTokens.Contains(Value("refresh_token") ?? "")));
            if (!granted)
            {
                Json(response, 401, new JObject { ["error"] = "access_denied", ["error_description"] = "access_denied" });
                return;
            }

            var access = Guid.NewGuid().ToString("N");
            _accessTokens.Add(access);
            var reply = new JObject { ["access_token"] = access, ["scope"] = "useraccount", ["token_type"] = "Bearer", ["expires_in"] = 1799 };
            if (Value("grant_type") == "password")
            {
                var refresh = Guid.NewGuid().ToString("N");
                _refreshTokens.Add(refresh);
                reply["refresh_token"] = refresh;
            }

            Json(response, 200, reply);
        }

        private void Rest(HttpListenerRequest request, HttpListenerResponse response, string[] route, byte[] body, string user)
        {
            var query = request.QueryString;
            var method = request.HttpMethod;
            var resource = route.Length > 0 ? route[0] : "";
            var table = route.Length > 1 ? route[1] : null;
            if (resource == "table" && table != null)
            {
                var sysId = route.Length > 2 ? route[2] : null;
                if (method == "GET" && sysId == null)
                {
                    var rows = Store.Query(table, query["sysparm_query"]).AsEnumerable();
                    rows = rows.Skip(int.Parse(query["sysparm_offset"] ?? "0", CultureInfo.InvariantCulture));
                    if (query["sysparm_limit"] != null) rows = rows.Take(int.Parse(query["sysparm_limit"], CultureInfo.InvariantCulture));
                    Json(response, 200, new JObject { ["result"] = new JArray(rows.Select(ToJson)) });
                }
                else if (method == "POST" && sysId == null)
                {
                    Json(response, 201, new JObject { ["result"] = ToJson(Store.Insert(table, Store.ToStrings(JObject.Parse(Encoding.UTF8.GetString(body))), user)) });
                }
                else if (sysId == null)
                {
                    Error(response, 405, "Method not Supported", $"{method} needs a sys_id");
                }
                else if (method == "GET" || method == "PUT" || method == "PATCH")
                {
                    var record = method == "GET" ? Store.Get(table, sysId)
                        : Store.Update(table, sysId, Store.ToStrings(JObject.Parse(Encoding.UTF8.GetString(body))), user);
                    if (record == null) NoRecord(response, table, sysId);
                    else Json(response, 200, new JObject { ["result"] = ToJson(record) });
                }
                else if (method == "DELETE")
                {
                    if (Store.Delete(table, sysId)) response.StatusCode = 204;
                    else NoRecord(response, table, sysId);
                }
            }
            else if (resource == "stats" && table != null && method == "GET")
            {
                var count = Store.Query(table, query["sysparm_query"]).Count;
                Json(response, 200, new JObject { ["result"] = new JObject { ["stats"] = new JObject { ["count"] = count.ToString(CultureInfo.InvariantCulture) } } });
            }
            else if (resource == "attachment")
            {
                Attachment(request, response, route, body, user);
            }
            else if (resource == "import" && table != null && method == "POST")
            {
                Import(response, table, Store.ToStrings(JObject.Parse(Encoding.UTF8.GetString(body))), user);
            }
            else if (resource == "identifyreconcile" && method == "POST")
            {
                IdentifyReconcile(response, JObject.Parse(Encoding.UTF8.GetString(body)), user);
            }
            else
            {
                Error(response, 400, "Requested URI does not represent any resource", string.Join("/", route));
            }
        }

        private void Attachment(HttpListenerRequest request, HttpListenerResponse response, string[] route, byte[] body, string user)
        {
            var query = request.QueryString;
            if (route.Length == 1 && request.HttpMethod == "GET")
            {
                var rows = Store.Query("sys_attachment", query["sysparm_query"]);
                Json(response, 200, new JObject { ["result"] = new JArray(rows.Select(ToJson)) });
            }
            else if (route.Length == 2 && route[1] == "file" && request.HttpMethod == "POST")
            {
                if (Store.Get(query["table_name"] ?? "", query["table_sys_id"] ?? "") == null)
                {
                    Error(response, 400, "Invalid table or record", $"{query["table_name"]} {query["table_sys_id"]}");
                    return;
                }

                var record = Attach(query["table_name"], query["table_sys_id"], query["file_name"], request.ContentType ?? "application/octet-stream", body, user);
                Json(response, 201, new JObject { ["result"] = ToJson(record) });
            }
            else if (route.Length == 3 && route[2] == "file" && request.HttpMethod == "GET" && Store.Files.TryGetValue(route[1], out var content))
            {
                response.ContentType = Store.Get("sys_attachment", route[1])?.GetValueOrDefault("content_type");
                response.OutputStream.Write(content, 0, content.Length);
            }
            else
            {
                NoRecord(response, "sys_attachment", route.Length > 1 ? route[1] : "");
            }
        }

        /// <summary>
        /// Stores a file as a sys_attachment record, its content for the REST download and, gzipped, as base64
        /// sys_attachment_doc chunks in position order for the SOAP one.
        /// </summary>
        private Dictionary<string, string> Attach(string table, string sysId, string fileName, string contentType, byte[] content, string user)
        {
            byte[] compressed;
            using (var buffer = new MemoryStream())
            {
                using (var zip = new System.IO.Compression.GZipStream(buffer, System.IO.Compression.CompressionMode.Compress))
                {
                    zip.Write(content, 0, content.Length);
                }

                compressed = buffer.ToArray();
            }

            var record = Store.Insert("sys_attachment", new Dictionary<string, string>
            {
                ["file_name"] = fileName,
                ["table_name"] = table,
                ["table_sys_id"] = sysId,
                ["content_type"] = contentType,
                ["size_bytes"] = content.Length.ToString(CultureInfo.InvariantCulture),
                ["size_compressed"] = compressed.Length.ToString(CultureInfo.InvariantCulture),
                ["compressed"] = "true",
            }, user);
            Store.Files[record["sys_id"]] = content;
            const int chunk = 3000;
            for (var position = 0; position * chunk < compressed.Length; position++)
            {
                var length = Math.Min(chunk, compressed.Length - position * chunk);
                Store.Insert("sys_attachment_doc", new Dictionary<string, string>
                {
                    ["sys_attachment"] = record["sys_id"],
                    ["position"] = position.ToString(CultureInfo.InvariantCulture),
                    ["length"] = length.ToString(CultureInfo.InvariantCulture),
                    ["data"] = Convert.ToBase64String(compressed, position * chunk, length),
                }, user);
            }

            return record;
        }

        /// <summary>
        /// Stores the row in the staging table, then runs each active transform map of that table: the target record whose
        /// coalesce fields all equal the row's is updated, or a new one inserted.
        /// </summary>
        private void Import(HttpListenerResponse response, string staging, Dictionary<string, string> row, string user)
        {
            if (!Store.Table("sys_db_object").Any(t => t["name"] == staging))
            {
                Error(response, 400, "Invalid table", staging);
                return;
            }

            var results = Transform(staging, row, user, out var importSet);
            Json(response, 201, new JObject { ["import_set"] = importSet, ["staging_table"] = staging, ["result"] = new JArray(results) });
        }

        /// <summary>
        /// Stores the row in the staging table, then runs each active transform map of that table: the target record whose
        /// coalesce fields all equal the row's is updated, or a new one inserted.
        /// </summary>
        private List<JObject> Transform(string staging, Dictionary<string, string> row, string user, out string importSet)
        {
            importSet = "ISET" + (10000 + ++_importSets).ToString("0000000", CultureInfo.InvariantCulture);
            row["sys_import_set"] = importSet;
            row["sys_import_state"] = "processed";
            var staged = Store.Insert(staging, row, user);
            var results = new List<JObject>();
            foreach (var map in Store.Query("sys_transform_map", $"active=true^source_table={staging}^ORDERBYorder"))
            {
                var entries = Store.Query("sys_transform_entry", "map=" + map["sys_id"]);
                var values = entries.Where(e => staged.ContainsKey(e["source_field"]))
                    .ToDictionary(e => e["target_field"], e => staged[e["source_field"]]);
                var keys = entries.Where(e => e.GetValueOrDefault("coalesce") == "true" && values.ContainsKey(e["target_field"]))
                    .Select(e => e["target_field"]).ToList();
                var target = map["target_table"];
                var existing = keys.Count == 0 ? null
                    : Store.Table(target).FirstOrDefault(r => keys.All(k => r.GetValueOrDefault(k) == values[k]));
                var record = existing == null ? Store.Insert(target, values, user) : Store.Update(target, existing["sys_id"], values, user);
                results.Add(new JObject
                {
                    ["transform_map"] = map["name"],
                    ["table"] = target,
                    ["display_name"] = "number",
                    ["display_value"] = record.GetValueOrDefault("number") ?? record["sys_id"],
                    ["record_link"] = $"{Url}/api/now/table/{target}/{record["sys_id"]}",
                    ["status"] = existing == null ? "inserted" : "updated",
                    ["sys_id"] = record["sys_id"],
                });
                staged["sys_target_sys_id"] = record["sys_id"];
            }

            return results;
        }

        /// <summary>
        /// Each item is identified in its class table by the attributes of the class's cmdb_identifier_entry rows (in their
        /// order; "name" when it has none): the first rule whose attributes all have values that match one record wins, and
        /// that record is updated; with no match the item is inserted.
        /// </summary>
        private void IdentifyReconcile(HttpListenerResponse response, JObject payload, string user)
        {
            var items = new JArray();
            foreach (JObject item in payload["items"] ?? new JArray())
            {
                var className = (string)item["className"];
                var values = Store.ToStrings((JObject)item["values"] ?? new JObject());
                if (string.IsNullOrEmpty(className) || !Store.Table("sys_db_object").Any(t => t["name"] == className))
                {
                    Error(response, 400, "MISSING_MATCHING_IDENTIFIER", $"Unknown className '{className}'");
                    return;
                }

                var rules = Store.Query("cmdb_identifier_entry", $"applies_to={className}^ORDERBYorder")
                    .Select(r => r["attributes"].Split(',').Select(a => a.Trim()).ToArray()).ToList();
                if (rules.Count == 0) rules.Add(new[] { "name" });
                var attempts = new JArray();
                Dictionary<string, string> match = null;
                foreach (var attributes in rules)
                {
                    if (!attributes.All(a => values.ContainsKey(a) && values[a] != ""))
                    {
                        attempts.Add(new JObject { ["attributes"] = new JArray(attributes), ["attemptResult"] = "SKIPPED" });
                        continue;
                    }

                    match = Store.Table(className).FirstOrDefault(r => attributes.All(a => r.GetValueOrDefault(a) == values[a]));
                    attempts.Add(new JObject { ["attributes"] = new JArray(attributes), ["attemptResult"] = match == null ? "NO_MATCH" : "MATCHED" });
                    if (match != null) break;
                }

                var changed = match != null && values.Any(v => match.GetValueOrDefault(v.Key) != v.Value);
                var record = match == null ? Store.Insert(className, values, user) : changed ? Store.Update(className, match["sys_id"], values, user) : match;
                items.Add(new JObject
                {
                    ["className"] = className,
                    ["operation"] = match == null ? "INSERT" : changed ? "UPDATE" : "NO_CHANGE",
                    ["sysId"] = record["sys_id"],
                    ["identificationAttempts"] = attempts,
                });
            }

            Json(response, 200, new JObject { ["result"] = new JObject { ["items"] = items, ["relations"] = new JArray() } });
        }

        private static JObject ToJson(Dictionary<string, string> record) => JObject.FromObject(record);

        private static void NoRecord(HttpListenerResponse response, string table, string sysId) =>
            Error(response, 404, "No Record found", $"Record doesn't exist or ACL restricts the record retrieval ({table} {sysId})");

        private static void Error(HttpListenerResponse response, int status, string message, string detail) =>
            Json(response, status, new JObject { ["error"] = new JObject { ["message"] = message, ["detail"] = detail }, ["status"] = "failure" });

        private static void Json(HttpListenerResponse response, int status, JObject content)
        {
            var bytes = Encoding.UTF8.GetBytes(content.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json;charset=UTF-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
