// Stands in for the Jira REST API (http(s)://{site}/rest/api/2 and /rest/api/3) that library 014's JiraClient (module 013),
// library 053 and pack 009 call: serverInfo, issue (create, read, edit, delete, assignee, editmeta, createmeta), search/jql and
// search, comments, work logs (with the remaining estimate adjusted), watchers, attachments (multipart upload, content),
// transitions, field, issuetype, project, priority, status, resolution, JQL autocomplete data, users and groups.
// An in-memory HttpListener on http://127.0.0.1:{port}/ with Basic auth (user : API token). One project (DEMO) with its issue
// types, statuses, priorities, transitions and fields is made at start; issues, comments, work logs, watchers and attachments
// are kept in memory. JQL: clauses joined by AND (=, !=, ~, !~, >, >=, <, <=, in, not in, is, is not) and ORDER BY.
// In API version 3 comment and work log bodies are documents (their text is read for renderedBody); in version 2 plain text.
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

namespace Jira.Stub
{
    public class JiraServer
    {
        public const string ProjectKey = "DEMO";

        private readonly object _lock = new object();
        private readonly List<JObject> _users = new List<JObject>();
        private readonly List<JObject> _groups = new List<JObject>();
        private readonly List<JObject> _projects = new List<JObject>();
        private readonly List<JObject> _issueTypes = new List<JObject>();
        private readonly List<JObject> _statuses = new List<JObject>();
        private readonly List<JObject> _priorities = new List<JObject>();
        private readonly List<JObject> _resolutions = new List<JObject>();
        private readonly List<JObject> _transitions = new List<JObject>();
        private readonly List<JObject> _fields = new List<JObject>();
        private readonly List<JObject> _issues = new List<JObject>();
        private readonly Dictionary<string, int> _lastIssueNumbers = new Dictionary<string, int>();
        private readonly Dictionary<string, byte[]> _contents = new Dictionary<string, byte[]>();
        private HttpListener _listener;
        private int _nextId = 10100;

        public string User { get; }
        public string Token { get; }
        /// <summary>What serverInfo answers: "Cloud" or "Server".</summary>
        public string DeploymentType { get; set; } = "Cloud";
        /// <summary>Items per page of the paged replies.</summary>
        public int PageSize { get; set; } = 50;
        public string BaseUrl { get; private set; }

        public JiraServer(string user = "admin@example.com", string token = "stand-in-token")
        {
            User = user;
            Token = token;
            AddUser("5b10a2844c20165700ede21g", user, "Administrator");
            AddUser("5b10ac8d82e05b22cc7d4ef5", "mia@example.com", "Mia Krystof");
            _users.Add(new JObject { ["accountId"] = "557058:bot", ["name"] = "bot", ["displayName"] = "Automation", ["active"] = true, ["accountType"] = "app" });
            _groups.Add(new JObject { ["groupId"] = "276f955c-63d7-42c8-9520-92d01dca0625", ["name"] = "jira-administrators" });
            _groups.Add(new JObject { ["groupId"] = "6e87dc72-4f1f-421f-9382-2fee8b652487", ["name"] = "jira-software-users" });
            _projects.Add(new JObject { ["id"] = "10000", ["key"] = ProjectKey, ["name"] = "Demo" });
            _issueTypes.Add(new JObject { ["id"] = "10001", ["name"] = "Task", ["description"] = "A task.", ["subtask"] = false });
            _issueTypes.Add(new JObject { ["id"] = "10002", ["name"] = "Bug", ["description"] = "A problem.", ["subtask"] = false });
            foreach (var (id, name, category) in new[] { ("1", "To Do", "new"), ("3", "In Progress", "indeterminate"), ("10001", "Done", "done") })
            {
                _statuses.Add(new JObject { ["id"] = id, ["name"] = name, ["statusCategory"] = new JObject { ["key"] = category } });
            }
            foreach (var (id, name) in new[] { ("2", "High"), ("3", "Medium"), ("4", "Low") })
            {
                _priorities.Add(new JObject { ["id"] = id, ["name"] = name });
            }
            _resolutions.Add(new JObject { ["id"] = "10000", ["name"] = "Done", ["isDefault"] = true });
            _resolutions.Add(new JObject { ["id"] = "10001", ["name"] = "Won't Do", ["isDefault"] = false });
            foreach (var (id, name, to) in new[] { ("11", "Start Progress", "3"), ("21", "Done", "10001"), ("31", "Reopen", "1") })
            {
                _transitions.Add(new JObject { ["id"] = id, ["name"] = name, ["to"] = Find(_statuses, to), ["isGlobal"] = true, ["isInitial"] = false, ["isAvailable"] = true, ["isConditional"] = false, ["isLooped"] = false });
            }
            AddField("summary", "Summary", new JObject { ["type"] = "string", ["system"] = "summary" }, true);
            AddField("description", "Description", new JObject { ["type"] = "string", ["system"] = "description" }, true);
            AddField("issuetype", "Issue Type", new JObject { ["type"] = "issuetype", ["system"] = "issuetype" }, true, "type");
            AddField("project", "Project", new JObject { ["type"] = "project", ["system"] = "project" }, true);
            AddField("status", "Status", new JObject { ["type"] = "status", ["system"] = "status" }, false);
            AddField("priority", "Priority", new JObject { ["type"] = "priority", ["system"] = "priority" }, true);
            AddField("assignee", "Assignee", new JObject { ["type"] = "user", ["system"] = "assignee" }, true);
            AddField("reporter", "Reporter", new JObject { ["type"] = "user", ["system"] = "reporter" }, false);
            AddField("labels", "Labels", new JObject { ["type"] = "array", ["items"] = "string", ["system"] = "labels" }, true);
            AddField("duedate", "Due date", new JObject { ["type"] = "date", ["system"] = "duedate" }, true);
            AddField("created", "Created", new JObject { ["type"] = "datetime", ["system"] = "created" }, false);
            AddField("updated", "Updated", new JObject { ["type"] = "datetime", ["system"] = "updated" }, false);
            AddField("timetracking", "Time tracking", new JObject { ["type"] = "timetracking", ["system"] = "timetracking" }, true);
            AddField("customfield_10010", "Story Points", new JObject { ["type"] = "number", ["custom"] = "com.atlassian.jira.plugin.system.customfieldtypes:float", ["customId"] = 10010 }, true);
            AddField("customfield_10020", "Team", new JObject { ["type"] = "option", ["custom"] = "com.atlassian.jira.plugin.system.customfieldtypes:select", ["customId"] = 10020 }, true);
            Find(_fields, "customfield_10020")["allowedValues"] = new JArray(new JObject { ["id"] = "10100", ["value"] = "Red" }, new JObject { ["id"] = "10101", ["value"] = "Blue" });
        }

