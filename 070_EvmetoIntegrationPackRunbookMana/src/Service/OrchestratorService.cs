using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using EnsureThat;
using Evmeto.IntegrationPack.RunbookManagement.Data;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    /// <summary>
    /// Main interface to the Orchestrator web service.
    /// </summary>
    public class OrchestratorService : OrchestratorServiceBase, IOrchestratorService
    {
        /// <summary>
        /// Upper bound for a single request. A larger Limit switches GetRecords to paging, and
        /// paging always fetches pages of this size.
        /// </summary>
        public const int MaxPageSize = 50;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OrchestratorService" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public OrchestratorService(OrchestratorServiceConfiguration configuration)
            : base(configuration)
        {
        }

        #endregion

        #region IOrchestratorService Members

        /// <summary>
        /// Creates a new job.
        /// </summary>
        /// <param name="newJobData">The job creation data.</param>
        /// <returns>
        /// The new job.
        /// </returns>
        public JobData CreateJob(NewJobData newJobData)
        {
            // The null-conditional check means a null newJobData and a null or empty RunbookId
            // both fail here.
            Ensure.That(newJobData?.RunbookId).IsNotNullOrEmpty();

            string json = Serializer.Serialize(newJobData);
            var uri = CreateUri("Jobs");
            var payload = new StringContent(json, Encoding.UTF8, "application/json");

            var result = HttpClient.PostAsync(uri, payload).Result;

            return GetResponseContent<JobData>(result, uri);
        }

        /// <summary>
        /// Updates the job.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        /// <param name="newJobData">The new job data.</param>
        /// <returns>The updated job.</returns>
        public JobData UpdateJob(string jobId, NewJobData newJobData)
        {
            Ensure.That(jobId).IsNotNullOrEmpty();

            string json = Serializer.Serialize(newJobData);
            var uri = CreateUri("Jobs/" + jobId);

            var payload = new StringContent(json, Encoding.UTF8, "application/json");

            // HttpClient has no PATCH helper on this framework, so the request message is built by
            // hand.
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), uri)
            {
                Content = payload
            };

            var result = HttpClient.SendAsync(request).Result;

            return GetResponseContent<JobData>(result, uri);
        }

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>
        /// A list of events.
        /// </returns>
        public IList<EventData> GetEvents(RequestInfo requestInfo)
        {
            Ensure.That(requestInfo).IsNotNull();

            // Sometimes the Orchestrator service crashes when requesting events on a multiple-server setup. If
            // that happens, filter the results by date, so the server appears to be requesting smaller pages.
            var filter = new Filter("CreationTime", Service.Filter.Operator.Lt, Service.Filter.Type.DateTime, DateTime.Now);
            // The cutoff filter is attached only if the request falls back to paging, because
            // GetRecords adds it only there.
            return GetRecords<EventData>("Events", requestInfo, filter);
        }

        /// <summary>
        /// Gets the root folders.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>
        /// A list of folders.
        /// </returns>
        public IList<FolderData> GetFolders(RequestInfo requestInfo)
        {
            Ensure.That(requestInfo).IsNotNull();

            return GetRecords<FolderData>("Folders", requestInfo);
        }

        /// <summary>
        /// Gets the jobs.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>
        /// A list of jobs.
        /// </returns>
        public IList<JobData> GetJobs(RequestInfo requestInfo)
        {
            Ensure.That(requestInfo).IsNotNull();

            // Paging with $skip needs a stable order. Only an empty OrderBy is replaced; a
            // caller's ordering is kept.
            if (string.IsNullOrEmpty(requestInfo.OrderBy))
            {
                // Can't request paginated data without an ordering specification
                requestInfo.OrderBy = "CreationTime";
                // This mutates the caller's RequestInfo, so the default ordering remains on it
                // after the call.
                requestInfo.Descending = true;
            }

            // Sometimes the Orchestrator service crashes when requesting events on a multiple-server setup. If
            // that happens, filter the results by date, so the server appears to be requesting smaller pages.
            var filter = new Filter("CreationTime", Service.Filter.Operator.Lt, Service.Filter.Type.DateTime, DateTime.Now);
            return GetRecords<JobData>("Jobs", requestInfo, filter);
        }

        /// <summary>
        /// Gets the runbooks.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>
        /// A list of runbooks.
        /// </returns>
        public IList<RunbookData> GetRunbooks(RequestInfo requestInfo)
        {
            Ensure.That(requestInfo).IsNotNull();

            return GetRecords<RunbookData>("Runbooks", requestInfo);
        }

        /// <summary>
        /// Gets the runbook instances.
        /// </summary>
        /// <param name="jobId">The job Id.</param>
        /// <returns>
        /// A list of runbook instances.
        /// </returns>
        public IList<RunbookInstanceData> GetRunbookInstances(string jobId)
        {
            Ensure.That(jobId).IsNotNullOrEmpty();

            var requestInfo = new RequestInfo
            {
                OrderBy = "CreationTime",
                Descending = true
            };
            // The jobId string must parse as a GUID; otherwise filter formatting throws when the
            // request is built.
            requestInfo.Filters.Add(new Filter("JobId", Service.Filter.Operator.Eq, Service.Filter.Type.Guid, jobId));

            return GetRecords<RunbookInstanceData>("RunbookInstances", requestInfo);
        }

        /// <summary>
        /// Gets the runbook instance parameters.
        /// </summary>
        /// <param name="runbookInstanceId">The runbook instance id.</param>
        /// <returns>
        /// A list of runbook instance parameters.
        /// </returns>
        public IEnumerable<RunbookInstanceParameterData> GetRunbookInstanceParameters(string runbookInstanceId)
        {
            Ensure.That(runbookInstanceId).IsNotNullOrEmpty();

            // No limit and no ordering are set, so one request returns whatever the server's
            // default page holds. Paging happens only after a 500.
            var requestInfo = new RequestInfo();
            requestInfo.Filters.Add(new Filter("RunbookInstanceId", Service.Filter.Operator.Eq, Service.Filter.Type.Guid, runbookInstanceId));

            return GetRecords<RunbookInstanceParameterData>("RunbookInstanceParameters", requestInfo);
        }

        /// <summary>
        /// Gets the runbook parameters.
        /// </summary>
        /// <param name="runbookId">The runbook id.</param>
        /// <param name="direction">The parameter direction.</param>
        /// <returns>
        /// A list of runbook parameters.
        /// </returns>
        public IList<RunbookParameterData> GetRunbookParameters(string runbookId, string direction)
        {
            Ensure.That(runbookId).IsNotNullOrEmpty();

            var requestInfo = new RequestInfo();
            requestInfo.Filters.Add(new Filter("RunbookId", Service.Filter.Operator.Eq, Service.Filter.Type.Guid, runbookId));
            // A null or empty direction means no direction filter, so parameters of every
            // direction are returned.
            if (!string.IsNullOrEmpty(direction))
            {
                requestInfo.Filters.Add(new Filter("Direction", Service.Filter.Operator.Eq, Service.Filter.Type.String, direction));
            }

            return GetRecords<RunbookParameterData>("RunbookParameters", requestInfo);
        }
        /// <summary>
        /// Gets the runbook servers.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>
        /// A list of runbook servers.
        /// </returns>
        public IList<RunbookServerData> GetRunbookServers(RequestInfo requestInfo)
        {
            Ensure.That(requestInfo).IsNotNull();

            return GetRecords<RunbookServerData>("RunbookServers", requestInfo);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the records.
        /// </summary>
        /// <typeparam name="T">The record type.</typeparam>
        /// <param name="resource">The resource.</param>
        /// <param name="requestInfo">The request information.</param>
        /// <param name="paginationBreak">An optional filter to break out of paginated loops. If the Orchestrator service crashes when attempting to
        /// paginate requests ($top, $skip) through large amounts of data, the code can default to requesting pages based on a particular filter.</param>
        /// <returns>
        /// A list of records.
        /// </returns>
        public IList<T> GetRecords<T>(string resource, RequestInfo requestInfo, Filter paginationBreak = null)
        {
            // More than MaxPageSize requested: skip the single request and page from the start,
            // since one $top may not exceed the page size.
            if (requestInfo.Limit > MaxPageSize)
            {
                return GetRecordsByPage<T>(resource, requestInfo, paginationBreak);
            }

            var parameters = BuildRequestParameters(requestInfo);
            var uri = CreateUri(resource, parameters);

            var result = HttpClient.GetAsync(uri).Result;

            // Sometimes the Orchestrator service crashes when requesting events on a multiple-server setup. If
            // that happens, break the request up into pages.
            if (result.StatusCode == HttpStatusCode.InternalServerError)
            {
                // Only a 500 triggers the fallback. Other failures go on to GetResponseRecords,
                // which throws. The fallback repeats the whole request in pages and does not reuse
                // this response.
                return GetRecordsByPage<T>(resource, requestInfo, paginationBreak);
            }

            return GetResponseRecords<T>(result, uri);
        }

        /// <summary>
        /// Gets the records by the maximum possible page size.
        /// </summary>
        /// <typeparam name="T">Data type to retrieve.</typeparam>
        /// <param name="resource">Orchestrator web service resource URI.</param>
        /// <param name="requestInfo">Requested items and constraints.</param>
        /// <param name="paginationBreak">An optional filter that is added to the request filters before paging.</param>
        /// <returns>The records.</returns>
        private IList<T> GetRecordsByPage<T>(string resource, RequestInfo requestInfo, Filter paginationBreak)
        {
            // The filter and order parts are built once, with the break filter after the caller's
            // filters, so every page shares the same cutoff time and ordering. They carry no $top
            // or $skip of their own; the page values below are appended instead.
            var fullParameters = BuildRequestParameters(requestInfo, paginationBreak, false);

            var results = new List<T>();

            const int pageSize = MaxPageSize;
            var skip = 0;
            while (true)
            {
                var parameters = new List<string>();
                parameters.AddRange(fullParameters);
                parameters.Add(string.Format("$top={0}", pageSize));
                parameters.Add(string.Format("$skip={0}", skip));

                var uri = CreateUri(resource, parameters);
                var result = HttpClient.GetAsync(uri).Result;

                var pageResult = GetResponseRecords<T>(result, uri);
                // An empty page is the only end signal when there is no limit. A server that keeps
                // returning full pages keeps the loop running.
                if (pageResult.Count == 0)
                {
                    // No more records remain
                    return results;
                }

                if (!requestInfo.HasLimit)
                {
                    results.AddRange(pageResult);
                }
                else
                {
                    // Don't take any more items than requested
                    var remainingToTake = requestInfo.Limit - results.Count;
                    // For example, with Limit 120 and 100 already collected, only 20 of the next
                    // 50-item page are kept.
                    results.AddRange(pageResult.Count <= remainingToTake ? pageResult : pageResult.Take(remainingToTake));

                    if (results.Count >= requestInfo.Limit)
                    {
                        return results;
                    }
                }

                // Offsets advance by the fixed page size (0, 50, 100, ...) whatever was kept from
                // the previous page.
                skip += pageSize;
            }
        }

        private IList<T> GetResponseRecords<T>(HttpResponseMessage httpResponse, Uri uri)
        {
            var subResult = GetResponseContent<GetResponse<T>>(httpResponse, uri);
            // A body without a "Value" element yields an empty list, which the paging loop treats
            // as the end of the data.
            return subResult.Items ?? new List<T>();
        }

        private T GetResponseContent<T>(HttpResponseMessage httpResponse, Uri uri)
            where T : class
        {
            // Success statuses are deserialized straight away. Any other status always ends in an
            // OrchestratorServiceException.
            if (httpResponse.IsSuccessStatusCode)
            {
                return Serializer.Deserialize<T>(httpResponse.Content).Result;
            }

            var statusCode = httpResponse.StatusCode;
            var errorReason = string.Format("Request error for URL {0}. Status code: {1} ({2})", uri, (int)statusCode, statusCode);

            // The error body is read only to enrich the message. If it is not JSON, or not of the
            // expected shape, the status-only message is still thrown.
            try
            {
                var error = Serializer.Deserialize<ErrorResponse>(httpResponse.Content).Result;
                if (!string.IsNullOrEmpty(error?.Error?.Message))
                {
                    errorReason = errorReason + " " + error.Error.Message;
                }

                if (!string.IsNullOrEmpty(error?.Value))
                {
                    errorReason = errorReason + " " + error.Value;
                }
            }
            catch (Exception)
            {
                // Don't worry.
            }

            throw new OrchestratorServiceException(errorReason);
        }

        /// <summary>
        /// Gets the absolute URI from the resource and relative URI.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <returns>The full URI.</returns>
        private Uri CreateUri(string resource)
        {
            // Trimming trailing slashes avoids a double slash whether or not ServiceUrl ends with
            // '/'.
            return new Uri(Configuration.ServiceUrl.TrimEnd('/') + "/" + resource);
        }

        /// <summary>
        /// Gets the absolute URI from the resource and relative URI.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="parameters">The URI parameters.</param>
        /// <returns>The full URI.</returns>
        private Uri CreateUri(string resource, IList<string> parameters)
        {
            var baseUri = Configuration.ServiceUrl.TrimEnd('/') + "/" + resource;
            if (parameters == null || parameters.Count == 0)
            {
                return new Uri(baseUri);
            }

            var sb = new StringBuilder();
            foreach (var parameter in parameters)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }

                sb.Append(parameter);
            }

            // Parameters are joined as written, without URL encoding. Spaces and quotes in filter
            // text are left for the Uri constructor to handle.
            return new Uri(string.Format("{0}?{1}", baseUri, sb));
        }

        #region Helper Methods

        /// <summary>
        /// An extra filter is ANDed after the request's own filters without being added to them;
        /// withLimit false leaves out the $top and $skip of a one-page limit.
        /// </summary>
        private static List<string> BuildRequestParameters(RequestInfo requestInfo, Filter extraFilter = null, bool withLimit = true)
        {
            var requestParameters = new List<string>();
            var filters = extraFilter == null ? requestInfo.Filters : requestInfo.Filters.Concat(new[] { extraFilter }).ToList();

            if (filters.Any())
            {
                string filterString = FilterExpression(filters);
                // All filters are ANDed into one $filter expression.
                requestParameters.Add("$filter=" + filterString);
            }

            if (!string.IsNullOrEmpty(requestInfo.OrderBy))
            {
                string orderBy = requestInfo.OrderBy + (requestInfo.Descending ? " desc" : " asc");
                // For example, OrderBy "CreationTime" with Descending true gives
                // "$orderBy=CreationTime desc".
                requestParameters.Add("$orderBy=" + orderBy);
            }

            // Limits within one page are sent as $top with $skip=0. A limit of 0 or less sends no
            // $top, so the server's default page applies.
            if (withLimit && requestInfo.Limit > 0 && requestInfo.Limit <= MaxPageSize)
            {
                requestParameters.Add(string.Format("$top={0}", requestInfo.Limit));
                requestParameters.Add("$skip=0");
            }

            return requestParameters;
        }

        /// <summary>
        /// Converts a set of filters to a filter expression.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns>A list of filter expressions.</returns>
        public static string FilterExpression(IList<Filter> filters)
        {
            var filter = new StringBuilder();
            foreach (var f in filters)
            {
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }

                // The string cast runs Filter.ToString, so an unsupported operator or an invalid
                // value throws while the expression is built.
                filter.Append((string)f);
            }

            return filter.ToString();
        }

        #endregion

        #endregion
    }
}
