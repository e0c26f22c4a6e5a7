/*
 * Wraps the Automation Portal REST API in blocking calls built on Flurl. Each public method builds
 * a URL from Config.PortalUrl, attaches a bearer token from the base class's AccessToken (which
 * calls the authentication service on every read), sends the request, and returns either the
 * unwrapped resource or a list gathered across pages. List methods page by sending the previous
 * page's LastId as "page.after" until a page reports HasNext false. Failures are rethrown as
 * AutomationPortalRestRequestException; for HTTP errors, the portal's own error messages are used
 * when ReadError can parse the body. The static constructor sets up Json.NET for Flurl, and every
 * instance constructor replaces the process-wide Json.NET defaults.
 */
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Evmeto.AutomationPortal.Core.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// Provides methods for accessing the REST API and retrieving requests.  
    /// </summary>
    public class AutomationPortalService : AutomationPortalServiceBase, IAutomationPortalService
    {        
        /// <summary>
        /// The portal's models are Json.NET models, so the clients that Flurl builds for the portal
        /// URL read and write JSON with Json.NET (set once, before the first client is built).
        /// </summary>
        static AutomationPortalService()
        {
            // Runs once, before the first instance or static member is used, so every request made
            // by this class goes through clients that already use the Json.NET serializer.
            FlurlHttp.Clients.UseNewtonsoft();
        }

        /// <summary>
        /// Creates an instance of the AutomationPortalService class.
        /// </summary>
        /// <param name="authenticationService">An authentication service instance used to authenticate API calls.</param>
        /// <param name="config">A configuration instance.</param>
        public AutomationPortalService(IAuthenticationService authenticationService, AutomationPortalServiceConfig config)
            : base(authenticationService, config)
        {
            // JsonConvert.DefaultSettings is static, so each construction replaces the defaults
            // for the whole process, and any other code that relies on them also gets MaxDepth
            // 128.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings { MaxDepth = 128 };
        }

        /// <summary>
        /// Get a particular request from the Automation portal.
        /// </summary>
        /// <param name="requestId">The request to retrieve.</param>
        /// <param name="includeSecureData">Set to true in order to retrieve fields whose values are considered sensitive, e.g. passwords.</param>
        public RequestDetails GetRequest(int requestId, bool includeSecureData)
        {
            // The token read, the HTTP call and deserialization all happen inside this try, so any
            // of them can end in the wrapping catch clauses below.
            try
            {
                // Produces a URL of the form {PortalUrl}/api/v1/requests/{requestId} with a
                // secureData query parameter carrying the flag, sent with the current access token
                // as the Authorization bearer header.
                var resourceTask = this.Config.PortalUrl
                    .AppendPathSegment($"api/v1/requests/{requestId}")
                    .SetQueryParam("secureData", includeSecureData)
                    .WithOAuthBearerToken(this.AccessToken)
                    .GetJsonAsync<RequestDetailsResource>()
                    .ConfigureAwait(false);
                // GetAwaiter().GetResult() blocks the calling thread and rethrows the task's
                // exception as is, not inside an AggregateException, so the typed catch clauses
                // below match FlurlHttpException and JsonException directly.
                RequestDetailsResource resource = resourceTask.GetAwaiter().GetResult();             
                // If the response body deserializes to null, this dereference throws and the
                // general catch below wraps the NullReferenceException.
                return resource.Resource;
            }
            // Catch and wrap REST exceptions if possible
            catch (FlurlHttpException rex)
            {               
                // With a parseable error body, its messages are joined, so ["Not found", "Invalid
                // id"] becomes "Not found; Invalid id"; without one, Flurl's own message is used.
                // The FlurlHttpException is kept as InnerException either way.
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                // Json.NET errors that reach this method unwrapped are rethrown with their own
                // message.
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                // Anything else, such as an AutomationPortalAuthenticationException thrown while
                // reading AccessToken, is also wrapped, so callers catch one exception type and
                // find the cause in InnerException.
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets all services in the portal.
        /// </summary>
        /// <returns></returns>
        public List<Service> GetServices()
        {
            // Pages are appended here in the order the portal returns them.
            List<Service> services = new List<Service>();
            try
            {
                ServiceResources resources = null;
                // Flurl drops a query parameter whose value is null, so the first request has no
                // page.after and starts at the first page.
                int? lastId = null;
                do
                {
                    // AccessToken is read again for every page, so a listing of n pages calls
                    // Authenticate n times.
                    resources = this.Config.PortalUrl
                        .AppendPathSegment("api/v1/services")
                        .SetQueryParam("page.after", lastId)
                        .WithOAuthBearerToken(this.AccessToken)
                        .GetJsonAsync<ServiceResources>()
                        .ConfigureAwait(false)
                        .GetAwaiter().GetResult();
                    services.AddRange(resources.Items);
                    // Cursor step: if the first page ends at id 50 with HasNext true, the next
                    // request sends page.after=50. The loop stops after the first page whose
                    // HasNext is false.
                    lastId = resources.LastId;                   
                } while (resources.HasNext);
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
            // Reached only after the last page. A failure on any page leaves the method by
            // exception, and the pages already gathered are discarded.
            return services;
        }

        /// <summary>
        /// Gets all top-level offerings in the portal.
        /// </summary>
        public List<OfferingOrFolder> GetOfferings()
        {
            // Same paging loop as GetServices, over the offerings endpoint.
            List<OfferingOrFolder> offerings = new List<OfferingOrFolder>();
            try
            {
                OfferingOrFolderResources resources = null;
                int? lastId = null;
                do
                {
                    // The offeringType filter is set again on every page, so only page.after
                    // changes from one request to the next.
                    resources = this.Config.PortalUrl
                        .AppendPathSegment("api/v1/offerings")
                        .SetQueryParam("filter.offeringType.eq", 0)
                        .SetQueryParam("page.after", lastId)
                        .WithOAuthBearerToken(this.AccessToken)
                        .GetJsonAsync<OfferingOrFolderResources>()
                        .ConfigureAwait(false)
                        .GetAwaiter().GetResult();
                    offerings.AddRange(resources.Items);
                    lastId = resources.LastId;
                } while (resources.HasNext);
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
            return offerings;
        }

        /// <summary>
        /// Gets all top-level offerings of a service in the portal.
        /// </summary>
        /// <param name="serviceId">The ID of the service.</param>
        public List<OfferingOrFolder> GetOfferingsByServiceId(int serviceId)
        {
            // Same paging loop as GetOfferings, with different filters.
            List<OfferingOrFolder> offerings = new List<OfferingOrFolder>();
            try
            {
                OfferingOrFolderResources resources = null;
                int? lastId = null;
                do
                {
                    // Combines two filters: serviceId equal to the argument, and
                    // folderId.isNull=true, which keeps only offerings that have no folder.
                    resources = this.Config.PortalUrl
                        .AppendPathSegment("api/v1/offerings")
                        .SetQueryParam("filter.serviceId.eq", serviceId)
                        .SetQueryParam("filter.folderId.isNull", true)
                        .SetQueryParam("page.after", lastId)
                        .WithOAuthBearerToken(this.AccessToken)
                        .GetJsonAsync<OfferingOrFolderResources>()
                        .ConfigureAwait(false)
                        .GetAwaiter().GetResult();
                    offerings.AddRange(resources.Items);
                    lastId = resources.LastId;
                } while (resources.HasNext);
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
            return offerings;
        }

        /// <summary>
        /// Gets all offerings in a folder in the portal.
        /// </summary>
        /// <param name="folderId">The ID of the folder.</param>
        public List<Offering> GetOfferingsByFolderId(int folderId)
        {
            // Returns Offering items rather than OfferingOrFolder, because this endpoint's pages
            // deserialize as OfferingResources.
            List<Offering> offerings = new List<Offering>();
            try
            {
                OfferingResources resources = null;
                int? lastId = null;
                do
                {
                    // The folder id is part of the path, not a filter, so only page.after varies
                    // between pages.
                    resources = this.Config.PortalUrl
                        .AppendPathSegment($"api/v1/offeringFolders/{folderId}/offerings")
                        .SetQueryParam("page.after", lastId)
                        .WithOAuthBearerToken(this.AccessToken)
                        .GetJsonAsync<OfferingResources>()
                        .ConfigureAwait(false)
                        .GetAwaiter().GetResult();
                    offerings.AddRange(resources.Items);
                    lastId = resources.LastId;
                } while (resources.HasNext);
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
            return offerings;
        }

        /// <summary>
        /// Gets all top-level offering folders of a service in the portal.
        /// </summary>
        /// <param name="serviceId">The ID of the service.</param>
        public List<OfferingFolder> GetOfferingFolders(int serviceId)
        {
            // The list holds folders despite its name; it is filled from FolderResources pages.
            List<OfferingFolder> offerings = new List<OfferingFolder>();
            try
            {
                FolderResources resources = null;
                int? lastId = null;
                do
                {
                    // Folders are listed under the service's path segment, paging by the same
                    // page.after cursor as the other list methods.
                    resources = this.Config.PortalUrl
                        .AppendPathSegment($"api/v1/services/{serviceId}/folders")
                        .SetQueryParam("page.after", lastId)
                        .WithOAuthBearerToken(this.AccessToken)
                        .GetJsonAsync<FolderResources>()
                        .ConfigureAwait(false)
                        .GetAwaiter().GetResult();
                    offerings.AddRange(resources.Items);
                    lastId = resources.LastId;
                } while (resources.HasNext);
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            // This method has only the Flurl and Json.NET catch clauses. Any other exception, such
            // as an authentication failure while reading AccessToken, reaches the caller
            // unwrapped.
            return offerings;
        }

        /// <summary>
        /// Get details of a certain offering.
        /// </summary>
        /// <param name="offeringId">The ID of the offering.</param>
        public OfferingDetails GetOfferingDetails(int offeringId)
        {
            // Single GET with no query parameters and no paging.
            try
            {
                // The URL has the form {PortalUrl}/api/v1/offerings/{offeringId}.
                var resourceTask = this.Config.PortalUrl
                    .AppendPathSegment($"api/v1/offerings/{offeringId}")
                    .WithOAuthBearerToken(this.AccessToken)
                    .GetJsonAsync<OfferingDetailsResource>().ConfigureAwait(false);
                OfferingDetailsResource resource = resourceTask.GetAwaiter().GetResult();
                // Unwraps the envelope's Resource property; a null body ends in the general catch
                // below.
                return resource.Resource;
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Get all requests in the Automation Portal, which match certain criteria.
        /// </summary>
        /// <param name="filters">Parameters to filter the list of requests by.</param>.
        /// <param name="orderBy">Column name to sort the requests by.</param>
        /// <param name="ascending">Sort ascending.</param>
        /// <param name="limit">The maximum page size requested.</param>
        public List<Request> GetRequests(IList<Filter> filters, string orderBy = "", bool ascending = false, int limit = 1000)
        {
            // This check sits outside the try, so a null filters list throws the guard's argument
            // exception directly instead of an AutomationPortalRestRequestException. An empty list
            // is allowed and adds no filters.
            Ensure.Any.IsNotNull(filters, nameof(filters));
            List<Request> requests = new List<Request>();
            try
            {
                RequestResources resources = null;                
                int? lastId = null;                
                // The URL is rebuilt on every pass so page.after carries the current cursor, while
                // limit, the filters and the sort stay the same on every page.
                do
                {
                    // Assemble the REST Request URI
                    var flurlUrl = this.Config.PortalUrl
                        .AppendPathSegment("api/v1/requests")                        
                        .SetQueryParam("page.after", lastId)
                        .SetQueryParam("limit", limit);
                    // Url.SetQueryParam changes flurlUrl in place, so the discarded return value
                    // does not matter. A repeated name replaces the earlier value, so the last
                    // filter with that name wins, and a filter named limit or page.after overrides
                    // the values set above.
                    foreach (var filter in filters)
                        flurlUrl.SetQueryParam(filter.Name, filter.Value);
                    // When orderBy is empty, no sort parameter is sent and the ascending flag is
                    // ignored.
                    if (!string.IsNullOrEmpty(orderBy))
                    {
                        // For example, orderBy "created" with ascending false gives sort=created
                        // desc. Flurl encodes the space when it builds the query string.
                        string order = ascending ? "asc" : "desc";
                        var combinedSortValue = $"{orderBy} {order}";
                        flurlUrl.SetQueryParam("sort", combinedSortValue);
                    }                                      
                    // Fetch the REST Request URI
                    var resourcesTask = flurlUrl.WithOAuthBearerToken(this.AccessToken)
                        .GetJsonAsync<RequestResources>()
                        .ConfigureAwait(false);
                    // The limit sets the page size the portal is asked for; the loop still
                    // collects every page, so the total result is not capped by limit.
                    resources = resourcesTask.GetAwaiter().GetResult();
                    requests.AddRange(resources.Items);
                    // The next pass sends this id as page.after, unless HasNext ends the loop
                    // first.
                    lastId = resources.LastId;
                } while (resources.HasNext);
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
            return requests;
        }

        /// <summary>
        /// Updates a request in the Automation Portal
        /// </summary>
        /// <param name="requestId">The request to update</param>
        /// <param name="updateRequestResource">The object containing values to update. Any property set to null will not get updated.</param>
        public Request UpdateRequest(int requestId, UpdateRequestResource updateRequestResource)
        {
            try
            {
                // The whole UpdateRequestResource is serialized as the PUT body. The returned
                // Request is read from the response's RequestResource envelope, not copied from
                // the input object.
                var resourceTask = this.Config.PortalUrl
                    .AppendPathSegment($"api/v1/requests/{requestId}")
                    .WithOAuthBearerToken(this.AccessToken)
                    .PutJsonAsync(updateRequestResource)
                    .ReceiveJson<RequestResource>()
                    .ConfigureAwait(false);
                // Blocks until both the PUT and the read of the response body finish; a failure in
                // either ends in the catch clauses below.
                RequestResource resource = resourceTask.GetAwaiter().GetResult();
                return resource.Resource;
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates a new history item for a request.
        /// </summary>
        /// <param name="newRequestHistoryResource">The history object to create.</param>
        public RequestHistory CreateRequestHistory(NewRequestHistoryResource newRequestHistoryResource)
        {
            try
            {
                // The path carries no request id, so the posted object decides which request the
                // new history entry belongs to.
                var resourceTask = this.Config.PortalUrl
                    .AppendPathSegment("api/v1/requests/history")
                    .WithOAuthBearerToken(this.AccessToken)
                    .PostJsonAsync(newRequestHistoryResource)
                    .ReceiveJson<RequestHistoryResource>()
                    .ConfigureAwait(false);
                // The returned RequestHistory comes from the response body, deserialized as a
                // RequestHistoryResource envelope.
                RequestHistoryResource resource = resourceTask.GetAwaiter().GetResult();
                return resource.Resource;
            }
            catch (FlurlHttpException rex)
            {
                ErrorResource err = ReadError(rex);
                if (err != null)
                    throw new AutomationPortalRestRequestException(string.Join("; ", err.errorMessages), rex);
                else
                    throw new AutomationPortalRestRequestException(rex.Message, rex);
            }
            catch (JsonException jex)
            {
                throw new AutomationPortalRestRequestException(jex.Message, jex);
            }
            catch (Exception ex)
            {
                throw new AutomationPortalRestRequestException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The portal's error body, or null when the response has none that parses, so a body that
        /// is not JSON (a proxy's error page) still gives the wrapped exception with the HTTP
        /// message.
        /// </summary>
        private static ErrorResource ReadError(FlurlHttpException rex)
        {
            // This method never throws, so it is safe to call from inside the catch clauses above
            // without hiding the original FlurlHttpException.
            try
            {
                // .Result blocks until the body is read. Any failure, including the
                // AggregateException that .Result raises, goes to the catch below.
                return rex.GetResponseJsonAsync<ErrorResource>().Result;
            }
            catch (Exception)
            {
                // Returning null makes the callers fall back to rex.Message rather than the
                // portal's error messages.
                return null;
            }
        }
    }
}