        public void Start(int port)
        {
            BaseUrl = $"http://127.0.0.1:{port}";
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

        /// <summary>Hides the signed-in user's email address, as a profile visibility setting does.</summary>
        public void HideEmailAddress()
        {
            lock (_lock)
            {
                _users[0].Remove("emailAddress");
            }
        }

        /// <summary>The stored issue (key or id), as the server keeps it, or null.</summary>
        public JObject Issue(string idOrKey)
        {
            lock (_lock)
            {
                return _issues.FirstOrDefault(i => (string)i["key"] == idOrKey || (string)i["id"] == idOrKey);
            }
        }

        /// <summary>Makes an issue in the project the way a create call would, and returns its key.</summary>
        public string AddIssue(string summary, string type = "Task", JObject fields = null)
        {
            lock (_lock)
            {
                var values = fields ?? new JObject();
                values["summary"] = summary;
                values["project"] = new JObject { ["key"] = ProjectKey };
                values["issuetype"] = new JObject { ["name"] = type };
                return (string)((JObject)CreateIssue(values, _users[0]))["key"];
            }
        }

        private void AddUser(string accountId, string email, string displayName)
        {
            _users.Add(new JObject
            {
                ["accountId"] = accountId, ["name"] = email.Split('@')[0], ["key"] = email.Split('@')[0], ["emailAddress"] = email,
                ["displayName"] = displayName, ["active"] = true, ["accountType"] = "atlassian", ["locale"] = "en_US", ["timeZone"] = "Europe/London"
            });
        }

        private void AddField(string id, string name, JObject schema, bool editable, params string[] aliases)
        {
            var custom = schema["customId"] != null;
            var clauses = new List<string> { id };
            if (custom) clauses = new List<string> { $"cf[{schema["customId"]}]", name };
            clauses.AddRange(aliases);
            _fields.Add(new JObject
            {
                ["id"] = id, ["key"] = id, ["name"] = name, ["custom"] = custom, ["orderable"] = editable, ["navigable"] = true, ["searchable"] = true,
                ["clauseNames"] = new JArray(clauses), ["schema"] = schema, ["editable"] = editable
            });
        }

        private static JObject Find(IEnumerable<JObject> items, string value, params string[] names)
        {
            if (value == null) return null;
            var keys = names.Length == 0 ? new[] { "id", "key", "name", "accountId" } : names;
            return items.FirstOrDefault(i => keys.Any(k => string.Equals((string)i[k], value, StringComparison.OrdinalIgnoreCase)));
        }

        private void Listen()
        {
            var listener = _listener;
            while (listener != null && listener.IsListening)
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

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var reply = Handle(context.Request);
                response.StatusCode = reply.Status;
                var bytes = reply.Bytes ?? (reply.Body == null ? new byte[0] : Encoding.UTF8.GetBytes(reply.Body.ToString(Formatting.None)));
                response.ContentType = reply.Bytes != null ? "application/octet-stream" : "application/json;charset=UTF-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                var bytes = Encoding.UTF8.GetBytes(new JObject { ["errorMessages"] = new JArray(e.Message) }.ToString());
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                response.Close();
            }
        }

        private sealed class Reply
        {
            public int Status = 200;
            public JToken Body;
            public byte[] Bytes;
        }

        private static Reply Ok(JToken body) => new Reply { Body = body };
        private static Reply NoContent() => new Reply { Status = 204 };
        private static Reply Error(int status, string message, JObject errors = null) =>
            new Reply { Status = status, Body = new JObject { ["errorMessages"] = message == null ? new JArray() : new JArray(message), ["errors"] = errors ?? new JObject() } };
        private static Reply NotFound(string what) => Error(404, $"{what} does not exist or you do not have permission to see it.");

        private Reply Handle(HttpListenerRequest request)
        {
            var user = Authenticate(request.Headers["Authorization"]);
            if (user == null)
            {
                return Error(401, "Client must be authenticated to access this resource.");
            }

            var path = request.Url.AbsolutePath;
            if (path.EndsWith("/rest/capabilities", StringComparison.Ordinal))
            {
                return Ok(new JObject { ["capabilities"] = new JObject { ["list-project-issuetypes"] = BaseUrl + "/rest/api/2/issue/createmeta/$projectKey/issuetypes", ["list-issuetype-fields"] = BaseUrl + "/rest/api/2/issue/createmeta/$projectKey/issuetypes/$issueTypeId" } });
            }

            var match = Regex.Match(path, @"/rest/api/(\d+)/(.*)$");
            if (!match.Success)
            {
                return NotFound("The resource");
            }

            var version = int.Parse(match.Groups[1].Value);
            var segments = match.Groups[2].Value.TrimEnd('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var query = request.QueryString;
            byte[] raw;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                raw = memory.ToArray();
            }

            JToken body = null;
            if (raw.Length > 0 && (request.ContentType ?? "").StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                body = JToken.Parse(Encoding.UTF8.GetString(raw));
            }

            lock (_lock)
            {
                return Route(request.HttpMethod, version, segments, query, body, raw, request.ContentType, user);
            }
        }

