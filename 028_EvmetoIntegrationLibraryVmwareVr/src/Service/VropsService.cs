/*
 * Exposes synchronous calls to suite-api REST endpoints for querying alerts, alert notes, alert
 * types, resources and users, and for acting on alerts. Each public method checks its arguments
 * and builds a request through CreateRequest, which attaches an OpsToken authorization header and
 * the _no_links parameter. It then logs the URL and runs the call through ExecuteRequest, so any
 * failure is rethrown via ExceptionHandler. Paged queries pass a page-fetching local function to
 * Paginate, which calls it with page 0, 1, 2 and so on, gathers the records, and uses
 * ContinuePaging and the Limit to decide when to stop. The response classes at the end give the
 * JSON shapes these calls read.
 */
using EnsureThat;
using Flurl;
using Flurl.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    public class VropsService : IVropsService
    {
        /// <summary>
        /// The auth service and configuration are required. The logger is not checked here, yet
        /// every request method calls Logger.LogInfo, so a logger must be in place before any call;
        /// it can also be set later through the public setter.
        /// </summary>
        public VropsService(VropsAuthService authService, VropsServiceConfiguration configuration, ILogger logger)
        {
            AuthService = authService ?? throw new ArgumentNullException(nameof(authService));
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            Logger = logger;
        }

        private VropsAuthService AuthService { get; }
        public VropsServiceConfiguration Configuration { get; }
        public ILogger Logger { get; set; }

        public IList<Model.VropsAlert> QueryAlerts(Model.AlertQuery query)
        {
            // Uses the default paging of Limit 0, meaning no cap, and PageSize 1000, so all
            // matching alerts are fetched 1000 per request.
            return this.QueryAlerts(query, new PageRequestInfo());
        }

        public IList<Model.VropsAlert> QueryAlerts(Model.AlertQuery query, PageRequestInfo pageRequestInfo)
        {
            EnsureArg.IsNotNull(query, nameof(query));
            EnsureArg.IsNotNull(pageRequestInfo, nameof(pageRequestInfo));
            // PageSize must be at least 1 because ContinuePaging multiplies by it and compares
            // against it. Limit may be 0, which Paginate and ContinuePaging treat as no cap.
            EnsureArg.IsGt(pageRequestInfo.PageSize, 0, nameof(pageRequestInfo.PageSize));
            EnsureArg.IsGte(pageRequestInfo.Limit, 0, nameof(pageRequestInfo.Limit));

            // The token is fetched here only once, so every page of this query reuses the same
            // request object and the same Authorization header.
            IFlurlRequest request = CreateRequest($"suite-api/api/alerts/query");
            Logger.LogInfo($"{nameof(QueryAlerts)} - Executing REST request at {request.Url}");

            // Paginate calls this with page numbers from 0. SetQueryParam replaces the previous
            // page value on the shared request, so each call posts the same query body with only
            // the page number changed.
            QueryAlertsResponse Query(int page)
            {
                return request
                    .SetQueryParam("page", page, NullValueHandling.Remove)
                    .SetQueryParam("pageSize", pageRequestInfo.PageSize, NullValueHandling.Remove)
                    .PostJsonAsync(query)
                    .ReceiveJson<QueryAlertsResponse>()
                    .GetAwaiter()
                    .GetResult();
            }

            // Alerts and pageInfo are read null-safely, so a response missing either field is
            // handled by Paginate instead of throwing here.
            return this.Paginate(pageRequestInfo, Query, response => response?.Alerts, response => response?.PageResponseInfo);
        }

        public IList<Model.VropsAlertNote> QueryAlertNotes(Model.AlertNoteQuery query)
        {
            return this.QueryAlertNotes(query, new PageRequestInfo());
        }

        public IList<Model.VropsAlertNote> QueryAlertNotes(Model.AlertNoteQuery query, PageRequestInfo pageRequestInfo)
        {
            EnsureArg.IsNotNull(query, nameof(query));
            EnsureArg.IsNotNull(pageRequestInfo, nameof(pageRequestInfo));
            EnsureArg.IsGt(pageRequestInfo.PageSize, 0, nameof(pageRequestInfo.PageSize));
            EnsureArg.IsGte(pageRequestInfo.Limit, 0, nameof(pageRequestInfo.Limit));

            IFlurlRequest request = CreateRequest($"suite-api/api/alerts/notes/query");
            Logger.LogInfo($"{nameof(QueryAlertNotes)} - Executing REST request at {request.Url}");

            // This follows the same paging pattern as QueryAlerts: each page number from Paginate
            // overwrites the page parameter on the shared request.
            QueryAlertNotesResponse Query(int page)
            {
                return request
                    .SetQueryParam("page", page, NullValueHandling.Remove)
                    .SetQueryParam("pageSize", pageRequestInfo.PageSize, NullValueHandling.Remove)
                    .PostJsonAsync(query)
                    .ReceiveJson<QueryAlertNotesResponse>()
                    .GetAwaiter()
                    .GetResult();
            }

            return this.Paginate(pageRequestInfo, Query, response => response?.AlertNotes, response => response?.PageResponseInfo);
        }

        public IList<Model.VropsAlertType> GetAlertTypes(bool ignoreLegacy = false)
        {
            IFlurlRequest request = CreateRequest($"suite-api/api/alerts/types");
            Logger.LogInfo($"{nameof(GetAlertTypes)} - Executing REST request at {request.Url}");

            // This is a single request with no paging. ignoreLegacy is sent as a query parameter
            // whether it is true or false.
            GetAlertTypesResponse response = this.ExecuteRequest(() =>
                request
                .SetQueryParam("ignoreLegacy", ignoreLegacy, NullValueHandling.Remove)
                .GetAsync()
                .ReceiveJson<GetAlertTypesResponse>()
                .GetAwaiter()
                .GetResult());

            // Returns the list exactly as deserialized, which is null if the body has no
            // alertTypes field.
            return response.AlertTypes;
        }

        public IList<Model.VropsResource> GetResources(Model.ResourceQuery query)
        {
            return this.GetResources(query, new PageRequestInfo());
        }

        public IList<Model.VropsResource> GetResources(Model.ResourceQuery query, PageRequestInfo pageRequestInfo)
        {
            EnsureArg.IsNotNull(query, nameof(query));
            EnsureArg.IsNotNull(pageRequestInfo, nameof(pageRequestInfo));
            EnsureArg.IsGt(pageRequestInfo.PageSize, 0, nameof(pageRequestInfo.PageSize));
            EnsureArg.IsGte(pageRequestInfo.Limit, 0, nameof(pageRequestInfo.Limit));

            IFlurlRequest request = CreateRequest($"suite-api/api/resources");

            // Name and regex are exclusive. A non-blank ResourceName wins, and the regex is then
            // not sent at all.
            if (!string.IsNullOrWhiteSpace(query.ResourceName))
            {
                request = request.SetQueryParam("name", query.ResourceName, false, NullValueHandling.Remove);
            }
            else if (!string.IsNullOrWhiteSpace(query.ResourceNameRegex))
            {
                request = request.SetQueryParam("regex", query.ResourceNameRegex, false, NullValueHandling.Remove);
            }

            if (query.ResourceId != null)
            {
                // AppendQueryParam adds a repeated parameter for each id rather than replacing
                // one, so ids a and b yield resourceId=a&resourceId=b. Aggregate threads the
                // request through each append.
                request = query.ResourceId.Aggregate(request, (current, resId) => current.AppendQueryParam("resourceId", resId, false, NullValueHandling.Remove));
            }

            if (query.ResourceType != null)
            {
                // Each resource type becomes its own resourceKind parameter, in the same repeated
                // form.
                request = query.ResourceType.Aggregate(request, (current, resType) => current.AppendQueryParam("resourceKind", resType, false, NullValueHandling.Remove));
            }

            // This is logged after the filters are added, so the URL shows them, but before the
            // page and pageSize parameters exist.
            Logger.LogInfo($"{nameof(GetResources)} - Executing REST request at {request.Url}");

            GetResourcesResponse GetResults(int page)
            {
                // Unlike the alert queries this is a GET, so the filters travel only in the query
                // string.
                return request
                .SetQueryParam("page", page, NullValueHandling.Remove)
                .SetQueryParam("pageSize", pageRequestInfo.PageSize, NullValueHandling.Remove)
                .GetAsync()
                .ReceiveJson<GetResourcesResponse>()
                .GetAwaiter()
                .GetResult();
            }

            return this.Paginate(pageRequestInfo, GetResults, response => response?.Resources, response => response?.PageResponseInfo);
        }

        public IList<Model.VropsUser> GetUsers(Model.UserQuery query)
        {
            EnsureArg.IsNotNull(query, nameof(query));

            IFlurlRequest request = CreateRequest($"suite-api/api/auth/users");

            // Each filter list, when present, adds one repeated parameter per value. A null list
            // adds nothing, so a UserQuery with no lists asks for users without filters.
            if (query.UserId != null)
            {
                request = query.UserId.Aggregate(request, (current, userId) => current.AppendQueryParam("id", userId, false, NullValueHandling.Remove));
            }

            if (query.Username != null)
            {
                request = query.Username.Aggregate(request, (current, username) => current.AppendQueryParam("username", username, false, NullValueHandling.Remove));
            }

            if (query.RoleName != null)
            {
                request = query.RoleName.Aggregate(request, (current, roleName) => current.AppendQueryParam("roleName", roleName, false, NullValueHandling.Remove));
            }

            Logger.LogInfo($"{nameof(GetUsers)} - Executing REST request at {request.Url}");

            // The users endpoint is read in one request, without paging.
            GetUsersResponse response = this.ExecuteRequest(() => request
                .GetAsync()
                .ReceiveJson<GetUsersResponse>()
                .GetAwaiter()
                .GetResult());

            // This may be null when the body has no users field.
            return response.Users;
        }

        public string AddAlertNote(string alertId, string note)
        {
            EnsureArg.IsNotNullOrEmpty(alertId, nameof(alertId));
            EnsureArg.IsNotNullOrEmpty(note, nameof(note));

            // alertId is inserted into the path as given.
            IFlurlRequest request = CreateRequest($"suite-api/api/alerts/{alertId}/notes");
            Logger.LogInfo($"{nameof(AddAlertNote)} - Executing REST request at {request.Url}");

            // The note text is posted as a JSON object with a single content field. The created
            // note comes back, and only its id is returned.
            Model.VropsAlertNote response = this.ExecuteRequest(() =>
                request
                .SetQueryParam("action", "cancel", false, NullValueHandling.Remove)
                .PostJsonAsync(new AlertNoteContent { Content = note })
                .ReceiveJson<Model.VropsAlertNote>()
                .GetAwaiter()
                .GetResult());

            return response.AlertNoteId;
        }

        public void RemoveAlertNote(string alertId, string noteId)
        {
            EnsureArg.IsNotNullOrEmpty(alertId, nameof(alertId));
            EnsureArg.IsNotNullOrEmpty(noteId, nameof(noteId));

            IFlurlRequest request = CreateRequest($"suite-api/api/alerts/{alertId}/notes/{noteId}");
            Logger.LogInfo($"{nameof(RemoveAlertNote)} - Executing REST request at {request.Url}");

            // Both ids go into the path and again as query parameters. The DELETE response is
            // discarded, so success is simply the absence of an exception.
            this.ExecuteRequest(() =>
                request
                .SetQueryParam("id", alertId, false, NullValueHandling.Remove)
                .SetQueryParam("noteId", noteId, false, NullValueHandling.Remove)
                .DeleteAsync()
                .GetAwaiter()
                .GetResult());
        }

        public void CancelAlerts(IList<string> alertIds)
        {
            EnsureArg.IsNotNull(alertIds, nameof(alertIds));
            // At least one alert id is required before any request is built.
            EnsureArg.IsGt(alertIds.Count, 0, nameof(alertIds.Count));

            IFlurlRequest request = CreateRequest("suite-api/api/alerts");
            Logger.LogInfo($"{nameof(CancelAlerts)} - Executing REST request at {request.Url}");

            // Posts the ids as a JSON object with a uuids array. The AlertActionResponse is read
            // but discarded.
            this.ExecuteRequest(() =>
                request
                .SetQueryParam("action", "cancel", false, NullValueHandling.Remove)
                .PostJsonAsync(new IdList { Ids = alertIds })
                .ReceiveJson<AlertActionResponse>()
                .GetAwaiter()
                .GetResult());
        }

        public void SuspendAlert(IList<string> alertIds, int minutes)
        {
            EnsureArg.IsNotNull(alertIds, nameof(alertIds));
            EnsureArg.IsGt(alertIds.Count, 0, nameof(alertIds.Count));
            // A suspension of zero or negative minutes is rejected up front.
            EnsureArg.IsGt(minutes, 0, nameof(minutes));

            IFlurlRequest request = CreateRequest("suite-api/api/alerts");
            Logger.LogInfo($"{nameof(SuspendAlert)} - Executing REST request at {request.Url}");

            this.ExecuteRequest(() =>
                request
                .SetQueryParam("action", "suspend", false, NullValueHandling.Remove)
                .SetQueryParam("minutes", minutes, NullValueHandling.Remove)
                .PostJsonAsync(new IdList { Ids = alertIds })
                .ReceiveJson<AlertActionResponse>()
                .GetAwaiter()
                .GetResult());
        }
                
        public void AssignAlerts(IList<string> alertIds, string userAccountId = null)
        {
            EnsureArg.IsNotNull(alertIds, nameof(alertIds));
            EnsureArg.IsGt(alertIds.Count, 0, nameof(alertIds.Count));

            IFlurlRequest request = CreateRequest("suite-api/api/alerts");
            Logger.LogInfo($"{nameof(AssignAlerts)} - Executing REST request at {request.Url}");

            // A null, empty or whitespace user id selects the takeownership action, which sends no
            // user. Otherwise the assignownership action names the account in userAccountID.
            if (string.IsNullOrWhiteSpace(userAccountId))
            {
                this.ExecuteRequest(() => request
                    .SetQueryParam("action", "takeownership", false, NullValueHandling.Remove)
                    .PostJsonAsync(new IdList { Ids = alertIds })
                    .ReceiveJson<AlertActionResponse>()
                    .GetAwaiter()
                    .GetResult());
            }
            else
            {
                this.ExecuteRequest(() => request
                    .SetQueryParam("action", "assignownership", false, NullValueHandling.Remove)
                    .SetQueryParam("userAccountID", userAccountId, false, NullValueHandling.Remove)
                    .PostJsonAsync(new IdList { Ids = alertIds })
                    .ReceiveJson<AlertActionResponse>()
                    .GetAwaiter()
                    .GetResult());
            }
        }

        public void ReleaseAlertsOwner(IList<string> alertIds)
        {
            EnsureArg.IsNotNull(alertIds, nameof(alertIds));
            EnsureArg.IsGt(alertIds.Count, 0, nameof(alertIds.Count));

            IFlurlRequest request = CreateRequest("suite-api/api/alerts");
            Logger.LogInfo($"{nameof(ReleaseAlertsOwner)} - Executing REST request at {request.Url}");

            // Uses the same uuids body as the other alert actions, with the releaseownership
            // action.
            this.ExecuteRequest(() => request
                .SetQueryParam("action", "releaseownership", false, NullValueHandling.Remove)
                .PostJsonAsync(new IdList { Ids = alertIds })
                .ReceiveJson<AlertActionResponse>()
                .GetAwaiter()
                .GetResult());
        }

        private string GetAuthToken()
        {
            // Asks the auth service for a token for this configuration on every call.
            // CreateRequest calls this once for each request it builds.
            return AuthService.GetToken(Configuration).Value;
        }

        /// <summary>
        /// Executes paginated requests to the vROPs API
        /// </summary>
        /// <typeparam name="TResponse">Response object</typeparam>
        /// <typeparam name="TRecord">Data model for response records</typeparam>
        /// <param name="pageRequestInfo">Page request information</param>
        /// <param name="queryRequest">Function that paginates requests (i.e. Query/GetResources/etc)</param>
        /// <param name="getRecords">Function that extracts the records from the paginated request response</param>
        /// <param name="getPageResponseInfo">Function that extracts the pagination information from the paginated request response</param>
        /// <returns>List of response objects</returns>
        private IList<TRecord> Paginate<TResponse, TRecord>(
            PageRequestInfo pageRequestInfo,
            Func<int, TResponse> queryRequest,
            Func<TResponse, IList<TRecord>> getRecords,
            Func<TResponse, PageResponseInfo> getPageResponseInfo)
        {
            var records = new List<TRecord>();
            // Pages are zero-based, so the first request always asks for page 0.
            int page = 0;
            PageResponseInfo pageResponse;
            
            do
            {
                // ExecutePageRequest routes each page through ExecuteRequest, so a failure on any
                // page throws and the records already gathered are not returned.
                TResponse response = this.ExecutePageRequest(page, queryRequest);
                IList<TRecord> pageRecords = getRecords(response);

                // A page with no records list adds nothing, but paging can still continue if
                // pageInfo is present.
                if (pageRecords != null)
                {
                    records.AddRange(pageRecords);
                }

                pageResponse = getPageResponseInfo(response);
                // Without pageInfo there is nothing to decide with, so paging ends after this
                // page.
                if (pageResponse == null)
                {
                    break; // Really shouldn't happen, but added just in case
                }

                // page now counts the pages fetched, which ContinuePaging multiplies by the page
                // size.
                page++;
            }
            while (ContinuePaging(page, pageRequestInfo, pageResponse));

            // Whole pages are fetched, so the total can overshoot Limit. For example, PageSize
            // 1000 and Limit 1500 fetch pages 0 and 1, giving 2000 records, which are trimmed here
            // to the first 1500. With Limit 0 nothing is trimmed.
            if (pageRequestInfo.Limit > 0 && records.Count > pageRequestInfo.Limit)
            {
                return records.GetRange(0, pageRequestInfo.Limit);
            }

            return records;
        }

        private TResponse ExecutePageRequest<TResponse>(int page, Func<int, TResponse> requestFunc)
        {
            // Binds the page number so the page fetch fits the parameterless shape ExecuteRequest
            // takes.
            return ExecuteRequest(() => requestFunc(page));
        }

        /// <summary>
        /// Runs a request and converts any failure through ExceptionHandler, throwing what it
        /// returns. HTTP failures go to its FlurlHttpException handler and anything else to its
        /// general one, both labelled ExecuteRequest rather than with the public method's name.
        /// Failures inside CreateRequest, such as getting the token, happen before this and are not
        /// converted.
        /// </summary>
        private TResponse ExecuteRequest<TResponse>(Func<TResponse> requestFunc)
        {
            try
            {
                return requestFunc();
            }
            catch (FlurlHttpException ex)
            {
                throw new ExceptionHandler(nameof(this.ExecuteRequest))
                    .FlurlHttpException(ex);
            }
            catch (Exception ex)
            {
                throw new ExceptionHandler(nameof(this.ExecuteRequest))
                    .Exception(ex);
            }
        }

        /// <summary>
        /// Called with the number of pages already fetched. Paging stops when the server reports a
        /// smaller page size than requested, or when pages times page size reaches totalCount or
        /// Limit. Example: PageSize 1000, totalCount 2500, Limit 0. After one page, 1000 &lt; 2500,
        /// so it continues; after two, 2000 still continues; after three, 3000 &gt;= 2500, so it
        /// stops after three requests.
        /// </summary>
        private static bool ContinuePaging(int page, PageRequestInfo pageRequestInfo, PageResponseInfo pageResponseInfo)
        {
            if (page == 0)
            {
                return true;
            }

            if (pageResponseInfo.PageSize < pageRequestInfo.PageSize)
            {
                return false;
            }

            if ((page * pageRequestInfo.PageSize) >= pageResponseInfo.TotalCount)
            {
                return false;
            }

            // Limit 0 means no cap, so only the page size and total count checks can end paging.
            if (pageRequestInfo.Limit <= 0)
            {
                return true;
            }

            return ((page * pageRequestInfo.PageSize) < pageRequestInfo.Limit);
        }

        private IFlurlRequest CreateRequest(string endpoint)
        {
            // Each request gets a client from FlurlClientFactory for the configuration, the
            // token-based Authorization header and _no_links=true. Later SetQueryParam and
            // AppendQueryParam calls add to this query string.
            return FlurlClientFactory.CreateFlurlClient(Configuration)
                .Request(endpoint)
                .WithHeader("Authorization", $"OpsToken {GetAuthToken()}")
                .SetQueryParam("_no_links", "true", false, NullValueHandling.Remove);
        }
    }

    /// <summary>
    /// Base class for paginated responses
    /// </summary>
    public class PaginatedResponse
    {
        /// <summary>
        /// Every paginated response carries pageInfo, which Paginate reads to decide whether to
        /// fetch more pages.
        /// </summary>
        [JsonPropertyName("pageInfo")]
        public PageResponseInfo PageResponseInfo { get; set; }
    }

    /// <summary>
    /// Get resources response model
    /// </summary>
    public class GetResourcesResponse : PaginatedResponse
    {
        [JsonPropertyName("resourceList")]
        public IList<Model.VropsResource> Resources { get; set; }
    }

    /// <summary>
    /// Alerts response model
    /// </summary>
    public class QueryAlertsResponse : PaginatedResponse
    {
        /// <summary>
        /// This alerts-plus-pageInfo shape is also what AlertActionResponse inherits for the
        /// replies to alert actions.
        /// </summary>
        [JsonPropertyName("alerts")]
        public IList<Model.VropsAlert> Alerts { get; set; }
    }

    /// <summary>
    /// Get alert notes response model
    /// </summary>
    public class QueryAlertNotesResponse : PaginatedResponse
    {
        [JsonPropertyName("alertNotes")]
        public IList<Model.VropsAlertNote> AlertNotes { get; set; }
    }

    /// <summary>
    /// Alert action response model
    /// </summary>
    public class AlertActionResponse : QueryAlertsResponse
    {
    }

    /// <summary>
    /// Get alert types response model
    /// </summary>
    public class GetAlertTypesResponse
    {
        /// <summary>
        /// Neither this response nor GetUsersResponse has pageInfo, matching their single-request
        /// callers.
        /// </summary>
        [JsonPropertyName("alertTypes")]
        public IList<Model.VropsAlertType> AlertTypes { get; set; }
    }

    /// <summary>
    /// Get users response model
    /// </summary>
    public class GetUsersResponse
    {
        [JsonPropertyName("users")]
        public IList<Model.VropsUser> Users { get; set; }
    }
}
