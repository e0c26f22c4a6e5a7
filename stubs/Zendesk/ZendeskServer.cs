// Stands in for the Zendesk Support REST API v2 (https://{subdomain}.zendesk.com/api/v2) that part 077's ZendeskClient calls:
// tickets, deleted_tickets, job_statuses, users, groups, organizations, ticket comments, ticket_fields, locales and search,
// with API-token Basic auth ("{email}/token" : token) and a per-minute rate limit answered with 429 and Retry-After.
// An in-memory HttpListener on https://127.0.0.1:{port}/ (and localhost) with the self-signed certificate zendesk.pfx
// (zendesk.crt is its public part, for 127.0.0.1 and localhost). The client builds "https://{SubDomain}.zendesk.com/api/v2",
// so SubDomain "127.0.0.1:{port}/any" points it here: everything in the path up to "api/v2/" is ignored.
// HTTPS on HttpListener is set up the Mono way (run under Mono).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zendesk.Stub
{
    public class ZendeskServer
    {
        public static readonly X509Certificate2 Certificate = LoadCertificate();

        private static readonly string[] StatusOrder = { "new", "open", "pending", "hold", "solved", "closed" };
        private static readonly string[] PriorityOrder = { "low", "normal", "high", "urgent" };

        // Search keywords that are not the JSON name of the field they test.
        private static readonly Dictionary<string, string> SearchFields = new Dictionary<string, string>
        {
            { "created", "created_at" }, { "updated", "updated_at" }, { "due_date", "due_at" }, { "solved", "solved_at" },
            { "ticket_type", "type" }, { "via", "via.channel" }, { "assignee", "assignee_id" }, { "requester", "requester_id" },
            { "submitter", "submitter_id" }, { "group", "group_id" }, { "organization", "organization_id" },
            { "is_suspended", "suspended" }, { "is_verified", "verified" }
        };

        private readonly Dictionary<string, SortedDictionary<long, JObject>> _records = new Dictionary<string, SortedDictionary<long, JObject>>();
        private readonly Dictionary<long, List<JObject>> _comments = new Dictionary<long, List<JObject>>();
        private readonly Dictionary<string, JObject> _jobs = new Dictionary<string, JObject>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private long _nextId = 1;
        private DateTime _windowStart = DateTime.UtcNow;
        private int _windowRequests;

        public string Email { get; }
        public string Token { get; }
        public long AgentId { get; }
        /// <summary>Records per page of a list or search reply.</summary>
        public int PageSize { get; set; } = 100;
        /// <summary>Requests allowed per minute; 0 means no limit.</summary>
        public int RateLimit { get; set; }

        public ZendeskServer(string email = "agent@example.com", string token = "stand-in-token")
        {
            Email = email;
            Token = token;
            foreach (var collection in new[] { "tickets", "deleted_tickets", "groups", "organizations" })
            {
                Records(collection);
            }
            AgentId = Add("users", new JObject { ["name"] = "Agent", ["email"] = email, ["role"] = "admin", ["active"] = true, ["verified"] = true });
            Add("locales", new JObject { ["locale"] = "en-US", ["name"] = "English" });
            foreach (var field in new[] { "subject", "description", "status", "tickettype", "priority", "group", "assignee" })
            {
                Add("ticket_fields", new JObject { ["type"] = field, ["title"] = field, ["active"] = true });
            }
        }

        /// <summary>Stores a record (users, groups, organizations, ticket_fields, locales, tickets) and returns its new id.</summary>
        public long Add(string collection, JObject record)
        {
            lock (_lock)
            {
                var id = _nextId++;
                var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                record["id"] = id;
                record["created_at"] = record["created_at"] ?? now;
                record["updated_at"] = record["updated_at"] ?? now;
                Records(collection)[id] = record;
                return id;
            }
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            // Mono's HttpListener serves https with the certificate held in this field.
            typeof(HttpListener).GetField("certificate", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(_listener, Certificate);
            _listener.Prefixes.Add($"https://127.0.0.1:{port}/");
            _listener.Prefixes.Add($"https://localhost:{port}/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        private static X509Certificate2 LoadCertificate()
        {
            using (var stream = typeof(ZendeskServer).Assembly.GetManifestResourceStream("Zendesk.Stub.zendesk.pfx"))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new X509Certificate2(memory.ToArray(), "", X509KeyStorageFlags.Exportable);
            }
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
                JObject body;
                string retryAfter = null;
                lock (_lock)
                {
                    try
                    {
                        status = Handle(context.Request, out body, ref retryAfter);
                    }
                    catch (Exception exception)
                    {
                        status = 400;
                        body = Error("InvalidRequest", exception.Message);
                    }
                }

                try
                {
                    var response = context.Response;
                    response.StatusCode = status;
                    if (retryAfter != null)
                    {
                        response.AddHeader("Retry-After", retryAfter);
                    }
                    if (body != null)
                    {
                        var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                        response.ContentType = "application/json; charset=utf-8";
                        response.ContentLength64 = bytes.Length;
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    response.Close();
                }
                catch (Exception)
                {
                    // The caller went away; serve the next one.
                }
            }
        }

        private int Handle(HttpListenerRequest request, out JObject body, ref string retryAfter)
        {
            body = null;
            if (!Authorized(request.Headers["Authorization"]))
            {
                body = new JObject { ["error"] = "Couldn't authenticate you" };
                return 401;
            }
            if (RateLimit > 0 && (DateTime.UtcNow - _windowStart).TotalSeconds >= 60)
            {
                _windowStart = DateTime.UtcNow;
                _windowRequests = 0;
            }
            if (RateLimit > 0 && ++_windowRequests > RateLimit)
            {
                retryAfter = Math.Max(1, (int)Math.Ceiling(60 - (DateTime.UtcNow - _windowStart).TotalSeconds)).ToString(CultureInfo.InvariantCulture);
                body = new JObject { ["error"] = "APIRateLimitExceeded", ["description"] = "Rate limit for this account has been exceeded" };
                return 429;
            }

            var path = request.Url.AbsolutePath;
            var apiIndex = path.IndexOf("api/v2/", StringComparison.Ordinal);
            var route = apiIndex < 0 ? path : path.Substring(apiIndex + "api/v2/".Length);
            var method = request.HttpMethod;
            Match match;

            if (route == "search.json" && method == "GET")
            {
                return Search(request, out body);
            }
            if ((match = Regex.Match(route, @"^(tickets|deleted_tickets)/destroy_many(\.json)?$")).Success && method == "DELETE")
            {
                // Any number of ids is accepted here; Zendesk takes at most 100 ids in one bulk
                // delete.
                body = StartJob(match.Groups[1].Value, request.QueryString["ids"] ?? "");
                return 200;
            }
            if ((match = Regex.Match(route, @"^job_statuses/(\w+)(\.json)?$")).Success && method == "GET")
            {
                return Found(_jobs.TryGetValue(match.Groups[1].Value, out var job) ? job : null, "job_status", out body);
            }
            if ((match = Regex.Match(route, @"^tickets/(\d+)/comments\.json$")).Success && method == "GET")
            {
                var ticketId = long.Parse(match.Groups[1].Value);
                if (!Records("tickets").ContainsKey(ticketId))
                {
                    return Found(null, null, out body);
                }
                var sorted = request.QueryString["sort_order"] == "desc" ? Comments(ticketId).AsEnumerable().Reverse() : Comments(ticketId);
                body = Page(request, "comments", sorted.ToList());
                return 200;
            }
            if (route == "tickets.json" && method == "POST")
            {
                return CreateTicket(ReadBody(request)["ticket"] as JObject, out body);
            }
            if ((match = Regex.Match(route, @"^(\w+)(?:/(\d+))?\.json$")).Success && _records.TryGetValue(match.Groups[1].Value, out var records))
            {
                var collection = match.Groups[1].Value;
                if (!match.Groups[2].Success && method == "GET")
                {
                    body = Page(request, collection, records.Values.ToList());
                    return 200;
                }
                if (match.Groups[2].Success)
                {
                    var id = long.Parse(match.Groups[2].Value);
                    records.TryGetValue(id, out var record);
                    var single = collection.TrimEnd('s');
                    switch (method)
                    {
                        case "GET" when collection != "deleted_tickets":
                            if (record != null && collection == "tickets" && request.QueryString["include"] == "comment_count")
                            {
                                record["comment_count"] = Comments(id).Count;
                            }
                            return Found(record, single, out body);
                        case "PUT" when collection == "tickets":
                            return record == null ? Found(null, null, out body) : UpdateTicket(record, ReadBody(request)["ticket"] as JObject, out body);
                        case "DELETE" when collection == "tickets" || collection == "deleted_tickets":
                            if (record == null)
                            {
                                return Found(null, null, out body);
                            }
                            Delete(collection, id);
                            return 204;
                    }
                }
            }

            body = Error("InvalidEndpoint", $"No route for {method} {route}");
            return 404;
        }

        private bool Authorized(string header)
        {
            // Only API-token Basic auth passes here; Zendesk also accepts OAuth bearer tokens.
            if (header == null || !header.StartsWith("Basic ", StringComparison.Ordinal))
            {
                return false;
            }
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))) == $"{Email}/token:{Token}";
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private int CreateTicket(JObject ticket, out JObject body)
        {
            var comment = ticket?["comment"];
            var commentBody = comment?.Type == JTokenType.String ? (string)comment : (string)comment?["body"];
            if (string.IsNullOrEmpty(commentBody))
            {
                body = Error("RecordInvalid", "Record validation errors");
                body["details"] = new JObject { ["base"] = new JArray(new JObject { ["description"] = "Description: cannot be blank", ["error"] = "BlankValue" }) };
                return 422;
            }

            ticket.Remove("comment");
            ticket["status"] = ticket["status"] ?? "new";
            ticket["requester_id"] = ticket["requester_id"] ?? AgentId;
            ticket["submitter_id"] = ticket["submitter_id"] ?? AgentId;
            ticket["description"] = commentBody;
            ticket["raw_subject"] = ticket["subject"];
            ticket["tags"] = ticket["tags"] ?? new JArray();
            ticket["via"] = new JObject { ["channel"] = "api" };
            var id = Add("tickets", ticket);
            AddComment(id, ticket, comment);
            body = new JObject { ["ticket"] = ticket };
            return 201;
        }

        private int UpdateTicket(JObject ticket, JObject changes, out JObject body)
        {
            if (changes != null)
            {
                var comment = changes["comment"];
                changes.Remove("comment");
                ticket.Merge(changes, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                if (comment != null)
                {
                    AddComment((long)ticket["id"], ticket, comment);
                }
                ticket["updated_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            }
            body = new JObject { ["ticket"] = ticket };
            return 200;
        }

        private void AddComment(long ticketId, JObject ticket, JToken comment)
        {
            var text = comment.Type == JTokenType.String ? (string)comment : (string)comment["body"];
            Comments(ticketId).Add(new JObject
            {
                ["id"] = _nextId++,
                ["type"] = "Comment",
                ["author_id"] = (comment as JObject)?["author_id"] ?? ticket["requester_id"],
                ["body"] = text,
                ["public"] = (comment as JObject)?["public"] ?? true,
                ["created_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["attachments"] = new JArray(),
                ["via"] = new JObject { ["channel"] = "api" }
            });
        }

        /// <summary>
        /// A soft delete moves a ticket to deleted_tickets; deleting from there removes it and its comments for good.
        /// </summary>
        private void Delete(string collection, long id)
        {
            var record = Records(collection)[id];
            Records(collection).Remove(id);
            if (collection == "tickets")
            {
                record["deleted_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                Records("deleted_tickets")[id] = record;
            }
            else
            {
                _comments.Remove(id);
            }
        }

        /// <summary>
        /// Bulk deletes run as a job: the reply says "queued", and the job's status, once read, holds one result per id.
        /// </summary>
        private JObject StartJob(string collection, string ids)
        {
            var results = new JArray();
            // The deletes happen here, before the reply says "queued"; in Zendesk the job runs
            // after the reply, so a record can still be listed until its job status reads
            // "completed".
            foreach (var id in ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse))
            {
                var found = Records(collection).ContainsKey(id);
                if (found)
                {
                    Delete(collection, id);
                }
                results.Add(new JObject { ["id"] = id, ["action"] = "delete", ["success"] = found, ["status"] = found ? "Deleted" : "Failed" });
            }

            var jobId = Guid.NewGuid().ToString("N");
            _jobs[jobId] = new JObject { ["id"] = jobId, ["status"] = "completed", ["total"] = results.Count, ["results"] = results };
            return new JObject { ["job_status"] = new JObject { ["id"] = jobId, ["status"] = "queued" } };
        }

        /// <summary>
        /// Query terms: [-]keyword(:|&lt;|&lt;=|&gt;|&gt;=)value or a bare word; "type:" picks the record kind, "none" matches an empty field.
        /// </summary>
        private int Search(HttpListenerRequest request, out JObject body)
        {
            var terms = Regex.Matches(request.QueryString["query"] ?? "", @"(-?)(?:(\w+)(:|<=|>=|<|>))?(""[^""]*""|\S*)").Cast<Match>()
                             .Where(m => m.Length > 0).ToList();
            var type = terms.FirstOrDefault(t => t.Groups[2].Value == "type")?.Groups[4].Value ?? "ticket";
            var results = Records(type == "group" || type == "organization" || type == "user" ? type + "s" : "tickets").Values
                          .Where(record => terms.Where(t => t.Groups[2].Value != "type").All(t => Matches(record, t))).ToList();

            var sortBy = request.QueryString["sort_by"];
            if (!string.IsNullOrEmpty(sortBy))
            {
                results.Sort((a, b) => Compare(sortBy, a.SelectToken(Field(sortBy)), b.SelectToken(Field(sortBy))?.ToString()));
                if (request.QueryString["sort_order"] != "asc")
                {
                    results.Reverse();
                }
            }

            // The results carry no result_type field, unlike Zendesk search, which tags each
            // result with its kind.
            body = Page(request, "results", results);
            return 200;
        }

        private static string Field(string keyword) => SearchFields.TryGetValue(keyword, out var field) ? field : keyword;

        private static bool Matches(JObject record, Match term)
        {
            var keyword = term.Groups[2].Value;
            var op = term.Groups[3].Value;
            var value = term.Groups[4].Value.Trim('"');
            bool result;
            if (keyword.Length == 0)
            {
                result = record.Descendants().OfType<JValue>().Any(v => v.Type == JTokenType.String && ContainsWord((string)v, value));
            }
            else
            {
                var token = record.SelectToken(Field(keyword));
                var values = token is JArray array ? array.Select(t => t.ToString()).ToList() : new List<string> { token?.ToString() };
                if (value == "none")
                {
                    result = values.All(string.IsNullOrEmpty);
                }
                else if (op == ":")
                {
                    result = values.Any(v => v != null && (ContainsWord(v, value) || SameDate(v, value)));
                }
                else
                {
                    var comparison = Compare(keyword, token, value);
                    result = token != null && (op == "<" ? comparison < 0 : op == "<=" ? comparison <= 0 : op == ">" ? comparison > 0 : comparison >= 0);
                }
            }

            return term.Groups[1].Value == "-" ? !result : result;
        }

        private static bool ContainsWord(string text, string word) =>
            string.Equals(text, word, StringComparison.OrdinalIgnoreCase) ||
            Regex.Split(text, @"[^\w@.]+").Any(part => string.Equals(part.TrimEnd('.'), word, StringComparison.OrdinalIgnoreCase));

        private static bool SameDate(string field, string value) =>
            value.Length == 10 && DateTime.TryParse(field, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var date) && date.ToString("yyyy-MM-dd") == value;

        /// <summary>Status and priority compare by their rank, dates as instants, numbers as numbers, the rest as text.</summary>
        private static int Compare(string keyword, JToken token, string value)
        {
            var text = token?.ToString();
            var order = keyword == "status" ? StatusOrder : keyword == "priority" ? PriorityOrder : null;
            if (order != null)
            {
                return Array.IndexOf(order, text).CompareTo(Array.IndexOf(order, value));
            }
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var left) &&
                DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var right))
            {
                return left.CompareTo(right);
            }
            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var leftNumber) &&
                decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var rightNumber))
            {
                return leftNumber.CompareTo(rightNumber);
            }
            return string.Compare(text, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// One page of records under the name given, with next_page as the absolute URL of the following page, or null.
        /// </summary>
        private JObject Page(HttpListenerRequest request, string name, IList<JObject> records)
        {
            // The per_page parameter is ignored, so every page holds PageSize records; Zendesk
            // honours per_page up to 100.
            int.TryParse(request.QueryString["page"], out var page);
            page = Math.Max(page, 1);
            string nextPage = null;
            if (page * PageSize < records.Count)
            {
                var query = WithQuery(request.QueryString, "page", (page + 1).ToString(CultureInfo.InvariantCulture));
                nextPage = $"{request.Url.GetLeftPart(UriPartial.Path)}?{query}";
            }
            return new JObject
            {
                [name] = new JArray(records.Skip((page - 1) * PageSize).Take(PageSize)),
                ["next_page"] = nextPage,
                ["count"] = records.Count
            };
        }

        private static string WithQuery(System.Collections.Specialized.NameValueCollection query, string key, string value) =>
            string.Join("&", query.AllKeys.Where(k => k != null && k != key).Select(k => $"{k}={Uri.EscapeDataString(query[k])}")
                                .Concat(new[] { $"{key}={value}" }));

        private static JObject ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                var text = reader.ReadToEnd();
                // Dates stay the strings they were sent as.
                return JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new JObject();
            }
        }

        private static int Found(JObject record, string name, out JObject body)
        {
            body = record == null ? Error("RecordNotFound", "Not found") : new JObject { [name] = record };
            return record == null ? 404 : 200;
        }

        private static JObject Error(string error, string description) => new JObject { ["error"] = error, ["description"] = description };

        private List<JObject> Comments(long ticketId)
        {
            if (!_comments.TryGetValue(ticketId, out var comments))
            {
                _comments[ticketId] = comments = new List<JObject>();
            }
            return comments;
        }

        private SortedDictionary<long, JObject> Records(string collection)
        {
            if (!_records.TryGetValue(collection, out var records))
            {
                _records[collection] = records = new SortedDictionary<long, JObject>();
            }
            return records;
        }
    }
}