        private JObject Authenticate(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.Ordinal)) return null;
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
            return pair.Length == 2 && pair[0] == User && pair[1] == Token ? _users[0] : null;
        }

        private Reply Route(string method, int version, string[] s, System.Collections.Specialized.NameValueCollection query, JToken body, byte[] raw, string contentType, JObject user)
        {
            var route = method + " " + string.Join("/", s.Select((x, i) => i > 0 && (s[i - 1] == "issue" || s[i - 1] == "comment" || s[i - 1] == "worklog" || s[i - 1] == "attachment" || s[i - 1] == "content" || s[i - 1] == "project" || s[i - 1] == "createmeta" || s[i - 1] == "issuetypes") && !IsWord(x) ? "{}" : x));
            switch (route)
            {
                case "GET serverInfo":
                    return Ok(new JObject { ["baseUrl"] = BaseUrl, ["version"] = "1001.0.0", ["deploymentType"] = DeploymentType });
                case "GET field":
                    return Ok(new JArray(_fields.Select(f => (JObject)f.DeepClone())));
                case "GET issuetype":
                    return Ok(new JArray(_issueTypes));
                case "GET priority":
                    return Ok(new JArray(_priorities));
                case "GET status":
                    return Ok(new JArray(_statuses));
                case "GET resolution":
                    return Ok(new JArray(_resolutions));
                case "GET project":
                    return Ok(new JArray(_projects));
                case "GET project/search":
                    return Page(_projects, query);
                case "GET resolution/search":
                    return Page(_resolutions, query);
                case "GET statuses/search":
                    return Page(_statuses.Where(x => query["statusCategory"] == null || (string)x["statusCategory"]["key"] == query["statusCategory"]).ToList(), query);
                case "GET project/{}/role":
                    return Find(_projects, s[1]) == null ? NotFound("The project") : Ok(new JObject { ["Administrators"] = BaseUrl + "/role/10002", ["Developers"] = BaseUrl + "/role/10001" });
                case "GET project/{}/components":
                    return Find(_projects, s[1]) == null ? NotFound("The project") : Ok(new JArray());
                case "GET jql/autocompletedata":
                    return Ok(new JObject { ["visibleFieldNames"] = new JArray(_fields.Select(AutocompleteEntry)) });
                case "GET jql/autocompletedata/suggestions":
                    return Ok(new JObject { ["results"] = new JArray(Suggestions(query["fieldName"], query["fieldValue"])) });
                case "GET user":
                    return Find(_users, query["accountId"] ?? query["username"], "accountId", "name") is JObject found ? Ok(found) : NotFound("The user");
                case "GET users":
                case "GET users/search":
                    return Ok(new JArray(_users.Take(int.TryParse(query["maxResults"], out var max) ? max : 50)));
                case "GET user/assignable/search":
                case "GET user/assignable/multiProjectSearch":
                    return Ok(new JArray(Skip(_users.Where(u => (string)u["accountType"] != "app").ToList(), query)));
                case "GET group/bulk":
                    return Page(_groups.Where(g => query.GetValues("groupName") == null || query.GetValues("groupName").Contains((string)g["name"])).ToList(), query);
                case "GET groups/picker":
                    return Ok(new JObject { ["groups"] = new JArray(_groups) });
                case "GET issue/createmeta/{}/issuetypes":
                    return Find(_projects, s[2]) == null ? NotFound("The project") : CreateMetaPage(_issueTypes, query, "issueTypes");
                case "GET issue/createmeta/{}/issuetypes/{}":
                    return Find(_issueTypes, s[4], "id") == null ? NotFound("The issue type") : CreateMetaPage(_fields.Where(f => (bool)f["editable"] || (string)f["id"] == "project" || (string)f["id"] == "issuetype").Select(f => FieldMeta(f, true)).ToList(), query, "fields");
                case "GET issue/createmeta":
                    return Ok(new JObject { ["projects"] = new JArray(_projects.Select(p => new JObject(p) { ["issuetypes"] = new JArray(_issueTypes.Select(t => new JObject(t) { ["fields"] = new JObject(_fields.Where(f => (bool)f["editable"]).Select(f => new JProperty((string)f["id"], FieldMeta(f, false)))) })) })) });
                case "POST issue":
                    return CreateIssueReply(body?["fields"] as JObject, user);
                case "POST search/jql":
                    // Here nextPageToken is the offset of the next issue, written as a number, and
                    // it is read back with int.Parse. In Jira Cloud the token is opaque, so a
                    // client should pass it back unchanged and never build or parse it.
                    return Search((string)body?["jql"], body?["nextPageToken"] == null ? 0 : int.Parse((string)body["nextPageToken"]), (int?)body?["maxResults"] ?? PageSize, true);
                case "POST search":
                    return Search((string)body?["jql"], (int?)body?["startAt"] ?? 0, (int?)body?["maxResults"] ?? PageSize, false);
                case "GET search":
                case "GET search/jql":
                    return Search(query["jql"], int.TryParse(query["startAt"], out var start) ? start : 0, int.TryParse(query["maxResults"], out var size) ? size : PageSize, s.Length > 1);
                case "GET attachment/{}":
                    return FindAttachment(s[1], out _) is JObject meta ? Ok(meta) : NotFound("The attachment");
                case "GET attachment/content/{}":
                    return _contents.TryGetValue(s[2], out var content) ? new Reply { Bytes = content } : NotFound("The attachment");
                case "DELETE attachment/{}":
                    if (!(FindAttachment(s[1], out var owner) is JObject attachment)) return NotFound("The attachment");
                    ((JArray)owner["fields"]["attachment"]).Remove(attachment);
                    _contents.Remove(s[1]);
                    return NoContent();
                case "GET attachment/meta":
                    return Ok(new JObject { ["enabled"] = true, ["uploadLimit"] = 10485760 });
            }

            if (s.Length < 2 || s[0] != "issue")
            {
                return NotFound("The resource");
            }

            var issue = Issue(s[1]);
            if (issue == null)
            {
                return NotFound("Issue");
            }

            var fields = (JObject)issue["fields"];
            switch (route)
            {
                case "GET issue/{}":
                    return Ok(Render(issue, version));
                case "PUT issue/{}":
                    var invalid = SetFields(issue, body?["fields"] as JObject ?? new JObject(), false);
                    if (invalid != null) return invalid;
                    if (body?["update"]?["comment"] is JArray adds) foreach (var add in adds) AddComment(issue, (JObject)add["add"], user, version);
                    Touch(issue);
                    return NoContent();
                case "DELETE issue/{}":
                    _issues.Remove(issue);
                    return NoContent();
                case "PUT issue/{}/assignee":
                    var assignee = body?["accountId"] ?? body?["name"];
                    if (assignee != null && assignee.Type != JTokenType.Null && Find(_users, (string)assignee, "accountId", "name") == null) return Error(400, null, new JObject { ["assignee"] = "User does not exist." });
                    fields["assignee"] = assignee == null || assignee.Type == JTokenType.Null ? null : Find(_users, (string)assignee, "accountId", "name");
                    Touch(issue);
                    return NoContent();
                case "GET issue/{}/editmeta":
                    return Ok(new JObject { ["fields"] = new JObject(_fields.Where(f => (bool)f["editable"]).Select(f => new JProperty((string)f["id"], FieldMeta(f, false)))) });
                case "GET issue/{}/transitions":
                    return Ok(new JObject { ["transitions"] = new JArray(_transitions.Where(t => (string)t["to"]["id"] != (string)fields["status"]["id"]).Select(t => new JObject(t) { ["fields"] = new JObject() })) });
                case "POST issue/{}/transitions":
                    var transition = Find(_transitions, (string)body?["transition"]?["id"], "id");
                    if (transition == null || (string)transition["to"]["id"] == (string)fields["status"]["id"]) return Error(400, "It seems that you have tried to perform a workflow operation (" + body?["transition"]?["id"] + ") that is not valid for the current state of this issue.");
                    var bad = SetFields(issue, body["fields"] as JObject ?? new JObject(), false);
                    if (bad != null) return bad;
                    fields["status"] = transition["to"].DeepClone();
                    fields["resolution"] = (string)transition["to"]["id"] == "10001" ? (JToken)_resolutions[0] : null;
                    if (body["update"]?["comment"] is JArray comments) foreach (var add in comments) AddComment(issue, (JObject)add["add"], user, version);
                    Touch(issue);
                    return NoContent();
                case "GET issue/{}/comment":
                    return Paged(((JArray)fields["comment"]["comments"]).Cast<JObject>().ToList(), query, "comments");
                case "POST issue/{}/comment":
                    return new Reply { Status = 201, Body = AddComment(issue, (JObject)body, user, version) };
                case "GET issue/{}/comment/{}":
                case "PUT issue/{}/comment/{}":
                case "DELETE issue/{}/comment/{}":
                    var comment = Find(((JArray)fields["comment"]["comments"]).Cast<JObject>(), s[3], "id");
                    if (comment == null) return NotFound("The comment");
                    if (method == "DELETE") { ((JArray)fields["comment"]["comments"]).Remove(comment); fields["comment"]["total"] = fields["comment"]["comments"].Count(); return NoContent(); }
                    if (method == "PUT") { SetBody(comment, body, user, version); }
                    return Ok(comment);
                case "GET issue/{}/worklog":
                    return Paged(((JArray)fields["worklog"]["worklogs"]).Cast<JObject>().ToList(), query, "worklogs");
                case "POST issue/{}/worklog":
                    return AddWorklog(issue, (JObject)body, query, user, version);
                case "PUT issue/{}/worklog/{}":
                case "DELETE issue/{}/worklog/{}":
                case "GET issue/{}/worklog/{}":
                    var worklog = Find(((JArray)fields["worklog"]["worklogs"]).Cast<JObject>(), s[3], "id");
                    if (worklog == null) return NotFound("The work log");
                    if (method == "GET") return Ok(worklog);
                    return method == "PUT" ? UpdateWorklog(issue, worklog, (JObject)body, query, user, version) : DeleteWorklog(issue, worklog, query);
                case "GET issue/{}/watchers":
                    var watchers = (JArray)fields["watches"]["watchers"];
                    return Ok(new JObject { ["watchCount"] = watchers.Count, ["isWatching"] = watchers.Any(w => (string)w["accountId"] == (string)user["accountId"]), ["watchers"] = watchers });
                case "POST issue/{}/watchers":
                    var watcher = Find(_users, body?.Type == JTokenType.String ? (string)body : (string)user["accountId"], "accountId", "name");
                    if (watcher == null) return Error(400, "The user does not exist.");
                    if (!fields["watches"]["watchers"].Any(w => (string)w["accountId"] == (string)watcher["accountId"])) ((JArray)fields["watches"]["watchers"]).Add(watcher.DeepClone());
                    fields["watches"]["watchCount"] = fields["watches"]["watchers"].Count();
                    return NoContent();
                case "DELETE issue/{}/watchers":
                    var gone = fields["watches"]["watchers"].FirstOrDefault(w => (string)w["accountId"] == (query["accountId"] ?? "") || (string)w["name"] == (query["username"] ?? ""));
                    if (gone == null) return NotFound("The watcher");
                    gone.Remove();
                    fields["watches"]["watchCount"] = fields["watches"]["watchers"].Count();
                    return NoContent();
                case "POST issue/{}/attachments":
                    // This stub accepts an upload whether or not it carries the X-Atlassian-Token:
                    // no-check header. Jira refuses an attachment upload that lacks that header.
                    return AddAttachments(issue, raw, contentType, user);
            }

            return NotFound("The resource");
        }

        private static bool IsWord(string segment) => segment == "search" || segment == "content" || segment == "meta" || segment == "createmeta";

        private static IEnumerable<JObject> Skip(IList<JObject> items, System.Collections.Specialized.NameValueCollection query)
        {
            var start = int.TryParse(query["startAt"], out var s) ? s : 0;
            var max = int.TryParse(query["maxResults"], out var m) ? m : 50;
            return items.Skip(start).Take(max);
        }

        /// <summary>A values page with isLast, as the newer search endpoints answer.</summary>
        private Reply Page(IList<JObject> items, System.Collections.Specialized.NameValueCollection query)
        {
            var start = int.TryParse(query["startAt"], out var s) ? s : 0;
            var max = Math.Min(int.TryParse(query["maxResults"], out var m) ? m : PageSize, PageSize);
            var page = items.Skip(start).Take(max).ToList();
            return Ok(new JObject { ["startAt"] = start, ["maxResults"] = max, ["total"] = items.Count, ["isLast"] = start + page.Count >= items.Count, ["values"] = new JArray(page) });
        }

        /// <summary>A page under its own name with startAt and total, as createmeta, comments and work logs answer.</summary>
        private Reply Paged(IList<JObject> items, System.Collections.Specialized.NameValueCollection query, string name)
        {
            var start = int.TryParse(query["startAt"], out var s) ? s : 0;
            var max = Math.Min(int.TryParse(query["maxResults"], out var m) ? m : PageSize, PageSize);
            return Ok(new JObject { ["startAt"] = start, ["maxResults"] = max, ["total"] = items.Count, [name] = new JArray(items.Skip(start).Take(max)) });
        }

        /// <summary>The server and data center page createmeta as values with isLast, the cloud under the list's own name.</summary>
        private Reply CreateMetaPage(IList<JObject> items, System.Collections.Specialized.NameValueCollection query, string name) =>
            DeploymentType == "Server" ? Page(items, query) : Paged(items, query, name);

        private JObject FieldMeta(JObject field, bool withId)
        {
            var meta = new JObject { ["required"] = new[] { "summary", "project", "issuetype" }.Contains((string)field["id"]), ["schema"] = field["schema"], ["name"] = field["name"], ["key"] = field["id"], ["operations"] = new JArray("set") };
            if (withId) meta["fieldId"] = field["id"];
            var allowed = AllowedValues((string)field["id"]) ?? field["allowedValues"];
            if (allowed != null) meta["allowedValues"] = allowed.DeepClone();
            return meta;
        }

        private JArray AllowedValues(string fieldId)
        {
            switch (fieldId)
            {
                case "priority": return new JArray(_priorities);
                case "issuetype": return new JArray(_issueTypes);
                case "project": return new JArray(_projects);
                default: return null;
            }
        }

        private JObject AutocompleteEntry(JObject field)
        {
            var schema = (JObject)field["schema"];
            var clause = (string)field["clauseNames"].Last;
            var custom = (bool)field["custom"];
            var type = (string)schema["type"];
            string[] operators;
            string javaType;
            switch (type)
            {
                case "string":
                    operators = new[] { "~", "!~", "is", "is not" };
                    javaType = "java.lang.String";
                    break;
                case "number":
                    operators = new[] { "=", "!=", ">", ">=", "<", "<=", "in", "not in", "is", "is not" };
                    javaType = "java.lang.Number";
                    break;
                case "date":
                case "datetime":
                    operators = new[] { "=", "!=", ">", ">=", "<", "<=", "in", "not in", "is", "is not" };
                    javaType = "java.util.Date";
                    break;
                default:
                    operators = new[] { "=", "!=", "in", "not in", "is", "is not" };
                    javaType = type == "user" ? "com.atlassian.jira.user.ApplicationUser" : "com.atlassian.jira.issue." + type;
                    break;
            }

            var entry = new JObject
            {
                ["value"] = clause.Contains(" ") ? $"\"{clause}\"" : clause, ["displayName"] = field["name"], ["orderable"] = "true", ["searchable"] = "true",
                ["operators"] = new JArray(operators), ["types"] = new JArray(javaType)
            };
            if (custom) entry["cfid"] = $"cf[{schema["customId"]}]";
            return entry;
        }

        private IEnumerable<JObject> Suggestions(string fieldName, string prefix)
        {
            IEnumerable<string> values;
            switch ((fieldName ?? "").ToLowerInvariant())
            {
                case "status": values = _statuses.Select(x => (string)x["name"]); break;
                case "priority": values = _priorities.Select(x => (string)x["name"]); break;
                case "type": case "issuetype": values = _issueTypes.Select(x => (string)x["name"]); break;
                case "project": values = _projects.Select(x => (string)x["key"]); break;
                case "labels": values = _issues.SelectMany(i => i["fields"]["labels"]?.Values<string>() ?? Enumerable.Empty<string>()).Distinct(); break;
                default: values = Enumerable.Empty<string>(); break;
            }

            return values.Where(v => string.IsNullOrEmpty(prefix) || v.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                         .Select(v => new JObject { ["value"] = v, ["displayName"] = v });
        }

        private Reply CreateIssueReply(JObject values, JObject user)
        {
            if (values == null) return Error(400, "The fields are missing.");
            var errors = new JObject();
            foreach (var required in new[] { "summary", "project", "issuetype" })
            {
                if (values[required] == null || values[required].Type == JTokenType.Null) errors[required] = $"{required} is required.";
            }

            if (errors.Count > 0) return Error(400, null, errors);
            var issue = CreateIssue(values, user);
            if (issue is Reply failed) return failed;
            var created = (JObject)issue;
            return new Reply { Status = 201, Body = new JObject { ["id"] = created["id"], ["key"] = created["key"], ["self"] = $"{BaseUrl}/rest/api/3/issue/{created["id"]}" } };
        }

        private object CreateIssue(JObject values, JObject user)
        {
            var project = Find(_projects, (string)(values["project"]?["key"] ?? values["project"]?["id"]));
            if (project == null) return Error(400, null, new JObject { ["project"] = "valid project is required" });
            var id = (_nextId++).ToString(CultureInfo.InvariantCulture);
            var number = (_lastIssueNumbers.TryGetValue((string)project["key"], out var last) ? last : 0) + 1;
            var now = Now();
            var issue = new JObject
            {
                ["id"] = id, ["key"] = $"{project["key"]}-{number}", ["self"] = $"{BaseUrl}/rest/api/3/issue/{id}",
                ["fields"] = new JObject
                {
                    ["project"] = project.DeepClone(), ["status"] = _statuses[0].DeepClone(), ["reporter"] = user.DeepClone(), ["created"] = now, ["updated"] = now,
                    ["priority"] = _priorities[1].DeepClone(), ["assignee"] = null, ["labels"] = new JArray(), ["attachment"] = new JArray(),
                    ["comment"] = new JObject { ["comments"] = new JArray(), ["total"] = 0 }, ["worklog"] = new JObject { ["worklogs"] = new JArray(), ["total"] = 0 },
                    ["watches"] = new JObject { ["watchCount"] = 0, ["isWatching"] = false, ["watchers"] = new JArray() }, ["votes"] = new JObject { ["votes"] = 0, ["hasVoted"] = false },
                    ["timetracking"] = new JObject(), ["progress"] = new JObject { ["progress"] = 0, ["total"] = 0 }
                }
            };
            values.Remove("project");
            var invalid = SetFields(issue, values, true);
            if (invalid != null) return invalid;
            _issues.Add(issue);
            _lastIssueNumbers[(string)project["key"]] = number;
            return issue;
        }

        /// <summary>Sets the fields given, each turned into the stored shape; a field unknown or not editable gives a 400 reply.</summary>
        private Reply SetFields(JObject issue, JObject values, bool creating)
        {
            var fields = (JObject)issue["fields"];
            var errors = new JObject();
            foreach (var property in values.Properties().ToList())
            {
                var field = Find(_fields, property.Name, "id");
                if (field == null || !(bool)field["editable"] && !(creating && property.Name == "issuetype"))
                {
                    errors[property.Name] = $"Field '{property.Name}' cannot be set. It is not on the appropriate screen, or unknown.";
                    continue;
                }

                var value = property.Value;
                JToken stored = value;
                if (value.Type != JTokenType.Null)
                {
                    switch ((string)field["schema"]["type"])
                    {
                        case "issuetype": stored = Find(_issueTypes, (string)(value["id"] ?? value["name"])); break;
                        case "priority": stored = Find(_priorities, (string)(value["id"] ?? value["name"])); break;
                        case "user": stored = Find(_users, (string)(value["accountId"] ?? value["name"] ?? value["id"]), "accountId", "name"); break;
                        case "option": stored = Find(((JArray)field["allowedValues"]).Cast<JObject>(), (string)(value["id"] ?? value["value"]), "id", "value"); break;
                        case "number": stored = value.Type == JTokenType.String ? (JToken)double.Parse((string)value, CultureInfo.InvariantCulture) : value; break;
                        case "timetracking": stored = TimeTracking(value); break;
                    }
                }

                if (stored == null)
                {
                    errors[property.Name] = $"The value '{value}' is not valid for {field["name"]}.";
                    continue;
                }

                fields[property.Name] = stored.DeepClone();
            }

            return errors.Count > 0 ? Error(400, null, errors) : null;
        }

        private static JObject TimeTracking(JToken value)
        {
            var result = new JObject();
            foreach (var name in new[] { "originalEstimate", "remainingEstimate" })
            {
                if (value[name] == null) continue;
                result[name] = value[name];
                result[name + "Seconds"] = Seconds((string)value[name]);
            }

            return result;
        }

        private static void Touch(JObject issue) => issue["fields"]["updated"] = Now();

        private static string Now() => DateTimeOffset.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzz00", CultureInfo.InvariantCulture);

        /// <summary>Jira durations: "1w 2d 3h 30m" with 5 days a week and 8 hours a day.</summary>
        private static long Seconds(string duration)
        {
            long total = 0;
            foreach (Match part in Regex.Matches(duration ?? "", @"(\d+(?:\.\d+)?)\s*([wdhm])"))
            {
                var amount = double.Parse(part.Groups[1].Value, CultureInfo.InvariantCulture);
                // A week is fixed at 5 days and a day at 8 hours here, so 144000 and 28800
                // seconds. For example, "1d 2h" gives 28800 + 7200 = 36000. Jira takes these
                // lengths from its time tracking settings, and these figures match only its
                // defaults.
                total += (long)(amount * (part.Groups[2].Value == "w" ? 144000 : part.Groups[2].Value == "d" ? 28800 : part.Groups[2].Value == "h" ? 3600 : 60));
            }

            return total;
        }

        private static string Duration(long seconds)
        {
            var parts = new List<string>();
            foreach (var (unit, size) in new[] { ("w", 144000L), ("d", 28800L), ("h", 3600L), ("m", 60L) })
            {
                if (seconds < size) continue;
                parts.Add(seconds / size + unit);
                seconds %= size;
            }

            return parts.Count == 0 ? "0m" : string.Join(" ", parts);
        }

        /// <summary>The issue as GET issue answers, with the comment and description text kept as stored.</summary>
        private JObject Render(JObject issue, int version)
        {
            // The description and comment bodies come back exactly as they were sent, in every API
            // version. Jira answers them as documents in version 3 and as text in version 2.
            var result = (JObject)issue.DeepClone();
            result["self"] = $"{BaseUrl}/rest/api/{version}/issue/{issue["id"]}";
            return result;
        }

        /// <summary>Plain text of a version 3 document, or the text as it is.</summary>
        private static string Text(JToken body)
        {
            if (body == null || body.Type == JTokenType.Null) return null;
            if (body.Type == JTokenType.String) return (string)body;
            return string.Join("\n", body.SelectTokens("$..content").SelectMany(c => c).Where(n => (string)n["type"] == "paragraph")
                .Select(p => string.Concat(p["content"]?.Select(t => (string)t["text"]) ?? Enumerable.Empty<string>())));
        }

        private JObject AddComment(JObject issue, JObject body, JObject user, int version)
        {
            var comment = new JObject { ["id"] = (_nextId++).ToString(CultureInfo.InvariantCulture), ["author"] = user.DeepClone(), ["created"] = Now() };
            SetBody(comment, body, user, version);
            var comments = (JObject)issue["fields"]["comment"];
            ((JArray)comments["comments"]).Add(comment);
            comments["total"] = comments["comments"].Count();
            return comment;
        }

        private static void SetBody(JObject comment, JToken body, JObject user, int version)
        {
            comment["body"] = body?["body"]?.DeepClone();
            // renderedBody is set on every comment, as plain text. Jira gives renderedBody only
            // when expand=renderedBody asks for it, and then as HTML.
            comment["renderedBody"] = Text(body?["body"]);
            comment["updateAuthor"] = user.DeepClone();
            comment["updated"] = Now();
            if (body?["visibility"] != null) comment["visibility"] = body["visibility"].DeepClone();
        }

        private Reply AddWorklog(JObject issue, JObject body, System.Collections.Specialized.NameValueCollection query, JObject user, int version)
        {
            var spent = Seconds((string)body?["timeSpent"]);
            if (spent <= 0) return Error(400, null, new JObject { ["timeLogged"] = "You must indicate the time spent working." });
            var worklog = new JObject
            {
                ["id"] = (_nextId++).ToString(CultureInfo.InvariantCulture), ["issueId"] = issue["id"], ["author"] = user.DeepClone(), ["created"] = Now()
            };
            FillWorklog(worklog, body, user, spent);
            var log = (JObject)issue["fields"]["worklog"];
            ((JArray)log["worklogs"]).Add(worklog);
            log["total"] = log["worklogs"].Count();
            Adjust(issue, query, -spent, "reduceBy");
            return new Reply { Status = 201, Body = worklog };
        }

        private Reply UpdateWorklog(JObject issue, JObject worklog, JObject body, System.Collections.Specialized.NameValueCollection query, JObject user, int version)
        {
            var before = (long)worklog["timeSpentSeconds"];
            var spent = body?["timeSpent"] == null ? before : Seconds((string)body["timeSpent"]);
            FillWorklog(worklog, body, user, spent);
            Adjust(issue, query, before - spent, null);
            return Ok(worklog);
        }

        private Reply DeleteWorklog(JObject issue, JObject worklog, System.Collections.Specialized.NameValueCollection query)
        {
            worklog.Remove();
            var log = (JObject)issue["fields"]["worklog"];
            log["total"] = log["worklogs"].Count();
            Adjust(issue, query, (long)worklog["timeSpentSeconds"], "increaseBy");
            return NoContent();
        }

        private static void FillWorklog(JObject worklog, JObject body, JObject user, long spent)
        {
            if (body?["comment"] != null) worklog["comment"] = body["comment"].Type == JTokenType.String ? body["comment"] : (JToken)Text(body["comment"]);
            worklog["started"] = body?["started"] ?? worklog["started"] ?? Now();
            worklog["timeSpent"] = Duration(spent);
            worklog["timeSpentSeconds"] = spent;
            worklog["updateAuthor"] = user.DeepClone();
            worklog["updated"] = Now();
            if (body?["visibility"] != null) worklog["visibility"] = body["visibility"];
        }

        /// <summary>
        /// The remaining estimate after a work log change: adjustEstimate auto (the default) moves it by the time logged or
        /// removed, new sets newEstimate, manual moves it by reduceBy or increaseBy, leave keeps it.
        /// </summary>
        private static void Adjust(JObject issue, System.Collections.Specialized.NameValueCollection query, long change, string manualName)
        {
            var tracking = (JObject)issue["fields"]["timetracking"];
            var remaining = (long?)tracking["remainingEstimateSeconds"] ?? 0;
            switch (query["adjustEstimate"] ?? "auto")
            {
                case "leave":
                    return;
                case "new":
                    remaining = Seconds(query["newEstimate"]);
                    break;
                case "manual":
                    var by = Seconds(query[manualName ?? "reduceBy"]);
                    remaining += manualName == "increaseBy" ? by : -by;
                    break;
                default:
                    remaining += change;
                    break;
            }

            remaining = Math.Max(0, remaining);
            tracking["remainingEstimateSeconds"] = remaining;
            tracking["remainingEstimate"] = Duration(remaining);
        }

        private JObject FindAttachment(string id, out JObject owner)
        {
            foreach (var issue in _issues)
            {
                var attachment = Find(((JArray)issue["fields"]["attachment"]).Cast<JObject>(), id, "id");
                if (attachment != null)
                {
                    owner = issue;
                    return attachment;
                }
            }

            owner = null;
            return null;
        }

        /// <summary>Stores each file part of a multipart/form-data upload named "file".</summary>
        private Reply AddAttachments(JObject issue, byte[] raw, string contentType, JObject user)
        {
            var boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            if (boundary.Length == 0) return Error(415, "The request is not multipart.");
            var added = new JArray();
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(raw);
            foreach (var part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                // Lines end in CRLF, or in LF where the sender's platform writes that.
                var gap = part.Contains("\r\n\r\n") ? "\r\n\r\n" : "\n\n";
                var split = part.IndexOf(gap, StringComparison.Ordinal);
                if (split < 0) continue;
                var headers = part.Substring(0, split);
                var name = Regex.Match(headers, "name=\"?([^\";\r\n]+)\"?").Groups[1].Value;
                var file = Regex.Match(headers, "filename\\*?=\"?(?:UTF-8'')?([^\";\r\n]+)\"?").Groups[1].Value;
                if (name != "file" || file.Length == 0) continue;
                var data = Encoding.GetEncoding("ISO-8859-1").GetBytes(part.Substring(split + gap.Length, part.Length - split - gap.Length - gap.Length / 2));
                var id = (_nextId++).ToString(CultureInfo.InvariantCulture);
                _contents[id] = data;
                var attachment = new JObject
                {
                    ["id"] = id, ["self"] = $"{BaseUrl}/rest/api/3/attachment/{id}", ["filename"] = Uri.UnescapeDataString(file), ["author"] = user.DeepClone(),
                    ["created"] = Now(), ["size"] = data.Length, ["mimeType"] = Regex.Match(headers, "Content-Type: *([^\r\n]+)").Groups[1].Value.Trim() is var mime && mime.Length > 0 ? mime : "application/octet-stream",
                    ["content"] = $"{BaseUrl}/rest/api/3/attachment/content/{id}"
                };
                ((JArray)issue["fields"]["attachment"]).Add(attachment);
                added.Add(attachment);
            }

            return added.Count == 0 ? Error(400, "No file was attached.") : Ok(added);
        }

        private Reply Search(string jql, int start, int max, bool tokens)
        {
            List<JObject> found;
            try
            {
                found = Query(jql ?? "");
            }
            catch (FormatException e)
            {
                return Error(400, e.Message);
            }

            var page = found.Skip(start).Take(Math.Min(max, PageSize)).Select(i => Render(i, 3)).ToList();
            // The field names and schemas, as an expand of names and schema asks for them.
            var result = new JObject
            {
                ["issues"] = new JArray(page),
                ["names"] = new JObject(_fields.Select(f => new JProperty((string)f["id"], f["name"]))),
                ["schema"] = new JObject(_fields.Select(f => new JProperty((string)f["id"], f["schema"])))
            };
            if (tokens)
            {
                var next = start + page.Count;
                result["isLast"] = next >= found.Count;
                if (next < found.Count) result["nextPageToken"] = next.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                result["startAt"] = start;
                result["maxResults"] = max;
                result["total"] = found.Count;
            }

            return Ok(result);
        }

        private static readonly Regex Clause = new Regex(
            @"^\s*(?<field>""[^""]+""|cf\[\d+\]|[\w.]+)\s*(?<op>!=|!~|>=|<=|=|~|>|<|not\s+in\b|in\b|is\s+not\b|is\b)\s*(?<value>""(?:[^""\\]|\\.)*""|\([^)]*\)|cascadeOption\([^)]*\)|[^\s]+)\s*",
            RegexOptions.IgnoreCase);

        /// <summary>The issues that the JQL selects, in its ORDER BY order (created DESC when none is given).</summary>
        private List<JObject> Query(string jql)
        {
            // Only a single ORDER BY field is read here. Jira also allows a comma-separated list
            // of fields. With such a list this pattern does not match, and the whole text is then
            // read as clauses and rejected with a 400.
            var order = Regex.Match(jql, @"\s*order\s+by\s+(\w+)(?:\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase);
            var where = order.Success ? jql.Substring(0, order.Index) : jql;
            IEnumerable<JObject> result = _issues;
            if (where.Trim().Length > 0)
            {
                // Only AND joins clauses here. A query that uses OR, NOT or parentheses, which JQL
                // allows, fails to match as a clause and gets a 400.
                foreach (var text in Regex.Split(where, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    var match = Clause.Match(text);
                    if (!match.Success || match.Length != text.Length) throw new FormatException($"Error in the JQL Query: '{text.Trim()}' could not be read.");
                    var field = ResolveField(match.Groups["field"].Value.Trim('"'));
                    var op = Regex.Replace(match.Groups["op"].Value.ToLowerInvariant(), @"\s+", " ");
                    var value = match.Groups["value"].Value;
                    result = result.Where(issue => Test(issue, field, op, value)).ToList();
                }
            }

            var by = order.Success ? order.Groups[1].Value : "created";
            var descending = !order.Success || order.Groups[2].Value.Equals("desc", StringComparison.OrdinalIgnoreCase);
            var sorted = result.OrderBy(i => by == "key" ? (object)int.Parse(((string)i["key"]).Split('-')[1]) : (string)i["fields"][by] ?? "").ThenBy(i => int.Parse((string)i["id"])).ToList();
            if (descending) sorted.Reverse();
            return sorted;
        }

        private string ResolveField(string clause)
        {
            if (clause.Equals("key", StringComparison.OrdinalIgnoreCase) || clause.Equals("issuekey", StringComparison.OrdinalIgnoreCase) || clause.Equals("id", StringComparison.OrdinalIgnoreCase)) return "key";
            var field = _fields.FirstOrDefault(f => f["clauseNames"].Values<string>().Contains(clause, StringComparer.OrdinalIgnoreCase) || string.Equals((string)f["name"], clause, StringComparison.OrdinalIgnoreCase));
            return (string)field?["id"] ?? throw new FormatException($"Field '{clause}' does not exist or you do not have permission to view it.");
        }

        private static string Unquote(string value)
        {
            value = value.Trim();
            return value.Length >= 2 && value[0] == '"' ? Regex.Unescape(value.Substring(1, value.Length - 2)) : value;
        }

        private bool Test(JObject issue, string field, string op, string value)
        {
            var stored = field == "key" ? issue["key"] : issue["fields"][field];
            var names = Names(stored).ToList();
            if (op == "is" || op == "is not")
            {
                var empty = names.Count == 0 || names.All(string.IsNullOrEmpty);
                return op == "is" ? empty : !empty;
            }

            if (op == "in" || op == "not in")
            {
                var list = Regex.Replace(value, @"^(cascadeOption)?\(|\)$", "").Split(',').Select(Unquote).ToList();
                var any = list.Any(v => names.Contains(v, StringComparer.OrdinalIgnoreCase));
                return op == "in" ? any : !any;
            }

            var wanted = Unquote(value);
            if (wanted.Equals("null", StringComparison.OrdinalIgnoreCase) && value[0] != '"')
            {
                var empty = names.Count == 0 || names.All(string.IsNullOrEmpty);
                return op == "=" ? empty : !empty;
            }

            switch (op)
            {
                case "=": return names.Contains(wanted, StringComparer.OrdinalIgnoreCase);
                case "!=": return !names.Contains(wanted, StringComparer.OrdinalIgnoreCase);
                // Here ~ is a substring test that ignores case and trims * from the ends of the
                // value. Jira's ~ matches words through its text index, so a part of a word can
                // match here that would not match in Jira.
                case "~": return names.Any(n => n != null && n.IndexOf(wanted.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0);
                case "!~": return !names.Any(n => n != null && n.IndexOf(wanted.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0);
            }

            var left = names.FirstOrDefault();
            if (left == null) return false;
            int compare;
            if (double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out var a) && double.TryParse(wanted, NumberStyles.Float, CultureInfo.InvariantCulture, out var b))
            {
                compare = a.CompareTo(b);
            }
            else if (DateTimeOffset.TryParse(left, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var x) && DateTimeOffset.TryParse(wanted, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var y))
            {
                compare = x.CompareTo(y);
            }
            else
            {
                compare = string.Compare(left, wanted, StringComparison.OrdinalIgnoreCase);
            }

            switch (op)
            {
                case ">": return compare > 0;
                case ">=": return compare >= 0;
                case "<": return compare < 0;
                default: return compare <= 0;
            }
        }

        /// <summary>The texts a stored value answers to: a plain value, or the id, key, name, value and account id of an object.</summary>
        private static IEnumerable<string> Names(JToken stored)
        {
            if (stored == null || stored.Type == JTokenType.Null) yield break;
            if (stored is JArray array)
            {
                foreach (var item in array.SelectMany(Names)) yield return item;
                yield break;
            }

            if (stored is JObject obj)
            {
                foreach (var name in new[] { "id", "key", "name", "value", "accountId", "displayName" })
                {
                    if (obj[name] != null) yield return (string)obj[name];
                }

                if (obj["type"] != null && (string)obj["type"] == "doc") yield return Text(obj);
                yield break;
            }

            yield return stored.Type == JTokenType.Float ? ((double)stored).ToString(CultureInfo.InvariantCulture) : (string)stored;
        }
    }
}
