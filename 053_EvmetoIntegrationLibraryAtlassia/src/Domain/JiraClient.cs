using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Domain
{
    /// <summary>
    /// The REST API v2 calls behind IJiraClient: each member sends one request (or one paged series) through the
    /// rest client, relative to the configured service URL, and reads the reply into the Data types or JSON.
    /// </summary>
    public class JiraClient : IJiraClient
    {
        private readonly IRestClient _restClient;

        public JiraClient(IRestClient restClient)
        {
            _restClient = restClient ?? throw new ArgumentNullException(nameof(restClient));
        }

        /// <summary>
        /// An empty reply gives null, so members that index the result directly throw
        /// NullReferenceException on it.
        /// </summary>
        private static JObject ToObject(string response) => string.IsNullOrEmpty(response) ? null : JObject.Parse(response);

        /// <summary>
        /// An empty reply gives an empty array, so the list members return empty lists.
        /// </summary>
        private static JArray ToArray(string response) => string.IsNullOrEmpty(response) ? new JArray() : JArray.Parse(response);

        private static T Read<T>(string response) => JsonConvert.DeserializeObject<T>(response);

        /// <summary>
        /// Null becomes an empty segment. Reserved characters are escaped, so "A B/1" becomes
        /// "A%20B%2F1" and cannot add a path segment or a query parameter.
        /// </summary>
        private static string Escape(string value) => Uri.EscapeDataString(value ?? string.Empty);

        public DeploymentType GetDeploymentType()
        {
            // A missing deploymentType fails to parse too and ends in the exception below with an
            // empty name.
            var deploymentType = (string)ToObject(_restClient.Get("serverInfo", ""))["deploymentType"];
            // The text must match an enum member's name exactly, case included.
            if (!Enum.TryParse(deploymentType, out DeploymentType result))
            {
                throw new ApplicationException("Unknown Jira deployment type: " + deploymentType);
            }

            return result;
        }

        /// <summary>
        /// The capabilities live beside the versioned API, at /rest/capabilities.
        /// </summary>
        public List<string> GetCapabilities()
        {
            var configuration = _restClient.Configuration;
            var uri = new Uri(configuration.WebServiceUrl);
            var restIndex = uri.AbsolutePath.LastIndexOf("/rest/", StringComparison.Ordinal);
            // This request goes through a new RestClient rather than the injected one. It copies
            // the credentials and proxy settings so it authenticates and routes the same way.
            var capabilities = new RestClient(new JiraConfiguration
            {
                WebServiceUrl = uri.GetLeftPart(UriPartial.Authority) + (restIndex > 0 ? uri.AbsolutePath.Substring(0, restIndex) : "") + "/rest", UserName = configuration.UserName, Password = configuration.Password,
                ProxyUrl = configuration.ProxyUrl, ProxyDomain = configuration.ProxyDomain, ProxyUserName = configuration.ProxyUserName, ProxyPassword = configuration.ProxyPassword
            }).Get("capabilities", "");
            // The capability names are the property keys of the "capabilities" object; their
            // values are not read.
            return ((JObject)ToObject(capabilities)["capabilities"]).Properties().Select(p => p.Name).ToList();
        }

        /// <summary>
        /// Each call costs one capabilities request. GetCreateFieldMeta makes two of them on the
        /// paged path, because GetIssueTypeId checks again through GetIssueTypes.
        /// </summary>
        private bool HasPagedCreateMeta()
        {
            var capabilities = GetCapabilities();
            return capabilities.Contains("list-issuetype-fields") && capabilities.Contains("list-project-issuetypes");
        }

        /// <summary>
        /// Where the server lists create metadata per project and issue type, pages of it are read until the last;
        /// otherwise the older createmeta call with the fields expanded is used.
        /// </summary>
        public IEnumerable<IssueType> GetIssueTypes(string projectKey)
        {
            if (HasPagedCreateMeta())
            {
                return Pages($"issue/createmeta/{Escape(projectKey)}/issuetypes", "issueTypes").Select(t => t.ToObject<IssueType>()).ToList();
            }

            // With a null issue type name, the query has no expand, so the returned issue types
            // carry no field metadata.
            return GetCreateMetaProject(projectKey, null).IssueTypes;
        }

        public string GetIssueTypeId(string projectKey, string issueTypeName)
        {
            // The name must match exactly, case included. The first match wins when names repeat.
            var issueType = GetIssueTypes(projectKey).FirstOrDefault(i => i.Name == issueTypeName);
            return issueType?.Id ?? throw new ApplicationException("Unknown issue type: " + issueTypeName);
        }

        public IEnumerable<FieldMeta> GetCreateFieldMeta(string projectKey, string issueTypeName)
        {
            if (HasPagedCreateMeta())
            {
                // The paged listing addresses the issue type by id, so the name is resolved first.
                var issueTypeId = GetIssueTypeId(projectKey, issueTypeName);
                return Pages($"issue/createmeta/{Escape(projectKey)}/issuetypes/{issueTypeId}", "fields").Select(ToFieldMeta).ToList();
            }

            // The server was already asked for this name, but the list is filtered again by exact
            // name because one project can hold several issue types.
            var issueType = GetCreateMetaProject(projectKey, issueTypeName).IssueTypes.FirstOrDefault(i => i.Name == issueTypeName)
                            ?? throw new ApplicationException("Unable to locate issue type: " + issueTypeName + ".");
            return issueType.Fields.Properties().Select(p => ToFieldMeta(p.Value, p.Name)).ToList();
        }

        /// <summary>
        /// The id is read from fieldId, else key, and is used only when the deserialized FieldMeta
        /// has no Id of its own.
        /// </summary>
        private static FieldMeta ToFieldMeta(JToken token) => ToFieldMeta(token, (string)token["fieldId"] ?? (string)token["key"]);

        private static FieldMeta ToFieldMeta(JToken token, string id)
        {
            var field = token.ToObject<FieldMeta>();
            field.Id = field.Id ?? id;
            return field;
        }

        private Project GetCreateMetaProject(string projectKey, string issueTypeName)
        {
            // Example:
            // "issue/createmeta?projectKeys=ABC&issuetypeNames=Bug&expand=projects.issuetypes.fields".
            var query = "issue/createmeta?projectKeys=" + Escape(projectKey) + (issueTypeName == null ? "" : "&issuetypeNames=" + Escape(issueTypeName) + "&expand=projects.issuetypes.fields");
            return Read<CreateMeta>(_restClient.Get(query, "")).Projects.FirstOrDefault(p => p.Key == projectKey)
                   ?? throw new ApplicationException("Unable to locate the project key: " + projectKey + ". The project may not exist or you may not have the appropriate permissions.");
        }

        /// <summary>
        /// Pages of a createmeta listing: the server and data center answer values with isLast, the cloud answers the
        /// named list with a total.
        /// </summary>
        private IEnumerable<JToken> Pages(string relativeUri, string cloudName)
        {
            var items = new List<JToken>();
            while (true)
            {
                // startAt is the count read so far, so pages of 50 ask for startAt 0, 50, 100 and
                // so on, even when the server sends fewer items per page.
                var page = ToObject(_restClient.Get($"{relativeUri}?maxResults=50&startAt={items.Count}", ""));
                // A page with neither list counts as empty, which ends the loop below.
                var values = (JArray)(page["values"] ?? page[cloudName]) ?? new JArray();
                items.AddRange(values);
                // isLast wins when present. Otherwise a missing total counts as 0, which stops
                // after the first page.
                var isLast = page["isLast"] != null ? (bool)page["isLast"] : items.Count >= ((int?)page["total"] ?? 0);
                // An empty page also stops, so a server that keeps answering isLast false cannot
                // loop forever.
                if (isLast || values.Count == 0)
                {
                    return items;
                }
            }
        }

        public EditMeta GetEditMeta(string issueId) => Read<EditMeta>(_restClient.Get($"issue/{Escape(issueId)}/editmeta", ""));

        public JObject CreateIssue(string requestBody) => ToObject(_restClient.Post("issue", requestBody));

        public JObject UpdateIssue(string issueId, string requestBody) => ToObject(_restClient.Put($"issue/{Escape(issueId)}", requestBody));

        public JObject GetIssue(string issueId) => ToObject(_restClient.Get($"issue/{Escape(issueId)}", ""));

        public SearchResponse GetIssues(string requestBody) => Read<SearchResponse>(_restClient.Post("search", requestBody));

        /// <summary>
        /// bool.ToString gives "True", so it is lowercased to the "true"/"false" the query expects.
        /// </summary>
        public JObject DeleteIssue(string issueId, bool deleteSubtasks) =>
            ToObject(_restClient.Delete($"issue/{Escape(issueId)}?deleteSubtasks={deleteSubtasks.ToString().ToLowerInvariant()}", ""));

        /// <summary>
        /// The body is the watcher serialized as a bare JSON string, quotes included, not an
        /// object.
        /// </summary>
        public JObject AddWatcher(string issueId, string watcher) =>
            ToObject(_restClient.Post($"issue/{Escape(issueId)}/watchers", JsonConvert.SerializeObject(watcher)));

        /// <summary>
        /// The cloud names a watcher by account id, the server by user name.
        /// </summary>
        public JObject DeleteWatcher(string issueId, string watcher)
        {
            // Each call first makes one serverInfo request to learn the deployment type.
            var parameter = GetDeploymentType() == DeploymentType.Cloud ? "accountId" : "username";
            return ToObject(_restClient.Delete($"issue/{Escape(issueId)}/watchers?{parameter}={Escape(watcher)}", ""));
        }

        public JObject GetWatchers(string issueId) => ToObject(_restClient.Get($"issue/{Escape(issueId)}/watchers", ""));

        public JObject AddComment(string issueId, string requestBody) => ToObject(_restClient.Post($"issue/{Escape(issueId)}/comment", requestBody));

        public JObject UpdateComment(string issueId, string commentId, string requestBody) =>
            ToObject(_restClient.Put($"issue/{Escape(issueId)}/comment/{Escape(commentId)}", requestBody));

        public JObject DeleteComment(string issueId, string commentId) => ToObject(_restClient.Delete($"issue/{Escape(issueId)}/comment/{Escape(commentId)}", ""));

        public JObject GetComments(string issueId) => ToObject(_restClient.Get($"issue/{Escape(issueId)}/comment", ""));

        public List<string> GetProjectRoles(string projectKey) =>
            ToObject(_restClient.Get($"project/{Escape(projectKey)}/role", "")).Properties().Select(p => p.Name).ToList();

        /// <summary>
        /// Capped at 100 users. The overload below takes the limit as an argument.
        /// </summary>
        public IEnumerable<User> GetAssignableUsersByProjectKey(string projectKey) =>
            ToArray(_restClient.Get($"user/assignable/search?project={Escape(projectKey)}&maxResults=100", "")).ToObject<List<User>>();

        /// <summary>
        /// adjustEstimate is new (with newEstimate), manual (with reduceBy), leave or auto.
        /// </summary>
        public JObject AddWorkLog(string issueId, string adjustEstimate, string adjustEstimateValue, string requestBody) =>
            ToObject(_restClient.Post($"issue/{Escape(issueId)}/worklog?{EstimateQuery(adjustEstimate, adjustEstimateValue, "reduceBy")}", requestBody));

        /// <summary>
        /// manualName is null here, so "manual" sends no amount and only adjustEstimate and
        /// newEstimate can carry a value.
        /// </summary>
        public JObject UpdateWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue, string requestBody) =>
            ToObject(_restClient.Put($"issue/{Escape(issueId)}/worklog/{Escape(workLogId)}?{EstimateQuery(adjustEstimate, adjustEstimateValue, null)}", requestBody));

        /// <summary>
        /// adjustEstimate is new (with newEstimate), manual (with increaseBy), leave or auto.
        /// </summary>
        public JObject DeleteWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue) =>
            ToObject(_restClient.Delete($"issue/{Escape(issueId)}/worklog/{Escape(workLogId)}?{EstimateQuery(adjustEstimate, adjustEstimateValue, "increaseBy")}", ""));

        /// <summary>
        /// Example: ("manual", "2h", "reduceBy") gives "adjustEstimate=manual&amp;reduceBy=2h". For
        /// "leave" or "auto" the value is ignored. A null adjustEstimate gives "adjustEstimate=".
        /// </summary>
        private static string EstimateQuery(string adjustEstimate, string value, string manualName)
        {
            var query = "adjustEstimate=" + Escape(adjustEstimate);
            if (adjustEstimate == "new")
            {
                query += "&newEstimate=" + Escape(value);
            }
            else if (adjustEstimate == "manual" && manualName != null)
            {
                query += $"&{manualName}={Escape(value)}";
            }

            return query;
        }

        public JObject GetWorkLogs(string issueId) => ToObject(_restClient.Get($"issue/{Escape(issueId)}/worklog", ""));

        public List<FieldMeta> GetFields() => ToArray(_restClient.Get("field", "")).ToObject<List<FieldMeta>>();

        public List<AutocompleteMeta> AutoCompleteData() =>
            ToObject(_restClient.Get("jql/autocompletedata", ""))["visibleFieldNames"].ToObject<List<AutocompleteMeta>>();

        public JArray UploadAttachments(string issueId, IEnumerable<string> filePaths) =>
            ToArray(_restClient.UploadFiles($"issue/{Escape(issueId)}/attachments", filePaths, UploadLimit()));

        public JArray UploadAttachment(string issueId, byte[] data, string fileName) =>
            ToArray(_restClient.UploadFiles($"issue/{Escape(issueId)}/attachments", data, fileName, UploadLimit()));

        /// <summary>
        /// Each upload first makes one attachment/meta request to read the limit it hands to the
        /// rest client.
        /// </summary>
        private int UploadLimit() => (int)GetAttachmentMeta()["uploadLimit"];

        /// <summary>
        /// The file keeps the attachment's name, and a name that would leave the folder is refused.
        /// </summary>
        public void DownloadAttachment(string attachmentId, string destinationFolder)
        {
            // The folder is created before the metadata request, so it exists even when that
            // request fails.
            Directory.CreateDirectory(destinationFolder);
            var meta = GetAttachmentMeta(attachmentId);
            var basePath = Path.GetFullPath(destinationFolder);
            // GetFullPath resolves ".." and Path.Combine returns a rooted file name unchanged, so
            // either form can point outside basePath. Example: "../x.txt" resolves to the parent
            // folder.
            var targetPath = Path.GetFullPath(Path.Combine(basePath, (string)meta["filename"]));
            // The separator is appended, so base "C:\data" rejects "C:\data2\x". The comparison
            // ignores case.
            if (!targetPath.StartsWith(basePath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Invalid attachment file name: " + meta["filename"]);
            }

            _restClient.DownloadFile((string)meta["content"], targetPath);
        }

        public byte[] DownloadAttachment(string attachmentId) => _restClient.DownloadFile((string)GetAttachmentMeta(attachmentId)["content"]);

        public JObject DeleteAttachment(string attachmentId) => ToObject(_restClient.Delete($"attachment/{Escape(attachmentId)}", ""));

        public JObject GetAttachmentMeta(string attachmentId) => ToObject(_restClient.Get($"attachment/{Escape(attachmentId)}", ""));

        public JObject GetAttachmentMeta() => ToObject(_restClient.Get("attachment/meta", ""));

        public List<Project> GetProjects() => ToArray(_restClient.Get("project", "")).ToObject<List<Project>>();

        public string GetProjectKey(string projectName) =>
            GetProjects().FirstOrDefault(p => p.Name == projectName || p.Key == projectName)?.Key
            ?? throw new ApplicationException("Unable to locate the project: " + projectName + ".");

        public JArray GetComponents(string projectKey) => ToArray(_restClient.Get($"project/{Escape(projectKey)}/components", ""));

        public List<Status> GetStatuses() => ToArray(_restClient.Get("status", "")).ToObject<List<Status>>();

        public List<Resolution> GetResolutions() => ToArray(_restClient.Get("resolution", "")).ToObject<List<Resolution>>();

        public List<Priority> GetPriorities() => ToArray(_restClient.Get("priority", "")).ToObject<List<Priority>>();

        public List<IssueType> GetIssueTypes() => ToArray(_restClient.Get("issuetype", "")).ToObject<List<IssueType>>();

        /// <summary>
        /// Capped at 1000 groups, with one request and no paging.
        /// </summary>
        public List<string> GetGroups() =>
            ToObject(_restClient.Get("groups/picker?maxResults=1000", ""))["groups"].Select(g => (string)g["name"]).ToList();

        /// <summary>
        /// The cloud names users by account id, the server by user name.
        /// </summary>
        public List<string> GetAssignableUsersByProjectKey(string projectKey, int maxResults) =>
            UserNames(_restClient.Get($"user/assignable/search?project={Escape(projectKey)}&maxResults={maxResults}", ""));

        public List<string> GetAssignableUsersByIssueKey(string issueKey, int maxResults) =>
            UserNames(_restClient.Get($"user/assignable/search?issueKey={Escape(issueKey)}&maxResults={maxResults}", ""));

        private List<string> UserNames(string response)
        {
            // Each call costs one serverInfo request. A user without the chosen property yields a
            // null entry.
            var name = GetDeploymentType() == DeploymentType.Cloud ? "accountId" : "name";
            return ToArray(response).Select(u => (string)u[name]).ToList();
        }

        public JObject TransitionIssue(string issueId, string requestBody) => ToObject(_restClient.Post($"issue/{Escape(issueId)}/transitions", requestBody));

        public List<Transition> GetTransitions(string issueId) =>
            ToObject(_restClient.Get($"issue/{Escape(issueId)}/transitions?expand=transitions.fields", ""))["transitions"].ToObject<List<Transition>>();

        public List<Suggestion> GetAutoCompleteSuggestions(string fieldKey) =>
            ToObject(_restClient.Get($"jql/autocompletedata/suggestions?fieldName={Escape(fieldKey)}", ""))["results"].ToObject<List<Suggestion>>();
    }
}
