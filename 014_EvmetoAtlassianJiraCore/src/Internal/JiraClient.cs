/*
 * Exposes a Jira REST service as a set of typed calls, each available both as an async method and
 * as a blocking wrapper with the same inputs. Every request starts in CreateRequest, which adds
 * the path segments to the configured base URL and attaches basic authentication to one shared
 * Flurl client. That client is built once in the constructor, optionally behind a proxy, with one
 * Newtonsoft serializer configuration used for every body and response. Paged endpoints are read
 * in loops that keep requesting until the service reports the last page or the collected count
 * reaches a total. A failed HTTP call is caught as FlurlHttpException and rethrown as an exception
 * chosen by TranslateException from the status code or the service's error body.
 */
using Evmeto.Atlassian.Jira.Core.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Flurl.Http.Content;
using Flurl.Http.Newtonsoft;
using Newtonsoft.Json;
using System.Net;
using Nito.AsyncEx;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;

namespace Evmeto.Atlassian.Jira.Core.Internal
{
    /// <summary>
    /// Owns one HTTP client for its whole lifetime, so an instance should be disposed when done;
    /// after Dispose the shared client is released and further calls go through a disposed client.
    /// </summary>
    public class JiraClient : HttpClientBase, IJiraClient
    {
        /// <summary>
        /// Created once in the constructor and reused by every request; it holds the base URL, the
        /// optional proxy handler and the JSON serializer settings.
        /// </summary>
        private readonly IFlurlClient _httpClient;
        /// <summary>
        /// Builds the JSON bodies for comments, worklogs, transitions and issue searches; it is
        /// given the web service URL at construction.
        /// </summary>
        private readonly JsonBodyBuilder _jsonBodyBuilder;
        /// <summary>
        /// Supplies the base URL, proxy settings and the user name and password sent as basic
        /// authentication on each request.
        /// </summary>
        private readonly JiraConfiguration _configuration;
        /// <summary>
        /// Set by Dispose(bool) so the client is released at most once even if Dispose is called
        /// repeatedly.
        /// </summary>
        private bool _isDisposed;

        public Url BaseUrl
        {
            get { return _configuration.WebServiceUrl; }
        }

        /// <summary>
        /// Derived from the base URL rather than stored: a URL ending in ".../rest/api/3" yields 3.
        /// </summary>
        public int ApiVersion
        {
            get
            {
                // Only the last path segment is read, so a base URL whose final segment is not a
                // whole number, or that has no segments, makes this property throw
                // JiraCoreException instead of returning a default.
                if (!int.TryParse(BaseUrl.PathSegments.LastOrDefault(), out int version))
                {
                    throw new JiraCoreException("Could not resolve Jira API version");
                }

                return version;
            }
        }

        /// <summary>
        /// A null configuration is rejected by Ensure before any field is set; the body builder and
        /// HTTP client both take the same WebServiceUrl, so requests and generated bodies agree on
        /// the target service.
        /// </summary>
        public JiraClient(JiraConfiguration configuration)
        {
            _configuration = Ensure.Any.IsNotNull(configuration);

            _jsonBodyBuilder = new JsonBodyBuilder(configuration.WebServiceUrl);
            // WithSettings applies to the whole client, so every request made through
            // CreateRequest shares this serializer.
            _httpClient = CreateHttpClient(configuration).WithSettings(settings =>
            {
                // Null and default values are left out when serializing, so a 0, false or null
                // property never appears in a request body. Dates are read and written as UTC,
                // date strings in responses parse to DateTimeOffset, floating numbers parse as
                // decimal, and enums are written as their names but still accept integers when
                // read.
                var jsonSerialiserSettings = new JsonSerializerSettings()
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    DateParseHandling = DateParseHandling.DateTimeOffset,
                    FloatParseHandling = FloatParseHandling.Decimal,
                    Converters =
                    {
                        new Newtonsoft.Json.Converters.StringEnumConverter() {AllowIntegerValues = true},
                    },
                };

                settings.JsonSerializer = new NewtonsoftJsonSerializer(jsonSerialiserSettings);
            });
        }

        /// <summary>
        /// Disposes the HTTP client and suppresses the finalizer, which would otherwise only mark
        /// the instance as disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each blocking method in this group runs its async counterpart inside AsyncContext.Run,
        /// which blocks the calling thread until the task finishes and returns its result, so the
        /// request logic and exception translation live only in the async methods.
        /// </summary>
        public void AssignIssue(string issueIdOrKey, string accountId)
        {
            AsyncContext.Run(async () => { await AssignIssueAsync(issueIdOrKey, accountId).ConfigureAwait(false); });
        }

        public void TransitionIssue(string issueIdOrKey, TransitionIssueRequest request)
        {
            AsyncContext.Run(async () => { await TransitionIssueAsync(issueIdOrKey, request).ConfigureAwait(false); });
        }

        public IssueResponse GetIssue(string issueIdOrKey)
        {
            return AsyncContext.Run(async () => await GetIssueAsync(issueIdOrKey).ConfigureAwait(false));
        }

        public IList<IssueResponse> GetIssues(string jql, int maxResults)
        {
            return AsyncContext.Run(async () => await GetIssuesAsync(jql, maxResults).ConfigureAwait(false));
        }

        public IList<IssueTransition> GetIssueTransitions(string issueIdOrKey)
        {
            return AsyncContext.Run(async () => await GetTransitionsAsync(issueIdOrKey).ConfigureAwait(false));
        }

        public IssueComment AddIssueComment(string issueIdOrKey, string comment,
            string visibility = null)
        {
            return AsyncContext.Run(async () =>
                await AddCommentAsync(issueIdOrKey, comment, visibility).ConfigureAwait(false));
        }

