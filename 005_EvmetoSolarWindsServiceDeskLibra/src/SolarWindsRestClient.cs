/*
 * Wraps a RestSharp client for the service's JSON API. Each call builds a request carrying the
 * bearer token and a versioned Accept header, sends it, and passes the response to
 * RestResponseChecker, which throws SolarWindsServiceException on failure. Resource names become
 * paths ending in .json, with the record id inserted for single-record calls. Listing reads pages
 * of PageSize records and stops at an empty page, at the GetRecordsInfo limit, or when the paging
 * header is missing. The configuration, client and page size live on the instance and are reused
 * by every call.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using RestSharp;

    public class SolarWindsRestClient
    {
        private const int PerPageLimitDefault = 100;
        /// <summary>
        /// Checked on every page request, so setting PageSize above 100 makes every listing call
        /// throw.
        /// </summary>
        private const int PerPageLimitMax = 100;

        public SolarWindsRestClient(SolarWindsServiceConfig config)
        {
            Config = config;
            ConfigureServicePointManager(config);
            // Trailing slashes are trimmed from the base URL before resource paths are appended to
            // it.
            RestClient = new RestClient(Config.ServiceUrl.TrimEnd('/'));
            // Pages default to the maximum of 100 records.
            PageSize = PerPageLimitMax;
        }

        private static void ConfigureServicePointManager(SolarWindsServiceConfig config)
        {
            var serviceUri = new Uri(config.ServiceUrl);
            // Only https URLs change the global protocol setting. The Uri constructor throws first
            // if ServiceUrl is not an absolute URI.
            if (!serviceUri.Scheme.ToLower().Contains("https"))
            {
                return;
            }

            // The flag is ORed into the process-wide ServicePointManager setting, so TLS 1.2 is
            // added for every connection in the application and protocols already enabled stay on.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        public SolarWindsServiceConfig Config { get; }

        protected RestClient RestClient { get; }

        public int PageSize { get; set; }

        public long CreateRecord(string resourceName, object body)
        {
            var resource = FormatResource(resourceName);

            var request = CreateRestRequest(resource, Method.POST);
            request.AddJsonBody(body);

            var response = RestClient.Execute<Dictionary<string, object>>(request);

            // The full URL is passed only so that error messages can name it; the check returns
            // the id read from the response body.
            return RestResponseChecker.CheckCreateRecordResponse(RequestUrl(request), response);
        }

        public void DeleteRecord(string resourceName, long recordId)
        {
            var resource = FormatResource(resourceName, recordId);

            var request = CreateRestRequest(resource, Method.DELETE);
            var response = RestClient.Execute<Dictionary<string, object>>(request);

            // Success is judged only by whether deleted_ids in the body contains recordId.
            RestResponseChecker.CheckDeleteRecordResponse(RequestUrl(request), response, recordId);
        }

        public IDictionary<string, object> GetRecord(string resourceName, long recordId)
        {
            var resource = FormatResource(resourceName, recordId);

            var request = CreateRestRequest(resource, Method.GET);
            // layout=long is the same value listing sends when WithDetails is set.
            request.AddParameter("layout", "long");

            var response = RestClient.Execute<Dictionary<string, object>>(request);
            RestResponseChecker.CheckResponse(RequestUrl(request), response);

            // The body, parsed into a dictionary, is returned only after the status check has
            // passed.
            return response.Data;
        }

        public IList<Dictionary<string, object>> GetRecords(string resourceName, GetRecordsInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            var limit = info.Limit;

            var records = new List<Dictionary<string, object>>();

            var page = 1;

            while (true)
            {
                bool continuePaging;
                var subset = GetRecords(resourceName, page, PageSize, info, out continuePaging);

                if (subset.Count == 0)
                {
                    break;
                }

                // Example with Limit 250 and PageSize 100: pages 1 and 2 add 200 records; page 3
                // would bring the total to 300, so only its first 50 are taken and the loop stops.
                // With Limit at zero or less this branch never runs.
                if (limit > 0 && records.Count + subset.Count > limit)
                {
                    var subsetLimit = limit - records.Count;
                    records.AddRange(subset.Take(subsetLimit));
                    break;
                }

                records.AddRange(subset);

                if (!continuePaging)
                {
                    break;
                }

                ++page;
            }

            return records;
        }

        /// <summary>
        /// Runs the same loop as the dictionary version, but each page is deserialized straight
        /// into T; paging changes must be made in both.
        /// </summary>
        public IList<T> GetRecords<T>(string resourceName, GetRecordsInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            var limit = info.Limit;

            var records = new List<T>();

            var page = 1;

            while (true)
            {
                bool continuePaging;
                var subset = GetRecords<T>(resourceName, page, PageSize, info, out continuePaging);

                if (subset.Count == 0)
                {
                    break;
                }

                if (limit > 0 && records.Count + subset.Count > limit)
                {
                    var subsetLimit = limit - records.Count;
                    records.AddRange(subset.Take(subsetLimit));
                    break;
                }

                records.AddRange(subset);

                if (!continuePaging)
                {
                    break;
                }

                ++page;
            }

            return records;
        }

        /// <summary>
        /// Fetches one page with these parameters: layout, page, per_page, sort_by and sort_order
        /// when a sort is set, and each filter; a GET sends them on the query string.
        /// </summary>
        private IList<Dictionary<string, object>> GetRecords(string resourceName, int page, int perPageLimit, GetRecordsInfo info, out bool continuePaging)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The check comes before any request, so an oversized PageSize fails without
            // contacting the service.
            if (perPageLimit > PerPageLimitMax)
            {
                var message = string.Format("Maximum allowed records per page is {0}.", PerPageLimitMax);
                throw new SolarWindsServiceException(message);
            }

            var resource = FormatResource(resourceName);
            var request = CreateRestRequest(resource, Method.GET);
            request.AddParameter("layout", info.WithDetails ? "long" : "short");
            request.AddParameter("page", page);
            request.AddParameter("per_page", perPageLimit);
            // sort_order is sent only together with a non-empty SortBy; a SortOrder set on its own
            // is ignored.
            if (!string.IsNullOrEmpty(info.SortBy))
            {
                request.AddParameter("sort_by", info.SortBy);
                request.AddParameter("sort_order", info.SortOrder);
            }
            // Filters are added in list order and may repeat a name, e.g. several name[] values.
            foreach (var filter in info.Filters)
            {
                request.AddParameter(filter.Name, filter.Value);
            }

            var response = RestClient.Execute<List<Dictionary<string, object>>>(request);
            RestResponseChecker.CheckResponse(RequestUrl(request), response);

            // Paging continues when the response carries an X-Current-Page header; the header's
            // value is not read.
            continuePaging = response.Headers.Any(h => h.Name == "X-Current-Page");

            return response.Data;
        }

        private IList<T> GetRecords<T>(string resourceName, int page, int perPageLimit, GetRecordsInfo info, out bool continuePaging)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (perPageLimit > PerPageLimitMax)
            {
                var message = string.Format("Maximum allowed records per page is {0}.", PerPageLimitMax);
                throw new SolarWindsServiceException(message);
            }

            var resource = FormatResource(resourceName);
            var request = CreateRestRequest(resource, Method.GET);
            request.AddParameter("layout", info.WithDetails ? "long" : "short");
            request.AddParameter("page", page);
            request.AddParameter("per_page", perPageLimit);
            if (!string.IsNullOrEmpty(info.SortBy))
            {
                request.AddParameter("sort_by", info.SortBy);
                request.AddParameter("sort_order", info.SortOrder);
            }
            foreach (var filter in info.Filters)
            {
                request.AddParameter(filter.Name, filter.Value);
            }

            var response = RestClient.Execute<List<T>>(request);
            RestResponseChecker.CheckResponse(RequestUrl(request), response);

            // This version continues when an X-Total-Pages header is present; the header's value
            // is not read.
            continuePaging = response.Headers.Any(h => h.Name == "X-Total-Pages");

            return response.Data;
        }

        public void UpdateRecord(string resourceName, long recordId, object body)
        {
            var resource = FormatResource(resourceName, recordId);

            var request = CreateRestRequest(resource, Method.PUT);
            request.AddJsonBody(body);

            // The untyped Execute is used because only the status is checked and the body is never
            // read.
            var response = RestClient.Execute(request);
            RestResponseChecker.CheckResponse(RequestUrl(request), response);
        }

        public long UploadAttachment(string objectType, long recordId, string fileName, byte[] bytes)
        {
            // Null arguments are rejected before any request is built; an empty array or an empty
            // file name is still sent.
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            var resource = FormatResource("attachments");

            var request = CreateRestRequest(resource, Method.POST);
            // objectType is sent as given, not mapped to a resource name. The file goes as
            // multipart form data, and the id from the attachments response is returned.
            request.AddParameter("file[attachable_type]", objectType);
            request.AddParameter("file[attachable_id]", recordId);
            request.AddFileBytes("file[attachment]", bytes, fileName, "multipart/form-data");

            var response = RestClient.Execute<Dictionary<string, object>>(request);

            return RestResponseChecker.CheckUploadAttachmentResponse(RequestUrl(request), response);
        }

        private RestRequest CreateRestRequest(string resource, Method method)
        {
            var request = new RestRequest(resource, method);
            // Headers are added to each request, so Config.UserToken is read at send time and a
            // changed token applies to later calls.
            request.AddHeader("X-Samanage-Authorization", "Bearer " + Config.UserToken);
            request.AddHeader("Accept", "application/vnd.samanage.v2.1+json");

            return request;
        }

        private string RequestUrl(IRestRequest request)
        {
            // Builds the absolute URL only for error messages; nothing is sent.
            return RestClient.BuildUri(request)?.AbsoluteUri;
        }

        private static string FormatResource(string resource, long recordId)
        {
            if (string.IsNullOrEmpty(resource))
            {
                throw new ArgumentNullException("resource");
            }

            // E.g. incidents and 42 give incidents/42.json; a null or empty name throws
            // ArgumentNullException.
            return string.Format("{0}/{1}.json", resource, recordId);
        }

        private static string FormatResource(string resource)
        {
            if (string.IsNullOrEmpty(resource))
            {
                throw new ArgumentNullException("resource");
            }

            // E.g. incidents/42/comments gives incidents/42/comments.json.
            return resource + ".json";
        }
    }
}
