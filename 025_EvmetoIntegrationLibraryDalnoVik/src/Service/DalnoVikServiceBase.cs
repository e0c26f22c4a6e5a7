/*
 * Derived services build a RestRequest against one of the resource names and pass it to an
 * ExecuteRequest method. That method logs, executes on the shared client, hands the reply to
 * ResponseErrorChecker, and returns the typed reply only if nothing was thrown. The HREF,
 * multi-record and documents variants also require a deserialized body with no Error and a
 * non-empty HREF. The empty and single-record variants check only the transport and HTTP outcome.
 * GetRecords and DownloadData wrap common GET shapes, and the static helpers read identifiers from
 * HREF links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using RestSharp;
using RestSharp.Serialization.Json;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Base for DalnoVik REST services: one RestClient per instance, built from a config that is
    /// validated first, and every failed reply is logged and thrown as DalnoVikServiceException.
    /// </summary>
    public abstract class DalnoVikServiceBase
    {
        private readonly ILogger _logger;
        private readonly ResponseErrorChecker _errorChecker;
        /// <summary>
        /// Created once in the constructor and reused for every request of this instance, so later
        /// changes to the config's URL, timeout or proxy settings are not picked up.
        /// </summary>
        private readonly RestClient _restClient;
        private readonly CertificateValidator _certificateValidator;

        #region Resources

        /// <summary>
        /// Resource paths relative to the base URL from ApiUrl, so "requests" addresses the
        /// requests collection under the account's api/v1 path.
        /// </summary>
        internal const string ActionsResource = "actions";
        internal const string AssetCatalogsResource = "catalog-assets";

        internal const string AssetsResource = "assets";
        internal const string AssetLinksResource = "asset-links";

        internal const string CiLinksResource = "item-links";
        internal const string CisResource = "configuration-items";

        internal const string DepartmentsResource = "departments";

        internal const string DocumentsResource = "documents";

        internal const string EmployeesResource = "employees";

        internal const string LocationsResource = "locations";

        internal const string RequestCatalogsResource = "catalog-requests";
        internal const string RequestsResource = "requests";

        internal const string InternalQueriesResource = "internalqueries";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the service
        /// </summary>
        /// <param name="config"></param>
        protected DalnoVikServiceBase(DalnoVikServiceConfig config) : this(config, NullLogger.Instance)
        {
        }

        /// <summary>
        /// Creates the service
        /// </summary>
        /// <param name="config"></param>
        /// <param name="logger"></param>
        protected DalnoVikServiceBase(DalnoVikServiceConfig config, ILogger logger)
        {
            // Runs before any field is set. A null config throws NullReferenceException, and an
            // empty server URL, account, user name or password throws DalnoVikServiceException, so
            // no client is ever built from an incomplete config.
            DalnoVikServiceConfig.Validate(config);

            Config = config;
            _logger = logger;
            _errorChecker = new ResponseErrorChecker(_logger);
            // Must be created before CreateRestClient, which reads _certificateValidator when
            // SkipCertificateValidation is set.
            _certificateValidator = new CertificateValidator(config);
            _restClient = CreateRestClient(config);
        }

        public DalnoVikServiceConfig Config { get; }

        internal static string ApiUrl(DalnoVikServiceConfig config)
        {
            // All trailing slashes are trimmed before the fixed path is added. A ServerUrl S, with
            // or without ending slashes, and Account a therefore give S/api/v1/a/, always ending
            // in a slash for the resource to follow.
            return config.ServerUrl.TrimEnd('/') + "/api/v1/" + config.Account + "/";
        }

        private RestClient CreateRestClient(DalnoVikServiceConfig config)
        {
            // Timeout is in milliseconds, so the default 100 seconds becomes 100000.
            var client = new RestClient
            {
                BaseUrl = new Uri(ApiUrl(config)),
                Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(config.UserName, config.Password),
                Timeout = config.RequestTimeoutSeconds * 1000, // Milliseconds
            };

            if (config.SkipCertificateValidation)
            {
                // The CertificateValidator callback is installed only when
                // SkipCertificateValidation is true; otherwise the client keeps its default
                // certificate handling.
                client.RemoteCertificateValidationCallback = _certificateValidator.ValidateCertificate;
            }

            if (!config.ProxyServerUrl.IsNullOrEmpty())
            {
                // A proxy is assigned only when ProxyServerUrl is set; otherwise Proxy is left
                // untouched.
                client.Proxy = CreateWebProxy(config);
            }

            return client;
        }

        private static WebProxy CreateWebProxy(DalnoVikServiceConfig config)
        {
            var webProxy = new WebProxy(config.ProxyServerUrl)
            {
                BypassProxyOnLocal = true,
                UseDefaultCredentials = config.UseDefaultProxyCredentials,
            };

            // An explicit NetworkCredential from the proxy user name, password and domain is set
            // only when default credentials are off.
            if (!config.UseDefaultProxyCredentials)
            {
                webProxy.Credentials = new NetworkCredential(config.ProxyUserName, config.ProxyPassword, config.ProxyDomain);
            }

            if (!config.ProxyBypassList.IsNullOrEmpty())
            {
                // Splits on semicolons and commas and drops empty entries without trimming spaces,
                // so "a;;b, c" yields "a", "b" and " c". WebProxy treats each bypass entry as a
                // regular expression.
                var bypassStrings = config.ProxyBypassList
                    .Split(new [] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                webProxy.BypassArrayList.AddRange(bypassStrings);
            }

            return webProxy;
        }

        #endregion Constructors

        #region Rest Request/Response

        protected byte[] DownloadData(string resource)
        {
            // Unlike the ExecuteRequest methods, this call is not logged and its reply is not
            // passed to ResponseErrorChecker.
            var request = new RestRequest(resource, Method.GET) { RequestFormat = DataFormat.Json }; // Note: No Accept header
            return _restClient.DownloadData(request);
        }

        protected GetResponse GetRecords(GetParams @params, string restResource)
        {
            var request = new RestRequest(restResource, Method.GET) { RequestFormat = DataFormat.Json }; //Note No Accept header
            
            // Each query parameter is added only when it is set; a null MaxRows or an empty Search
            // or Sort is left off the request.
            if (@params.MaxRows != null)
            {
                request.AddParameter("max_rows", @params.MaxRows);
            }

            if (!@params.Search.IsNullOrEmpty())
            {
                request.AddParameter("search", @params.Search);
            }

            if (!@params.Sort.IsNullOrEmpty())
            {
                request.AddParameter("sort", @params.Sort);
            }

            // Fields is joined with commas, so ID and STATUS become fields=ID,STATUS. An empty but
            // non-null list still sends an empty fields value.
            if (@params.Fields != null)
            {
                request.AddParameter("fields", string.Join(",", @params.Fields));
            }
            
            // The multi-record check also needs a non-empty HREF and no Error in the body, so a
            // GET reply without HREF throws even with a 200 status.
            var result = ExecuteRequestMultiRecordResponse(request, "GetRecords");
            // Data is non-null here because the checker throws when the body is missing. The
            // implicit operator on MultiRecordResponse copies records and total_record_count into
            // a GetResponse.
            return result.Data;
        }

        /// <summary>
        /// Success needs a completed call, an HTTP status from 200 to 399, a parsed body, no Error
        /// and a non-empty HREF. The returned reply can then be handed to CheckHrefId.
        /// </summary>
        internal IRestResponse<HrefResponse> ExecuteRequestHrefResponse(IRestRequest request, string errorHint)
        {
            LogInfoPreExecute(request);
            
            var restResponse = _restClient.Execute<HrefResponse>(request);

            LogInfoPreCheckResponse();
            _errorChecker.CheckResponse(restResponse, restResponse.Data, errorHint + " error.");
            LogInfoPostCheckResponse();

            return restResponse;
        }

        /// <summary>
        /// Only the transport status and an HTTP code from 200 to 399 are checked; any body content
        /// is ignored.
        /// </summary>
        internal void ExecuteRequestEmptyResponse(IRestRequest request, string errorHint)
        {
            LogInfoPreExecute(request);

            var restResponse = _restClient.Execute(request);
            
            LogInfoPreCheckResponse();
            _errorChecker.CheckResponse(restResponse, errorHint + " error.");
            LogInfoPostCheckResponse();
        }

        internal IRestResponse<MultiRecordResponse> ExecuteRequestMultiRecordResponse(IRestRequest request, string errorHint)
        {
            LogInfoPreExecute(request);
            
            var restResponse = _restClient.Execute<MultiRecordResponse>(request);
            
            LogInfoPreCheckResponse();
            _errorChecker.CheckResponse(restResponse, restResponse.Data, errorHint + " error.");
            LogInfoPostCheckResponse();

            return restResponse;
        }

        /// <summary>
        /// Same checks as the HREF variant; the body also carries PARENT_HREF and the document
        /// list.
        /// </summary>
        internal IRestResponse<DocumentsResponse> ExecuteRequestDocumentsResponse(IRestRequest request, string errorHint)
        {
            LogInfoPreExecute(request);

            var restResponse = _restClient.Execute<DocumentsResponse>(request);

            LogInfoPreCheckResponse();
            _errorChecker.CheckResponse(restResponse, restResponse.Data, errorHint + " error.");
            LogInfoPostCheckResponse();

            return restResponse;
        }

        /// <summary>
        /// Uses the status-only check: any Error field in the body is not inspected, and Data may
        /// be empty.
        /// </summary>
        internal IRestResponse<Dictionary<string, object>> ExecuteRequestSingleRecordResponse(IRestRequest request, string errorHint)
        {
            LogInfoPreExecute(request);

            var restResponse = _restClient.Execute<Dictionary<string, object>>(request);
            
            LogInfoPreCheckResponse();
            _errorChecker.CheckResponse(restResponse, errorHint + " error.");
            LogInfoPostCheckResponse();

            return restResponse;
        }

        #endregion

        #region Logging

        /// <summary>
        /// These three helpers mark the steps of every ExecuteRequest call; only the resource is
        /// logged here, not the parameters.
        /// </summary>
        private void LogInfoPreExecute(IRestRequest request)
        {
            _logger.LogInfo("Executing REST request for resource: " + request.Resource);
        }

        private void LogInfoPreCheckResponse()
        {
            _logger.LogInfo("REST request executed successfully. Checking response ...");
        }

        private void LogInfoPostCheckResponse()
        {
            _logger.LogInfo("REST response OK.");
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Data must be set, which holds after ExecuteRequestHrefResponse returns. The uppercased
        /// last HREF segment must equal expId exactly, so expId must already be uppercase: an HREF
        /// ending in r12 gives R12, which matches "R12" but not "r12". An identifier of 1 is also
        /// accepted.
        /// </summary>
        internal static void CheckHrefId(IRestResponse<HrefResponse> restResponse, string expId, string errorHint)
        {
            var newId = ExtractId(restResponse.Data.HREF);

            if ((newId != expId) && (newId != "1"))
            {
                throw new DalnoVikServiceException(errorHint + " error: Expected request number: "
                    + expId + " (or 1). Actual request number: " + newId + ".");
            }
        }

        internal static string ExtractId(string url)
        {
            // ToUpper without a culture argument follows the current culture, so results for some
            // letters can differ under cultures such as Turkish.
            return LastSegment(url).ToUpper(); // Note: Force uppercase for purposes of case-sensitive comparisons
        }

        public static string LastSegment(string url)
        {
            var uri = new Uri(url);
            // A segment keeps its trailing slash, so a URL ending in /R1/ gives "R1/". A relative
            // or null url makes the Uri constructor throw.
            return uri.Segments.LastOrDefault(); // Note: Segments unescapes the URL before assigning to array
        }

        #endregion
    }
}