        public IList<IssueField> GetIssueFields()
        {
            return AsyncContext.Run(async () => await GetFieldsAsync().ConfigureAwait(false));
        }

        public string CreateIssue(IDictionary<string, object> fields)
        {
            return AsyncContext.Run(async () => await CreateIssueAsync(fields).ConfigureAwait(false));
        }

        public void DeleteIssueComment(string issueIdOrKey, string commentId)
        {
            AsyncContext.Run(
                async () => { await DeleteIssueCommentAsync(issueIdOrKey, commentId).ConfigureAwait(false); });
        }

        public void DeleteIssueAttachment(string attachmentId)
        {
            AsyncContext.Run(async () => { await DeleteIssueAttachmentAsync(attachmentId).ConfigureAwait(false); });
        }

        public void DeleteIssue(string issueIdOrKey, bool deleteSubtasks = false)
        {
            AsyncContext.Run(
                async () => { await DeleteIssueAsync(issueIdOrKey, deleteSubtasks).ConfigureAwait(false); });
        }

        public void RemoveIssueWatcher(string issueIdOrKey, string accountId)
        {
            AsyncContext.Run(async () => { await DeleteWatcherAsync(issueIdOrKey, accountId).ConfigureAwait(false); });
        }

        public IList<IssueComment> GetIssueComments(string issueIdOrKey)
        {
            return AsyncContext.Run(async () => await GetIssueCommentsAsync(issueIdOrKey).ConfigureAwait(false));
        }

        public IList<IssueType> GetIssueTypes()
        {
            return AsyncContext.Run(async () => await GetIssueTypesAsync().ConfigureAwait(false));
        }

        public IList<IssueWatcher> GetIssueWatchers(string issueIdOrKey)
        {
            return AsyncContext.Run(async () => await GetIssueWatchersAsync(issueIdOrKey).ConfigureAwait(false));
        }

        public IList<string> GetProjectRoles(string projectIdOrKey)
        {
            return AsyncContext.Run(async () => await GetProjectRolesAsync(projectIdOrKey).ConfigureAwait(false));
        }

        public IList<JiraProject> GetProjects()
        {
            return AsyncContext.Run(async () => await GetProjectsAsync().ConfigureAwait(false));
        }

        public IList<IssueStatus> GetStatuses(string projectId = null, string statusCategory = null)
        {
            return AsyncContext.Run(async () => await GetStatusesAsync(projectId, statusCategory).ConfigureAwait(false));
        }

        public IssueComment UpdateComment(string issueIdOrKey, string commentId, string comment, string visibility = null)
        {
            return AsyncContext.Run(async () =>
                await UpdateCommentAsync(issueIdOrKey, commentId, comment, visibility).ConfigureAwait(false));
        }

        public void UpdateIssue(string issueIdOrKey, IDictionary<string, object> fields)
        {
            AsyncContext.Run(async () => { await UpdateIssueAsync(issueIdOrKey, fields).ConfigureAwait(false); });
        }

        public void AddIssueWatcher(string issueIdOrKey, string accountId)
        {
            AsyncContext.Run(async () => { await AddWatcherAsync(issueIdOrKey, accountId).ConfigureAwait(false); });
        }

        /// <summary>
        /// Wraps the single key in an array so one project and many projects share the same paging
        /// logic.
        /// </summary>
        public IList<AtlassianUser> GetUsersAssignableToProject(string projectKey, int limit = 100)
        {
            // The limit only sets the page size, capped at 100; see
            // GetUsersAssignableToProjectsAsync for how many users come back.
            return AsyncContext.Run(async () => await GetUsersAssignableToProjectsAsync(new[] { projectKey }, limit).ConfigureAwait(false));
        }

        public IList<AtlassianUser> GetUsersAssignableToProjects(IEnumerable<string> projectKeys, int limit = 100)
        {
            return AsyncContext.Run(async () => await GetUsersAssignableToProjectsAsync(projectKeys, limit).ConfigureAwait(false));
        }

        /// <summary>
        /// The stream is read during the upload but not closed here, so the caller keeps ownership
        /// of it.
        /// </summary>
        public IssueAttachment AddIssueAttachment(string issueIdOrKey, string fileName, Stream stream)
        {
            return AsyncContext.Run(async () => await AddIssueAttachmentAsync(issueIdOrKey, fileName, stream).ConfigureAwait(false));
        }

        public byte[] GetIssueAttachmentContent(string attachmentId)
        {
            return AsyncContext.Run(async () => await GetIssueAttachmentContentAsync(attachmentId).ConfigureAwait(false));
        }

        /// <summary>
        /// leaveEstimate true keeps the issue's remaining estimate unchanged; false lets the
        /// service adjust it automatically.
        /// </summary>
        public void DeleteIssueWorklog(string issueIdOrKey, string worklogId, bool leaveEstimate)
        {
            AsyncContext.Run(async () => await DeleteIssueWorklogAsync(issueIdOrKey, worklogId, leaveEstimate).ConfigureAwait(false));
        }

        /// <summary>
        /// The estimate string is passed to the service as the new remaining estimate.
        /// </summary>
        public void DeleteIssueWorklogAndSetEstimate(string issueIdOrKey, string worklogId, string estimate)
        {
            AsyncContext.Run(async () => await DeleteIssueWorklogAndSetEstimateAsync(issueIdOrKey, worklogId, estimate).ConfigureAwait(false));
        }

