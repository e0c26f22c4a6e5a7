/*
 * Wraps the Jira REST API behind typed calls for the integration pack's activities. Both
 * constructors store the server, credentials and optional proxy settings in properties, then build
 * one JiraManager that most methods share. Most public methods send one request through it and
 * turn the reply into a JObject or JArray, or null when the body is empty. Issue-type and field
 * lookups first ask the server's capabilities endpoint, then read either the paged createmeta
 * endpoints or the older single createmeta query. Some of these lookups chain further requests,
 * such as a field lookup that first resolves the issue type id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Web;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider
{
    public class JiraProvider : IJiraProvider, IDisposable
    {
        /// <summary>
        /// Shared client for all requests relative to ServerUri. It is created once in
        /// InitializeService and carries the proxy settings that were set at construction.
        /// </summary>
        private JiraManager _manager;

        /// <summary>
        /// The properties must be set before InitializeService runs, because it reads them to
        /// configure the manager.
        /// </summary>
        public JiraProvider(Uri serverUri, string username, string password, Uri proxyUri, string proxyUser, string proxyPassword, string proxyDomain)
        {
            ServerUri = serverUri;
            Username = username;
            Password = password;
            ProxyUri = proxyUri;
            ProxyUser = proxyUser;
            ProxyPassword = proxyPassword;
            ProxyDomain = proxyDomain;

            InitializeService();
        }

        /// <summary>
        /// Leaves every proxy property null, so InitializeService gives the manager an empty proxy
        /// URL and null proxy credentials.
        /// </summary>
        public JiraProvider(Uri serverUri, string username, string password)
        {
            ServerUri = serverUri;
            Username = username;
            Password = password;

            InitializeService();
        }

        /// <summary>
        /// ServerUri.AbsoluteUri becomes the manager's base address. A null ProxyUri is turned into
        /// string.Empty rather than passed as null.
        /// </summary>
        private void InitializeService()
        {
            _manager = new JiraManager(ServerUri.AbsoluteUri, Username, Password)
            {
                ProxyUrl = ProxyUri!=null ? ProxyUri.ToString() : string.Empty,
                ProxyUser = ProxyUser,
                ProxyDomain = ProxyDomain,
                ProxyPassword = ProxyPassword
            };
        }

        public Uri ServerUri { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public Uri ProxyUri { get; private set; }
        public string ProxyUser { get; private set; }
        public string ProxyPassword { get; private set; }
        public string ProxyDomain { get; private set; }

        public void Dispose()
        {

        }

        /// <summary>
        /// Returns null for a null or empty reply instead of throwing, so a request with an empty
        /// body hands null back to the caller. Any other text that is not a JSON object makes
        /// JObject.Parse throw.
        /// </summary>
        private JObject ParseStringToJObject(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }
            return JObject.Parse(response);
        }

        /// <summary>
        /// Same empty-reply rule as ParseStringToJObject, for replies whose top level is a JSON
        /// array.
        /// </summary>
        private JArray ParseStringToJArray(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }
            return JArray.Parse(response);
        }

        /// <summary>
        /// Reads "deploymentType" from serverInfo and maps it to the enum by its exact name. Any
        /// name that Enum.Parse rejects is rethrown as an ApplicationException carrying the raw
        /// value.
        /// </summary>
        public JiraDeploymentType GetJiraDeploymentType()
        {
            var serverInfo = _manager.Get("serverInfo", "");
            var deploymentType = ParseStringToJObject(serverInfo)["deploymentType"].Value<string>();
            try
            {
                return (JiraDeploymentType) Enum.Parse(typeof (JiraDeploymentType), deploymentType);
            }
            catch (Exception)
            {
                throw new ApplicationException("Unknown Jira deployment type: " + deploymentType);
            }
        }

        public JObject GetCapabilities()
        {
            var basePath = ServerUri.AbsolutePath.TrimEnd('/') + "/";
            var restIndex = basePath.LastIndexOf("/rest/", StringComparison.Ordinal);
            var contextPath = restIndex >= 0 ? basePath.Substring(0, restIndex) : basePath.TrimEnd('/');
            var manager = new JiraManager(ServerUri.GetLeftPart(UriPartial.Authority) + contextPath + "/rest", Username,Password)
            {
                ProxyUrl = ProxyUri != null ? ProxyUri.ToString() : string.Empty,
                ProxyUser = ProxyUser,
                ProxyDomain = ProxyDomain,
                ProxyPassword = ProxyPassword
            };

            var response = manager.Get("capabilities", "");

            // Returns just the inner "capabilities" object, which the callers probe for feature
            // keys.
            return (JObject)ParseStringToJObject(response)["capabilities"];
        }

        /// <summary>
        /// Uses the paged endpoint only when the server lists both capability keys, and otherwise
        /// the older createmeta query. Each call sends a capabilities request first.
        /// </summary>
        public IEnumerable<IssueType> GetIssueTypes(string projectKey)
        {
            var capabilities = GetCapabilities();
            if (capabilities.ContainsKey("list-issuetype-fields")
                && capabilities.ContainsKey("list-project-issuetypes"))
            {
                var issueTypes = new List<IssueType>();
                var startAt = 0;
                bool isLast;
                do
                {
                    var createMeta = _manager.Get(string.Format("issue/createmeta/{0}/issuetypes?maxResults=50&startAt={1}", projectKey, startAt), "");
                    var pageInfo = ParseStringToJObject(createMeta);
                    isLast = pageInfo["isLast"].ToObject<bool>();
                    var maxResults = pageInfo["maxResults"].ToObject<int>();

                    // The next offset comes from the page size the server reports, not from the 50
                    // that was asked for. If the server caps pages at 25, the offsets run 0, 25,
                    // 50 until a page says isLast.
                    startAt += maxResults;
                    var issueTypesToken = (JArray)pageInfo["values"];

                    issueTypes.AddRange(issueTypesToken.Select(CreateIssueType));
                } while (!isLast);

                // The paged branch returns a filled list, while the fallback returns a lazy
                // sequence over the parsed JSON.
                return issueTypes;
            }
            else
            {
                return CreateIssueTypeDeprecated(projectKey);
            }
        }

        /// <summary>
        /// Finds the project in the createmeta reply by exact key match. SingleOrDefault throws if
        /// the key appears twice and returns null when it is missing, which is turned into the
        /// ApplicationException below.
        /// </summary>
        private IEnumerable<IssueType> CreateIssueTypeDeprecated(string projectKey)
        {
            var createMeta = _manager.Get("issue/createmeta?projectKeys=" + projectKey, "");

            var project = ParseStringToJObject(createMeta)["projects"].Where(p => (string)p["key"] == projectKey).SingleOrDefault();
            if (project == null)
            {
                throw new ApplicationException("Unable to locate the project key: " + projectKey + ". The project may not exist or you may not have the appropriate permissions.");
            }
            return project["issuetypes"].Select(i => CreateIssueType(i));
        }

        /// <summary>
        /// Missing properties get defaults, an id of 0 and an empty name, so a partial entry does
        /// not throw.
        /// </summary>
        private IssueType CreateIssueType(JToken field)
        {
            var fieldObject = (JObject)field;
            return new IssueType
            {
                Id = fieldObject.ContainsKey("id") ? fieldObject["id"].ToObject<int>() : 0,
                Name = fieldObject.ContainsKey("name") ? fieldObject["name"].ToString() : ""
            };
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively. Two types with the same name make
        /// SingleOrDefault throw InvalidOperationException instead of the ApplicationException used
        /// for no match.
        /// </summary>
        public int GetIssueTypeId(string projectKey, string issueTypeName)
        {
            var issueType = GetIssueTypes(projectKey).SingleOrDefault(i => i.Name == issueTypeName);
            if (issueType == null)
            {
                throw new ApplicationException("Unknown issue type: " + issueTypeName);
            }
            return issueType.Id;
        }

        /// <summary>
        /// Follows the same capability test as GetIssueTypes. The paged branch also resolves the
        /// type id through GetIssueTypeId, so the capabilities request is sent twice.
        /// </summary>
        public IEnumerable<FieldInfo> GetCreateFieldInfo(string projectKey, string issueTypeName)
        {
            var capabilities = GetCapabilities();
            if (capabilities.ContainsKey("list-issuetype-fields")
                && capabilities.ContainsKey("list-project-issuetypes"))
            {
                var fieldInfo = new List<FieldInfo>();

                int issueTypeId = GetIssueTypeId(projectKey, issueTypeName);
                var startAt = 0;
                bool isLast;
                do
                {
                    // Pages of 10 are requested, and startAt advances by the reported maxResults
                    // exactly as in GetIssueTypes.
                    var createMeta = _manager.Get(string.Format("issue/createmeta/{0}/issuetypes/{1}?maxResults=10&startAt={2}", projectKey, issueTypeId, startAt), "");
                    var pageInfo = ParseStringToJObject(createMeta);
                    isLast = pageInfo["isLast"].ToObject<bool>();
                    var maxResults = pageInfo["maxResults"].ToObject<int>();
                    startAt += maxResults;
                    var fieldsToken = (JArray)pageInfo["values"];

                    fieldInfo.AddRange(fieldsToken.Select(x => CreateFieldInfo(x)));
                } while (!isLast);

                return fieldInfo;
            }
            else
            {
                return CreateFieldInfoDeprecated(projectKey, issueTypeName);
            }
        }

        /// <summary>
        /// The older endpoint nests fields as a JSON object keyed by field id. The project and
        /// issue type are matched by exact key and name, and a missing one raises an
        /// ApplicationException naming it.
        /// </summary>
        private IEnumerable<FieldInfo> CreateFieldInfoDeprecated(string projectKey, string issueTypeName)
        {
            var createMeta = _manager.Get("issue/createmeta?projectKeys=" + projectKey + "&issuetypeNames=" + issueTypeName + "&expand=projects.issuetypes.fields", "");

            var project = ParseStringToJObject(createMeta)["projects"].Where(p => (string)p["key"] == projectKey).SingleOrDefault();
            if (project == null)
            {
                throw new ApplicationException("Unable to locate the project key: " + projectKey + ". The project may not exist or you may not have the appropriate permissions.");
            }
            var issueType = project["issuetypes"].Where(i => (string)i["name"] == issueTypeName).SingleOrDefault();
            if (issueType == null)
            {
                throw new ApplicationException("Unable to locate issue type: " + issueTypeName + ".");
            }

            // Each property is passed with its name, so CreateFieldInfo can use that name as the
            // field id when the entry holds neither "fieldId" nor "key".
            return ((JObject)issueType["fields"])
                .Cast<KeyValuePair<string, JToken>>()
                .Select(f => CreateFieldInfo(f.Value, f.Key))
                .ToList();
        }

        /// <summary>
        /// Builds one field description from either endpoint's shape. Each missing property falls
        /// back to false, "" or null, so the Schema, Operations and AllowedValues properties stay
        /// unset when their JSON is absent.
        /// </summary>
        private FieldInfo CreateFieldInfo(JToken field, string fieldKey = "")
        {
            var fieldObject = (JObject)field;
            var fieldInfo = new FieldInfo
            {
                Required = fieldObject.ContainsKey("required") && fieldObject["required"].ToObject<bool>(),
                Name = fieldObject.ContainsKey("name") ? fieldObject["name"].ToString() : "",
                HasDefaultValue = fieldObject.ContainsKey("hasDefaultValue") && fieldObject["hasDefaultValue"].ToObject<bool>()
            };
            // The id is chosen in order "fieldId", then "key", then the fieldKey argument. Paged
            // callers pass no fieldKey, so an entry with neither property gets "".
            if (fieldObject.ContainsKey("fieldId"))
            {
                fieldInfo.FieldIdOrKey = fieldObject.ContainsKey("fieldId") ? fieldObject["fieldId"].ToString() : "";
            }
            else if (fieldObject.ContainsKey("key"))
            {
                fieldInfo.FieldIdOrKey = fieldObject.ContainsKey("key") ? fieldObject["key"].ToString() : "";
            }
            else
            {
                fieldInfo.FieldIdOrKey = fieldKey;
            }
            // Each schema part defaults to "" on its own, so a schema holding only "type" still
            // gives a fully filled FieldInfoSchema.
            if (fieldObject.ContainsKey("schema"))
            {
                var schema = new FieldInfoSchema
                {
                    Type = ((JObject)fieldObject["schema"]).ContainsKey("type") ? fieldObject["schema"]["type"].ToString() : "",
                    Items = ((JObject)fieldObject["schema"]).ContainsKey("items") ? fieldObject["schema"]["items"].ToString() : "",
                    System = ((JObject)fieldObject["schema"]).ContainsKey("system") ? fieldObject["schema"]["system"].ToString() : "",
                    Custom = ((JObject)fieldObject["schema"]).ContainsKey("custom") ? fieldObject["schema"]["custom"].ToString() : "",
                    CustomId = ((JObject)fieldObject["schema"]).ContainsKey("customId") ? fieldObject["schema"]["customId"].ToString() : ""
                };
                fieldInfo.Schema = schema;
            }
            if (fieldObject.ContainsKey("operations"))
            {
                fieldInfo.Operations = fieldObject["operations"].ToObject<List<string>>();
            }
            // Assumes "allowedValues" is a JSON array, since the cast throws for any other token.
            if (fieldObject.ContainsKey("allowedValues"))
            {
                fieldInfo.AllowedValues = ((JArray)fieldObject["allowedValues"]).Select(CreateFieldInfoAllowedValue).ToList();
                
            }
            return fieldInfo;
        }

        /// <summary>
        /// Each of the four properties defaults to "". Nested "children" entries, as in cascading
        /// selects, are mapped one level deep into child values.
        /// </summary>
        private FieldInfoAllowedValue CreateFieldInfoAllowedValue(JToken field)
        {
            var fieldObject = (JObject)field;
            var allowedValue = new FieldInfoAllowedValue
            {
                Name = fieldObject.ContainsKey("name") ? fieldObject["name"].ToString() : "",
                Value = fieldObject.ContainsKey("value") ? fieldObject["value"].ToString() : "",
                Id = fieldObject.ContainsKey("id") ? fieldObject["id"].ToString() : "",
                Key = fieldObject.ContainsKey("key") ? fieldObject["key"].ToString() : ""
            };
            if (fieldObject.ContainsKey("children"))
            {
                allowedValue.Children = ((JArray)fieldObject["children"]).Select(CreateFieldInfoAllowValueChildValue).ToList();
            }

            return allowedValue;
        }

        /// <summary>
        /// Keeps only value and id from a child entry, each defaulting to "".
        /// </summary>
        private FieldInfoAllowedValueChildValue CreateFieldInfoAllowValueChildValue(JToken field)
        {
            var fieldObject = (JObject)field;
            return new FieldInfoAllowedValueChildValue
            {
                Value = fieldObject.ContainsKey("value") ? fieldObject["value"].ToString() : "",
                Id = fieldObject.ContainsKey("id") ? fieldObject["id"].ToString() : ""
            };
        }

        public JObject GetEditMeta(string issueId)
        {
            var editMeta = _manager.Get(string.Format("issue/{0}/editmeta", issueId), "");
            return ParseStringToJObject(editMeta);
        }

        public JObject CreateIssue(string requestBody)
        {
            var result = _manager.Post("issue", requestBody);
            return ParseStringToJObject(result);
        }

        public JObject UpdateIssue(string issueId, string requestBody)
        {
            var result = _manager.Put(string.Format("issue/{0}", issueId), requestBody);
            return ParseStringToJObject(result);
        }
        
        public JObject GetIssue(string issueId)
        {
            var issue = _manager.Get(string.Format("issue/{0}", issueId), "");
            return ParseStringToJObject(issue);
        }

        public JObject GetIssues(string requestBody)
        {
            var issues = _manager.Post("search", requestBody);

            return ParseStringToJObject(issues);
        }

        /// <summary>
        /// The bool is written through string.Format, so the query reads "deleteSubtasks=True" or
        /// "deleteSubtasks=False".
        /// </summary>
        public JObject DeleteIssue(string issueId, bool deleteSubTasks)
        {
            var delete = _manager.Delete(string.Format("issue/{0}?deleteSubtasks={1}", issueId, deleteSubTasks), "");
            return ParseStringToJObject(delete);
        }

        public JObject AddWatcher(string issueId, string watcher)
        {
            // Wraps the watcher in quotes so the body is a JSON string literal: "abc" is sent as
            // "\"abc\"". A quote inside the value is not escaped.
            var result = _manager.Post(string.Format("issue/{0}/watchers", issueId), string.Format("\"{0}\"", watcher));
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// Sends a serverInfo request on every call to choose the query parameter: Cloud identifies
        /// the watcher by accountId and every other deployment type by username.
        /// </summary>
        public JObject DeleteWatcher(string issueId, string watcher)
        {
            if (GetJiraDeploymentType() == JiraDeploymentType.Cloud)
            {
                var delete = _manager.Delete(string.Format("issue/{0}/watchers?accountId={1}", issueId, watcher), "");
                return ParseStringToJObject(delete);   
            }
            else
            {
                var delete = _manager.Delete(string.Format("issue/{0}/watchers?username={1}", issueId, watcher), "");
                return ParseStringToJObject(delete);
            }
        }

        public JObject GetWatchers(string issueId)
        {
            var watchers = _manager.Get(string.Format("issue/{0}/watchers", issueId), "");
            return ParseStringToJObject(watchers);
        }

        public JObject AddComment(string issueId, string requestBody)
        {
            var result = _manager.Post(string.Format("issue/{0}/comment", issueId), requestBody);
            return ParseStringToJObject(result);
        }

        public JObject UpdateComment(string issueId, string commentId, string requestBody)
        {
            var result = _manager.Put(string.Format("issue/{0}/comment/{1}", issueId, commentId), requestBody);
            return ParseStringToJObject(result);
        }

        public JObject DeleteComment(string issueId, string commentId)
        {
            var delete = _manager.Delete(string.Format("issue/{0}/comment/{1}", issueId, commentId), "");
            return ParseStringToJObject(delete);
        }

        public JObject GetComments(string issueId)
        {
            var comments = _manager.Get(string.Format("issue/{0}/comment?expand", issueId), "");
            return ParseStringToJObject(comments);
        }

        public JObject GetProjectRoles(string projectKey)
        {
            var result = _manager.Get(string.Format("project/{0}/role", projectKey), "");
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// Appends the value for the chosen estimate mode: "new" with "2d" gives
        /// "?adjustEstimate=new&amp;newEstimate=2d", and "manual" with "1h" gives
        /// "&amp;reduceBy=1h". Any other mode sends adjustEstimate alone and ignores
        /// adjustEstimateValue.
        /// </summary>
        public JObject AddWorkLog(string issueId, string adjustEstimate, string adjustEstimateValue, string requestBody)
        {
            var adjustEstimateValueString = string.Empty;
            if (adjustEstimate == "new")
            {
                adjustEstimateValueString = string.Format("&newEstimate={0}", adjustEstimateValue);
            }
            else if (adjustEstimate == "manual")
            {
                adjustEstimateValueString = string.Format("&reduceBy={0}", adjustEstimateValue);
            }

            var result = _manager.Post(string.Format("issue/{0}/worklog?adjustEstimate={1}{2}", issueId, adjustEstimate, adjustEstimateValueString), requestBody);
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// Here only the "new" mode appends a value, as newEstimate. Every other mode, "manual"
        /// included, sends adjustEstimate alone.
        /// </summary>
        public JObject UpdateWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue, string requestBody)
        {
            var adjustEstimateValueString = string.Empty;
            if (adjustEstimate == "new")
            {
                adjustEstimateValueString = string.Format("&newEstimate={0}", adjustEstimateValue);
            }
            var result = _manager.Put(string.Format("issue/{0}/worklog/{1}?adjustEstimate={2}{3}", issueId, workLogId, adjustEstimate, adjustEstimateValueString), requestBody);
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// Mirrors AddWorkLog, except that the "manual" mode appends increaseBy instead of
        /// reduceBy.
        /// </summary>
        public JObject DeleteWorkLog(string issueId, string workLogId, string adjustEstimate, string adjustEstimateValue)
        {
            var adjustEstimateValueString = string.Empty;
            if (adjustEstimate == "new")
            {
                adjustEstimateValueString = string.Format("&newEstimate={0}", adjustEstimateValue);
            }
            else if (adjustEstimate == "manual")
            {
                adjustEstimateValueString = string.Format("&increaseBy={0}", adjustEstimateValue);
            }
            var delete = _manager.Delete(string.Format("issue/{0}/worklog/{1}?adjustEstimate={2}{3}", issueId, workLogId, adjustEstimate, adjustEstimateValueString), "");
            return ParseStringToJObject(delete);
        }

        public JObject GetWorkLogs(string issueId)
        {
            var workLogs = _manager.Get(string.Format("issue/{0}/worklog", issueId), "");
            return ParseStringToJObject(workLogs);
        }
        
        /// <summary>
        /// The field list is a JSON array at the top level, so it is parsed with
        /// ParseStringToJArray.
        /// </summary>
        public JArray GetFields()
        {
            var fields = _manager.Get(string.Format("field", ""), "");
            return ParseStringToJArray(fields);
        }

        public JObject AutoCompleteData()
        {
            var result = _manager.Get("jql/autocompletedata", "");
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// Reads "uploadLimit" from the attachment settings first and passes it to UploadFiles with
        /// the paths. The reply is parsed as an array of attachment objects.
        /// </summary>
        public JArray UploadAttachments(string issueId, IEnumerable<string> filePaths)
        {
            var metaData = GetAttachmentMeta();
            var limit = metaData["uploadLimit"].Value<int>();
            var result = _manager.UploadFiles(string.Format("issue/{0}/attachments", issueId), filePaths, limit);
            return ParseStringToJArray(result);
        }

        /// <summary>
        /// Creates the destination folder if needed, then reads the attachment's metadata to get
        /// its content URL and server-side file name.
        /// </summary>
        public void DownloadAttachment(string attachmentId, string destinationFolder)
        {
            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }
            var metaData = GetAttachmentMeta(attachmentId);
            var url = metaData["content"].Value<string>();
            var fileName = metaData["filename"].Value<string>();
            var basePath = Path.GetFullPath(destinationFolder);
            var targetPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // A trailing separator is added before the prefix test so that "C:\out" does not match
            // "C:\outside\x.txt". The comparison ignores case, and a file name that resolves
            // outside the folder, such as one with "..\", throws before any download.
            var basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            if (!targetPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Invalid attachment file name: " + fileName);
            }
            _manager.DownloadFile(url, targetPath);
        }

        public JObject DeleteAttachment(string attachmentId)
        {
            var result = _manager.Delete(string.Format("attachment/{0}", attachmentId), "");
            return ParseStringToJObject(result);
        }

        public JObject GetAttachmentMeta(string attachmentId)
        {
            var result = _manager.Get(string.Format("attachment/{0}", attachmentId), "");
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// The overload without an id reads the server's global attachment settings, which
        /// UploadAttachments uses for its size limit.
        /// </summary>
        public JObject GetAttachmentMeta()
        {
            var result = _manager.Get(string.Format("attachment/meta", ""), "");
            return ParseStringToJObject(result);
        }

        public JArray GetProjects()
        {
            var result = _manager.Get("project", "");
            return ParseStringToJArray(result);
        }

        public JArray GetComponents(string projectKey)
        {
            var result = _manager.Get(string.Format("project/{0}/components", projectKey), "");
            return ParseStringToJArray(result);
        }

        public JArray GetStatuses()
        {
            var result = _manager.Get("status", "");
            return ParseStringToJArray(result);
        }

        public JArray GetResolutions()
        {
            var result = _manager.Get("resolution", "");
            return ParseStringToJArray(result);
        }

        public JArray GetPriorities()
        {
            var result = _manager.Get("priority", "");
            return ParseStringToJArray(result);
        }

        public JArray GetIssueTypes()
        {
            var result = _manager.Get("issuetype", "");
            return ParseStringToJArray(result);
        }

        /// <summary>
        /// Returns the raw JSON array with a limit chosen by the caller. The overload below maps
        /// users to objects and fixes the limit at 100.
        /// </summary>
        public JArray GetAssignableUsersByProjectKey(string projectKey, int maxResults)
        {
            var result = _manager.Get(string.Format("user/assignable/search?project={0}&maxResults={1}", projectKey, maxResults), "");
            return ParseStringToJArray(result);
        }

        /// <summary>
        /// The user array is mapped lazily, so CreateUser runs each time the sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<User> GetAssignableUsersByProjectKey(string projectKey)
        {
            var users = ParseStringToJArray(_manager.Get("user/assignable/search?project=" + projectKey + "&maxResults=100", ""));
            return users.Select(CreateUser);
        }

        /// <summary>
        /// Each missing string property becomes "" and a missing "active" becomes false, so both
        /// Cloud entries, which carry accountId, and other entries, which carry name, map without
        /// errors.
        /// </summary>
        private User CreateUser(JToken userToken)
        {
            var userObject = (JObject)userToken;
            return new User
            {
                AccountId = userObject.ContainsKey("accountId") ? userObject["accountId"].ToString() : "",
                Name = userObject.ContainsKey("name") ? userObject["name"].ToString() : "",
                DisplayName = userObject.ContainsKey("displayName") ? userObject["displayName"].ToString() : "",
                EmailAddress = userObject.ContainsKey("emailAddress") ? userObject["emailAddress"].ToString() : "",
                Active = userObject.ContainsKey("active") && userObject["active"].ToObject<bool>(),
                TimeZone = userObject.ContainsKey("timeZone") ? userObject["timeZone"].ToString() : "",
                Locale = userObject.ContainsKey("locale") ? userObject["locale"].ToString() : ""
            };
        }


        /// <summary>
        /// Same search as the project overload, scoped by issue key instead of project key.
        /// </summary>
        public JArray GetAssignableUsersByIssueKey(string issueKey, int maxResults)
        {
            var result = _manager.Get(string.Format("user/assignable/search?issueKey={0}&maxResults={1}", issueKey, maxResults), "");
            return ParseStringToJArray(result);
        }

        public JObject TransitionIssue(string issueId, string requestBody)
        {
            var result = _manager.Post(string.Format("issue/{0}/transitions", issueId), requestBody);
            return ParseStringToJObject(result);
        }

        /// <summary>
        /// Asks for the transitions with their fields expanded, so callers can see what each
        /// transition takes as input.
        /// </summary>
        public JObject GetTransitions(string issueId)
        {
            var transitions = _manager.Get(String.Format("issue/{0}/transitions?expand=transitions.fields", issueId), "");
            return ParseStringToJObject(transitions);
        }
    }
}