        /// <summary>
        /// The increaseBy string is passed to the service as the amount added back to the remaining
        /// estimate.
        /// </summary>
        public void DeleteIssueWorklogAndIncreaseEstimate(string issueIdOrKey, string worklogId, string increaseBy)
        {
            AsyncContext.Run(async () => await DeleteIssueWorklogAndIncreaseEstimateAsync(issueIdOrKey, worklogId, increaseBy).ConfigureAwait(false));
        }

        public IList<IssueWorklog> GetIssueWorklogs(string issueIdOrKey)
        {
            return AsyncContext.Run(async () => await GetIssueWorklogsAsync(issueIdOrKey).ConfigureAwait(false));
        }

        public IssueWorklog UpdateIssueWorklog(string issueIdOrKey, string worklogId, AddOrUpdateWorklogRequest worklogRequest)
        {
            return AsyncContext.Run(async () => await UpdateIssueWorklogAsync(issueIdOrKey, worklogId, worklogRequest).ConfigureAwait(false));
        }

        public IssueWorklog AddIssueWorklog(string issueIdOrKey, AddOrUpdateWorklogRequest worklogRequest)
        {
            return AsyncContext.Run(async () => await AddIssueWorklogAsync(issueIdOrKey, worklogRequest).ConfigureAwait(false));
        }

        public IList<IssueType> GetIssueTypesForProject(string projectIdOrKey)
        {
            return AsyncContext.Run(async () => await GetIssueTypesForProjectAsync(projectIdOrKey).ConfigureAwait(false));
        }

        public IList<JqlFieldMetadata> GetAutoCompleteSuggestions()
        {
            return AsyncContext.Run(async () => await GetAutoCompleteSuggestionsAsync().ConfigureAwait(false));
        }

        public IList<CreateFieldMetadata> GetCreateFieldMetadata(string projectIdOrKey, string issueTypeId)
        {
            return AsyncContext.Run(async () => await GetCreateFieldMetadataAsync(projectIdOrKey, issueTypeId).ConfigureAwait(false));
        }

        public IList<IssueResolution> GetIssueResolutions()
        {
            return AsyncContext.Run(async () => await GetIssueResolutionsAsync().ConfigureAwait(false));
        }

        public IDictionary<string, InputFieldMetadata> GetEditFieldMetadata(string issueIdOrKey)
        {
            return AsyncContext.Run(async () => await GetEditFieldMetadataAsync(issueIdOrKey).ConfigureAwait(false));
        }

        public IList<AtlassianGroup> GetGroups(GetGroupRequest request)
        {
            return AsyncContext.Run(async () => await GetGroupsAsync(request).ConfigureAwait(false));
        }

        public AtlassianUser GetUserByAccountId(string accountId)
        {
            return AsyncContext.Run(async () => await GetUserByAccountIdAsync(accountId).ConfigureAwait(false));
        }

        public IList<FieldAutomationCompleteSuggestions> GetFieldAutoCompleteSuggestions(string fieldName)
        {
            return AsyncContext.Run(async () => await GetFieldAutoCompleteSuggestionsAsync(fieldName).ConfigureAwait(false));
        }

        public IList<AtlassianUser> GetUsers(int limit = 1000)
        {
            return AsyncContext.Run(async () => await GetUsersAsync(limit).ConfigureAwait(false));
        }

        /// <summary>
        /// The visibility value is handed to the body builder together with the comment text; the
        /// same builder call is used by UpdateCommentAsync, so both produce the same body shape.
        /// </summary>
        public async Task<IssueComment> AddCommentAsync(string issueIdOrKey, string comment,
            string visibility = null)
        {
            try
            {
                var body = _jsonBodyBuilder.BuildAddComment(comment, visibility);

                // The expand=renderedBody query asks the service to include the rendered form of
                // the comment in the returned object.
                return await CreateRequest("issue", issueIdOrKey, "comment").AppendQueryParam("expand",
                        "renderedBody")
                    .PostJsonAsync(body).ReceiveJson<IssueComment>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                // Any HTTP failure leaves as the exception chosen by TranslateException, never as
                // a raw FlurlHttpException.
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IssueAttachment> AddIssueAttachmentAsync(string issueIdOrKey, string fileName,
            Stream stream)
        {
            try
            {
                // The service requires the X-Atlassian-Token: no-check header on multipart
                // uploads; without it the upload is refused by its XSRF check.
                var request = CreateRequest("issue", issueIdOrKey, "attachments").WithHeader("X-Atlassian-Token", "no-check");

                // The file is sent as a multipart part named "file" with the given file name; the
                // response is a JSON array of attachments.
                var attachmentResponse = await request.PostMultipartAsync(mp =>
                {
                    mp.AddFile("file", stream, fileName);
                }).ReceiveJson<List<IssueAttachment>>().ConfigureAwait(false);

                // Only the first attachment of the returned array is kept; an empty array gives
                // null.
                return attachmentResponse.FirstOrDefault();

            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IssueWorklog> AddIssueWorklogAsync(string issueIdOrKey, AddOrUpdateWorklogRequest worklogRequest)
        {
            try
            {
                var body = _jsonBodyBuilder.BuildWorklogBody(worklogRequest);

                // The same request object feeds both the query string, through its estimate
                // choice, and the JSON body built from it.
                return await CreateRequest("issue", issueIdOrKey, "worklog").AppendQueryParam(EstimateQuery(worklogRequest))
                    .PostJsonAsync(body)
                    .ReceiveJson<IssueWorklog>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task AddWatcherAsync(string issueIdOrKey, string accountId)
        {
            try
            {
                // The account id alone is the body, serialized as a bare JSON string rather than
                // an object.
                await CreateRequest("issue", issueIdOrKey, "watchers").PostJsonAsync(accountId).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task AssignIssueAsync(string issueIdOrKey, string accountId)
        {
            try
            {
                // The body is an object with a single accountId property.
                await CreateRequest("issue", issueIdOrKey, "assignee").PutJsonAsync(
                    new { accountId = accountId }).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<string> CreateIssueAsync(IDictionary<string, object> fields)
        {
            try
            {
                // The caller's dictionary is wrapped under a "fields" property; values are
                // serialized with the client's settings, so null values inside are dropped.
                var response = await CreateRequest("issue").PostJsonAsync(
                    new { fields = fields }).ReceiveJson<CreateIssueResponse>().ConfigureAwait(false);

                // Only the new issue's key is returned; the rest of the creation response is
                // discarded.
                return response.Key;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Blocks until CreateUserAsync completes.
        /// </summary>
        public AtlassianUser CreateUser(CreateUserRequest request)
        {
            return AsyncContext.Run(async () => await CreateUserAsync(request).ConfigureAwait(false));
        }

        public async Task<AtlassianUser> CreateUserAsync(CreateUserRequest request)
        {
            try
            {
                // Both EmailAddress and Products are read directly, so request and its Products
                // collection must not be null; a null there throws before any call and is not
                // translated.
                var body = new
                {
                    emailAddress = request.EmailAddress,
                    products = request.Products.ToArray()
                };

                return await CreateRequest("user").PostJsonAsync(body).ReceiveJson<AtlassianUser>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteIssueAsync(string issueIdOrKey, bool deleteSubtasks = false)
        {
            try
            {
                // The deleteSubtasks flag is always sent, as true or false.
                await CreateRequest("issue", issueIdOrKey)
                    .AppendQueryParam("deleteSubtasks", deleteSubtasks)
                    .AllowHttpStatus((int)HttpStatusCode.NotFound)
                    .DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteIssueAttachmentAsync(string attachmentId)
        {
            try
            {
                // The attachment is addressed by id alone, without its issue.
                await CreateRequest("attachment", attachmentId).DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteIssueCommentAsync(string issueIdOrKey, string commentId)
        {
            try
            {
                await CreateRequest("issue", issueIdOrKey, "comment", commentId).DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteIssueWorklogAndIncreaseEstimateAsync(string issueIdOrKey, string worklogId, string increaseBy)
        {
            try
            {
                // adjustEstimate=manual together with increaseBy tells the service to raise the
                // remaining estimate by the given amount when the worklog is removed.
                await CreateRequest("issue", issueIdOrKey, "worklog", worklogId).AppendQueryParam("adjustEstimate",
                        "manual")
                    .AppendQueryParam("increaseBy", increaseBy).AppendQueryParam("").DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteIssueWorklogAndSetEstimateAsync(string issueIdOrKey, string worklogId, string newEstimate)
        {
            try
            {
                // adjustEstimate=new together with newEstimate replaces the remaining estimate
                // with the given value.
                await CreateRequest("issue", issueIdOrKey, "worklog", worklogId).AppendQueryParam("adjustEstimate",
                        "new")
                    .AppendQueryParam("newEstimate", newEstimate).AppendQueryParam("").DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteIssueWorklogAsync(string issueIdOrKey, string worklogId, bool leaveEstimate)
        {
            try
            {
                // The query uses "leave" when leaveEstimate is true and "auto" otherwise.
                await CreateRequest("issue", issueIdOrKey, "worklog", worklogId).AppendQueryParam("adjustEstimate",
                        leaveEstimate ? "leave" : "auto").AppendQueryParam("").DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task DeleteWatcherAsync(string issueIdOrKey, string accountId)
        {
            try
            {
                // The account to remove goes in the query string, since a DELETE here carries no
                // body.
                await CreateRequest("issue", issueIdOrKey, "watchers").AppendQueryParam("accountId", accountId)
                    .DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// All keys are joined with commas into one projectKeys value, so ("A", "B") becomes
        /// projectKeys=A,B; only one page is requested.
        /// </summary>
        public async Task<IList<AtlassianUser>> FindAssignableUsersAsync(params string[] projectKeys)
        {
            try
            {
                return await CreateRequest("user/assignable/search")
                    .AppendQueryParam("projectKeys", string.Join(",", projectKeys))
                    .GetJsonAsync<List<AtlassianUser>>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<JqlFieldMetadata>> GetAutoCompleteSuggestionsAsync()
        {
            try
            {
                // Only the Fields part of the autocomplete data is returned.
                var response = await CreateRequest("jql", "autocompletedata").GetJsonAsync<GetJqlFieldReferenceDataResponse>().ConfigureAwait(false);

                return response.Fields;

            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads every page of field metadata for one project and issue type, using the Total the
        /// service reports.
        /// </summary>
        public async Task<IList<CreateFieldMetadata>> GetCreateFieldMetadataAsync(string projectIdOrKey, string issueTypeId)
        {
            try
            {
                var fields = new List<CreateFieldMetadata>();

                // The same request object is reused for each page, so later pages differ only in
                // the startAt query value.
                var request = CreateRequest("issue", "createmeta", projectIdOrKey, "issuetypes", issueTypeId);
                var response = await request.GetJsonAsync<GetFieldCreateMetadataResponse>().ConfigureAwait(false);
                fields.AddRange(response.Fields);

                // The loop stops once the collected count reaches the Total of the latest
                // response; with Total 120 and pages of 50, startAt goes 50 then 100.
                while (fields.Count < response.Total)
                {
                    // SetQueryParam replaces any earlier startAt on the shared request instead of
                    // adding a second one.
                    response = await request.SetQueryParam("startAt", fields.Count).GetJsonAsync<GetFieldCreateMetadataResponse>().ConfigureAwait(false);
                    fields.AddRange(response.Fields);
                }

                return fields;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IDictionary<string, InputFieldMetadata>> GetEditFieldMetadataAsync(string issueIdOrKey)
        {
            try
            {
                // Returns the editmeta field dictionary keyed as the service keys it.
                var response = await CreateRequest("issue", issueIdOrKey, "editmeta").GetJsonAsync<GetEditFieldMetadataResponse>().ConfigureAwait(false);

                return response.Fields;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<FieldAutomationCompleteSuggestions>> GetFieldAutoCompleteSuggestionsAsync(string fieldName)
        {
            try
            {
                // The field name goes in the query string, and only the Results list of the
                // response is returned.
                var response = await CreateRequest("jql", "autocompletedata", "suggestions")
                    .AppendQueryParam("fieldName", fieldName).GetJsonAsync<GetFieldAutoCompleteSuggestionsResponse>().ConfigureAwait(false);

                return response.Results;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueField>> GetFieldsAsync()
        {
            try
            {
                return await CreateRequest("field").GetJsonAsync<List<IssueField>>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A 404 is turned into ResourceNotFoundException naming the issue, before the generic
        /// handler below can produce its more general 404 message.
        /// </summary>
        public async Task<IssueResponse> GetIssueAsync(string issueIdOrKey)
        {
            try
            {
                return await CreateRequest("issue", issueIdOrKey).GetJsonAsync<IssueResponse>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex) when (ex.StatusCode == 404)
            {
                // The exception filter runs first, so only non-404 failures reach
                // TranslateException.
                throw new ResourceNotFoundException($"Could not find an issue {issueIdOrKey}.");
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<byte[]> GetIssueAttachmentContentAsync(string attachmentId)
        {
            try
            {
                // Downloads the whole attachment into memory as a byte array; a 404 is reported
                // with the attachment id.
                return await CreateRequest("attachment", "content", attachmentId).GetBytesAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex) when (ex.StatusCode == 404)
            {
                throw new ResourceNotFoundException($"Could not find an attachment {attachmentId}.");
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public IssueComment GetIssueComment(string issueIdOrKey, string commentId)
        {
            return AsyncContext.Run(async () => await GetIssueCommentAsync(issueIdOrKey, commentId).ConfigureAwait(false));
        }

        /// <summary>
        /// The comment is read with expand=renderedBody, the same as when comments are added or
        /// listed.
        /// </summary>
        public async Task<IssueComment> GetIssueCommentAsync(string issueIdOrKey, string commentId)
        {
            try
            {
                return await CreateRequest("issue", issueIdOrKey, "comment", commentId)
                    .AppendQueryParam("expand", "renderedBody")
                    .GetJsonAsync<IssueComment>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueComment>> GetIssueCommentsAsync(string issueIdOrKey)
        {
            try
            {
                // Reads a single response and returns its Comments list; no further pages are
                // requested.
                var response = await CreateRequest("issue", issueIdOrKey, "comment")
                    .AppendQueryParam("expand", "renderedBody")
                    .GetJsonAsync<GetIssueCommentsResponse>().ConfigureAwait(false);

                return response.Comments;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Resolutions come from a paged search endpoint, so the generic PaginatedSearch loop reads
        /// them until the last page.
        /// </summary>
        public async Task<IList<IssueResolution>> GetIssueResolutionsAsync()
        {
            return await PaginatedSearch<IssueResolution>(
                CreateRequest("resolution", "search")
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads issues matching the JQL through the token-paged search endpoint, returning at most
        /// limit issues in pages of at most 50.
        /// </summary>
        public async Task<IList<IssueResponse>> GetIssuesAsync(string jql, int limit)
        {

            try
            {
                var issues = new List<IssueResponse>();

                // The first page asks for min(limit, 50), so limit 20 asks for 20 and limit 120
                // asks for 50.
                var maxResultsPerExecution = Math.Min(limit, 50);

                // The first request is built with a null page token, meaning start from the
                // beginning.
                var body = _jsonBodyBuilder.BuildGetIssues(jql, null, maxResultsPerExecution);

                var response = await CreateRequest("search", "jql").PostJsonAsync(body)
                    .ReceiveJson<GetIssuesResponse>().ConfigureAwait(false);

                issues.AddRange(response.Issues);

                // Stops when the service marks the page as last or the limit is reached; with
                // limit 120 the pages ask for 50, 50 and then 20.
                while (!response.IsLast && issues.Count < limit)
                {
                    // Each later page asks only for the issues still missing, capped at 50, so the
                    // total never goes past limit unless the service returns more than requested.
                    maxResultsPerExecution = Math.Min(limit - issues.Count, 50);

                    // The next page is chosen by the token from the previous response, not by an
                    // offset.
                    body = _jsonBodyBuilder.BuildGetIssues(jql, response.NextPageToken, maxResultsPerExecution);
                    response = await CreateRequest("search", "jql").PostJsonAsync(body).ReceiveJson<GetIssuesResponse>().ConfigureAwait(false);

                    issues.AddRange(response.Issues);
                }

                return issues;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueType>> GetIssueTypesAsync()
        {
            try
            {
                return await CreateRequest("issuetype").AppendQueryParam("expand",
                        "renderedBody")
                    .GetJsonAsync<List<IssueType>>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueType>> GetIssueTypesForProjectAsync(string projectIdOrKey)
        {
            try
            {
                var issueTypes = new List<IssueType>();
                // Uses the project's create metadata and pages by startAt until the reported Total
                // is reached.
                var request = CreateRequest("issue", "createmeta", projectIdOrKey, "issuetypes");

                var response = await request.GetJsonAsync<GetIssueTypesResponse>().ConfigureAwait(false);
                issueTypes.AddRange(response.IssueTypes);

                // Same offset scheme as GetCreateFieldMetadataAsync: startAt is set to the number
                // of issue types collected so far.
                while (issueTypes.Count < response.Total)
                {
                    response = await request.SetQueryParam("startAt", issueTypes.Count).GetJsonAsync<GetIssueTypesResponse>().ConfigureAwait(false);
                    issueTypes.AddRange(response.IssueTypes);
                }

                return issueTypes;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueWatcher>> GetIssueWatchersAsync(string issueIdOrKey)
        {
            try
            {
                // Returns the Watchers list from a single response.
                var response = await CreateRequest("issue", issueIdOrKey, "watchers").GetJsonAsync<GetIssueWatchersResponse>().ConfigureAwait(false);

                return response.Watchers;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueWorklog>> GetIssueWorklogsAsync(string issueIdOrKey)
        {
            try
            {
                // Collects every worklog on the issue, paging by startAt until the reported Total
                // is reached.
                var issues = new List<IssueWorklog>();
                var response = await CreateRequest("issue", issueIdOrKey, "worklog").GetJsonAsync<GetIssueWorklogsResponse>().ConfigureAwait(false);
                issues.AddRange(response.Values);

                // startPosition tracks how many worklogs are already held; with Total 45 and a
                // first page of 20, the next pages start at 20 and then 40.
                var startPosition = issues.Count;
                while (startPosition < response.Total)
                {
                    // A fresh request is built per page here, so startAt is set on a new request
                    // each time.
                    response = await CreateRequest("issue", issueIdOrKey, "worklog").SetQueryParam("startAt", startPosition).GetJsonAsync<GetIssueWorklogsResponse>().ConfigureAwait(false);
                    issues.AddRange(response.Values);
                    startPosition = issues.Count;
                }

                return issues;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<string>> GetProjectRolesAsync(string projectIdOrKey)
        {
            try
            {
                // The response is read as a JSON object mapping role names to string values.
                var response = await CreateRequest("project", projectIdOrKey, "role").AppendQueryParam("expand",
                        "renderedBody")
                    .GetJsonAsync<System.Collections.Generic.Dictionary<string, string>>().ConfigureAwait(false);

                // Only the role names, the object's keys, are returned.
                return response.Keys.ToList();
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<JiraProject>> GetProjectsAsync()
        {
            try
            {
                var projects = new List<JiraProject>();
                // The same request is reused across pages, with startAt replaced each time.
                var request = CreateRequest("project", "search");

                var response = await request.GetJsonAsync<GetProjectsResponse>().ConfigureAwait(false);
                projects.AddRange(response.Projects);

                // Paging stops only when the service reports the last page, not by comparing
                // against a total.
                while (!response.IsLast)
                {
                    response = await request.SetQueryParam("startAt", projects.Count).GetJsonAsync<GetProjectsResponse>().ConfigureAwait(false);
                    projects.AddRange(response.Projects);
                }

                return projects;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<IssueStatus>> GetStatusesAsync(string projectId = null, string statusCategory = null)
        {
            // A null projectId or statusCategory is left out of the query entirely, so calling
            // with no arguments lists statuses without filters.
            return await PaginatedSearch<IssueStatus>(
                CreateRequest("statuses", "search")
                    .AppendQueryParam("projectId", projectId, Flurl.NullValueHandling.Ignore)
                    .AppendQueryParam("statusCategory", statusCategory, Flurl.NullValueHandling.Ignore)
            ).ConfigureAwait(false);
        }

        public async Task<IList<IssueTransition>> GetTransitionsAsync(string issueIdOrKey)
        {
            try
            {
                // Expanding transitions.fields makes each returned transition include the fields
                // it accepts.
                var response = await CreateRequest("issue", issueIdOrKey, "transitions")
                    .AppendQueryParam("expand", "transitions.fields")
                    .GetJsonAsync<GetTransitionsResponse>().ConfigureAwait(false);

                return response.Transitions;
            }
            catch (FlurlHttpException ex) when (ex.StatusCode == 404)
            {
                // A 404 is reported as a missing issue named by the caller's id or key.
                throw new ResourceNotFoundException($"Could not find issue {issueIdOrKey}.");
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<AtlassianUser> GetUserByAccountIdAsync(string accountId)
        {
            try
            {
                // The account id goes in the query string, not in the path.
                return await CreateRequest("user").AppendQueryParam("accountId", accountId)
                    .GetJsonAsync<AtlassianUser>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads users assignable to all the given projects, requesting pages until the service
        /// returns an empty one.
        /// </summary>
        public async Task<IList<AtlassianUser>> GetUsersAssignableToProjectsAsync(IEnumerable<string> projectKeys, int limit)
        {
            try
            {
                var users = new List<AtlassianUser>();
                var startAt = 0;

                // limit only fixes the page size, capped at 100; limit 250 gives maxResults=100,
                // and the loop below keeps paging regardless of limit.
                var request = CreateRequest("user", "assignable", "multiProjectSearch")
                    .AppendQueryParam("maxResults", Math.Min(limit, 100))
                    .AppendQueryParam("projectKeys", string.Join(",", projectKeys.ToArray()));

                // The loop has no fixed bound; it ends only on an empty page or on an exception.
                while (true)
                {
                    var response = await request.SetQueryParam("startAt", startAt).GetJsonAsync<List<AtlassianUser>>()
                        .ConfigureAwait(false);

                    // An empty page is the only end signal, since this endpoint returns a plain
                    // array without a total or last-page flag.
                    if (!response.Any())
                    {
                        break;
                    }

                    users.AddRange(response);
                    // The next offset advances by the number of users actually returned, so short
                    // pages do not skip anyone.
                    startAt += response.Count;
                }

                return users;
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IList<AtlassianUser>> GetUsersAsync(int limit)
        {
            try
            {
                // A single request whose maxResults is capped at 1000; no further pages are read.
                return await CreateRequest("users")
                    .AppendQueryParam("maxResults", Math.Min(limit, 1000))
                    .GetJsonAsync<List<AtlassianUser>>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task TransitionIssueAsync(string issueIdOrKey, TransitionIssueRequest request)
        {
            try
            {
                // The transition request is turned into a body by the builder and posted; the
                // response body is not read.
                var body = _jsonBodyBuilder.BuildCreateTransitionIssue(request);

                await CreateRequest("issue", issueIdOrKey, "transitions").PostJsonAsync(body).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IssueComment> UpdateCommentAsync(string issueIdOrKey, string commentId, string comment, string visibility = null)
        {
            try
            {
                var body = _jsonBodyBuilder.BuildAddComment(comment, visibility);

                // Uses PUT with the same body shape as AddCommentAsync and returns the updated
                // comment with its rendered body.
                return await CreateRequest("issue", issueIdOrKey, "comment", commentId)
                    .AppendQueryParam("expand", "renderedBody").PutJsonAsync(body).ReceiveJson<IssueComment>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task UpdateIssueAsync(string issueIdOrKey, IDictionary<string, object> fields)
        {
            try
            {
                // The fields are wrapped under "fields" as in CreateIssueAsync; no response body
                // is read.
                await CreateRequest("issue", issueIdOrKey).PutJsonAsync(new { fields = fields }).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        public async Task<IssueWorklog> UpdateIssueWorklogAsync(string issueIdOrKey, string worklogId, AddOrUpdateWorklogRequest worklogRequest)
        {
            try
            {
                var body = _jsonBodyBuilder.BuildWorklogBody(worklogRequest);

                // As in AddIssueWorklogAsync, the request's estimate choice goes into the query
                // string and the rest into the body.
                return await CreateRequest("issue", issueIdOrKey, "worklog", worklogId).AppendQueryParam(EstimateQuery(worklogRequest))
                    .PutJsonAsync(body)
                    .ReceiveJson<IssueWorklog>().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        #region Utilities:

        /// <summary>
        /// The remaining-estimate choice of a work log request under the query names the service reads:
        /// adjustEstimate new with newEstimate, manual with reduceBy, leave, or auto.
        /// </summary>
        private static object EstimateQuery(AddOrUpdateWorklogRequest request)
        {
            // NewEstimate has priority: if it has text, ReduceEstimate and LeaveEstimate are not
            // consulted.
            if (!string.IsNullOrWhiteSpace(request.NewEstimate))
            {
                return new { adjustEstimate = "new", newEstimate = request.NewEstimate };
            }

            // Reached only when NewEstimate is blank; a ReduceEstimate of "2h" gives
            // adjustEstimate=manual&reduceBy=2h.
            if (!string.IsNullOrWhiteSpace(request.ReduceEstimate))
            {
                return new { adjustEstimate = "manual", reduceBy = request.ReduceEstimate };
            }

            // With both strings blank, LeaveEstimate picks "leave" or "auto".
            return new { adjustEstimate = request.LeaveEstimate ? "leave" : "auto" };
        }

        /// <summary>
        /// Writes the request URL and body to Trace; it matches BeforeCall line for line.
        /// </summary>
        private static void AfterCall(FlurlCall obj)
        {
            Trace.WriteLine($"Request URL: {obj.Request.Url}");
            Trace.WriteLine($"Request Body: {obj.RequestBody}");
        }

        /// <summary>
        /// Writes the request URL and body to Trace.
        /// </summary>
        private static void BeforeCall(FlurlCall obj)
        {
            Trace.WriteLine($"Request URL: {obj.Request.Url}");
            Trace.WriteLine($"Request Body: {obj.RequestBody}");
        }

        /// <summary>
        /// Without a proxy URL the client is built from the base URL alone; otherwise an HttpClient
        /// with a proxying handler is wrapped instead.
        /// </summary>
        private static IFlurlClient CreateHttpClient(JiraConfiguration configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration.ProxyUrl))
            {
                return new FlurlClient(configuration.WebServiceUrl);
            }

            // The proxy is given the configured user name and password, and BypassProxyOnLocal
            // false sends local addresses through the proxy as well.
            var netProxy = new WebProxy(configuration.ProxyUrl)
            {
                Credentials = new NetworkCredential(configuration.ProxyUserName, configuration.ProxyPassword),
                BypassProxyOnLocal = false
            };

            // UseProxy must be true for the handler to apply the Proxy set on it.
            var clientHandler = new HttpClientHandler { Proxy = netProxy, UseProxy = true };

            var client = new HttpClient(clientHandler);
            return new FlurlClient(client, configuration.WebServiceUrl);
        }

        /// <summary>
        /// Segments are appended in order after the base URL, so ("issue", "ABC-1", "comment")
        /// gives base/issue/ABC-1/comment. Basic authentication from the configuration is attached
        /// to every request, which goes through this client's proxy and serializer settings.
        /// </summary>
        private IFlurlRequest CreateRequest(params object[] pathSegments)
        {
            return _httpClient.Request(pathSegments).WithBasicAuth(_configuration.UserName,
                _configuration.Password);
        }

        /// <summary>
        /// Only the managed HTTP client is released, and only when called from Dispose; a finalizer
        /// call just marks the instance as disposed.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // Disposing the Flurl client also releases the HttpClient it wraps in the proxy
                // case.
                _httpClient.Dispose();
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Reads groups in bulk, filtered by optional access type and application key and by any
        /// listed ids or names, paging through PaginatedSearch.
        /// </summary>
        private async Task<IList<AtlassianGroup>> GetGroupsAsync(GetGroupRequest request)
        {
            try
            {
                // maxResults is set from request.Limit as the page size; paging continues past it
                // until the last page.
                var url = CreateRequest("group", "bulk")
                    .AppendQueryParam("maxResults", request.Limit);

                if (!string.IsNullOrWhiteSpace(request.AccessType))
                {
                    // AppendQueryParam changes the request in place, so the return value can be
                    // ignored and the filters accumulate on url.
                    url.AppendQueryParam("accessType", request.AccessType);
                }

                if (!string.IsNullOrWhiteSpace(request.ApplicationKey))
                {
                    url.AppendQueryParam("applicationKey", request.ApplicationKey);
                }

                // Each id becomes its own repeated groupId parameter, as with groupName below;
                // both lists must be non-null or the loop throws before any call.
                foreach (var groupId in request.GroupIds)
                {
                    url.AppendQueryParam("groupId", groupId);
                }

                foreach (var groupName in request.GroupNames)
                {
                    url.AppendQueryParam("groupName", groupName);
                }

                // PaginatedSearch already translates its own HTTP errors, so the catch below only
                // sees failures that arise before it runs.
                return await PaginatedSearch<AtlassianGroup>(url).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Writes the failed call's exception text to Trace.
        /// </summary>
        private static void OnError(FlurlCall call)
        {
            Trace.Write(call.Exception.ToString());
        }

        /// <summary>
        /// Shared paging for endpoints that return Values with an IsLast flag; startAt is set to
        /// the number of items already collected, so pages of 50 are requested at 0, 50, 100 and so
        /// on.
        /// </summary>
        private static async Task<IList<TResource>> PaginatedSearch<TResource>(IFlurlRequest request)
        {
            try
            {
                var paginationResults = new List<TResource>();
                var response = await request.GetJsonAsync<PaginatedSearchResponse<TResource>>().ConfigureAwait(false);
                paginationResults.AddRange(response.Values);

                // The loop ends only when a page is marked last; the request object is reused and
                // its startAt replaced each time.
                while (!response.IsLast)
                {
                    response = await request.SetQueryParam("startAt", paginationResults.Count).GetJsonAsync<PaginatedSearchResponse<TResource>>()
                        .ConfigureAwait(false);
                    paginationResults.AddRange(response.Values);
                }

                return paginationResults;
            }
            catch (FlurlHttpException ex)
            {
                // Because translated exceptions are not FlurlHttpException, callers that also
                // catch FlurlHttpException do not translate them a second time.
                throw await TranslateException(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Maps a failed call to an exception: 401, 403, 404 and 500 get fixed messages, and every
        /// other status, including 402 and a missing one, falls through to reading the service's
        /// error body.
        /// </summary>
        private static async Task<Exception> TranslateException(FlurlHttpException exception)
        {
            switch (exception.StatusCode)
            {
                // 402 leaves the switch so its message is built from the response body instead of
                // a fixed text.
                case 402:
                    break;
                case 401:
                    return new UnauthorizedException("Authentication failed. Please check your credentials.");
                case 403:
                    return new ForbiddenException("You do not have permission to access the requested resource.");
                case 404:
                    return new ResourceNotFoundException(
                        "The requested resource was not found. This can occur when an invalid URL or invalid credentials are used. Please check your connection settings.");
                case 500:
                    return new JiraCoreException("An internal server error occurred in the Jira service.");
            }

            try
            {
                // Reads the response as an ErrorCollection; a body that is missing or not of that
                // shape ends up in the fallback below.
                var error = await exception.GetResponseJsonAsync<ErrorCollection>();
                // An absent error body keeps the full exception text and the status code.
                if (error == null)
                {
                    return new JiraCoreException(exception.ToString()) { StatusCode = exception.StatusCode };
                }

                // The message starts with the HTTP exception's text, then each general error on
                // its own line, then each field error as "key: value". For example, messages
                // ["Issue does not exist"] and errors {summary: required} give "Call failed", then
                // "Issue does not exist", a blank line and "summary: required".
                var message = new StringBuilder(exception.Message);
                // A null ErrorMessages or Errors collection throws here or below, which the catch
                // turns into the plain fallback.
                if (error.ErrorMessages.Any())
                {
                    message.AppendLine();
                }

                foreach (var errorMessage in error.ErrorMessages)
                {
                    message.AppendLine(errorMessage);
                }

                // The extra line separates the field errors from the general messages.
                if (error.Errors.Any())
                {
                    message.AppendLine();
                }

                foreach (var keyValuePair in error.Errors)
                {
                    message.Append(keyValuePair.Key).Append(": ").AppendLine(keyValuePair.Value);
                }

                return new JiraCoreException(message.ToString()) { StatusCode = exception.StatusCode };
            }
            catch(Exception)
            {
                // ignored
            }

            // Any failure while reading or formatting the error body yields an exception with the
            // raw exception text and the status code.
            return new JiraCoreException(exception.ToString()) { StatusCode = exception.StatusCode };
        }

        /// <summary>
        /// Runs only if Dispose was never called; it does not touch the HTTP client.
        /// </summary>
        ~JiraClient()
        {
            Dispose(false);
        }

        #endregion
    }
}
