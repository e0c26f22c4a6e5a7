/*
 * Client for the SolarWinds Information Service JSON API, built on RestSharp. The constructor sets
 * up one RestClient, with basic auth, cookies, a timeout and an optional proxy and certificate
 * callback, and every operation reuses it. Each operation builds a POST request, runs it
 * synchronously and hands the response to a ResponseErrorChecker method. That method throws
 * SolarWindsServiceException when the response is not of the expected kind. Invoke calls send the
 * verb arguments as a positional JSON array, while Query, Create, Update, BulkUpdate and
 * BulkDelete send objects. Query results are deserialized with ObjectToInferredTypeConverter, so
 * cell values arrive as bool, long, double, string or JsonElement.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    /// <summary>
    /// IMPORTANT USAGE NOTE:
    /// When an instace of this class is created it will be subscribed ot the AppDomain.AssemblyResolve event
    /// Hence it must be disposed when it is no longer needed, or event leaks will occur
    /// </summary>
    public class SolarWindsService : SolarWindsServiceBase, ISolarWindsService, IDisposable
    {
        /// <summary>
        /// Metadata helper that runs its queries through this same instance.
        /// </summary>
        public IMetadataService Metadata { get; }

        private readonly CertificateValidator _certificateValidator;
        private readonly RestClient _restClient;

        public SolarWindsService(SolarWindsServiceConfig config, ILogger logger) : base(config, logger)
        {
            // Must be created before CreateRestClient, which may bind ValidateCertificate as the
            // client's certificate callback.
            _certificateValidator = new CertificateValidator(config);
            _restClient = CreateRestClient(config);

            this.Metadata = new MetadataService(this);
        }

        private RestClient CreateRestClient(SolarWindsServiceConfig config)
        {
            // The base URL ends in a slash, so relative resources such as Query resolve under the
            // v3/Json/ path.
            var options = new RestClientOptions(new Uri(ApiUrl(config)))
            {
                // Credentials go with every request as HTTP basic auth. The cookie container keeps
                // any cookies the server sets across calls on this client. The timeout is the
                // configured number of seconds, 100 by default.
                Authenticator = new HttpBasicAuthenticator(config.UserName, config.Password),
                CookieContainer = new CookieContainer(),
                Timeout = TimeSpan.FromSeconds(config.RequestTimeoutSeconds),

            };

            if (new Uri(config.ServerUrl).Scheme.ToLower().Contains("https"))
            {
                // Adds TLS 1.2 to the process-wide ServicePointManager protocol set without
                // removing others, so it affects every connection in the process.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                // The custom callback is installed only when skipping is configured; otherwise the
                // platform's default validation applies.
                if(config.SkipCertificateValidation)
                {
                    options.RemoteCertificateValidationCallback = _certificateValidator.ValidateCertificate;
                }
            }

            // A proxy is used only when a proxy URL is configured; null and empty both mean a
            // direct connection.
            if (!config.ProxyServerUrl.IsNullOrEmpty())
            {
                options.Proxy = CreateWebProxy(config);
            }

            return new RestClient(options);
        }

        private static WebProxy CreateWebProxy(SolarWindsServiceConfig config)
        {
            // Local addresses bypass the proxy. The configured user, password and domain are sent
            // instead of the process's default credentials.
            return new WebProxy(config.ProxyServerUrl)
            {
                BypassProxyOnLocal = true,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(config.ProxyUserName, config.ProxyPassword, config.ProxyDomain)
            };
        }

        private static string ApiUrl(SolarWindsServiceConfig config)
        {
            // ServerUrl is prepended as given; no separator is inserted or removed.
            return config.ServerUrl + "/SolarWinds/InformationService/v3/Json/";
        }

        public void AcknowledgeAlerts(IList<long> alertObjectIds, string note)
        {
            // Invoke bodies are JSON arrays of the verb's positional arguments: here the alert
            // ids, then the note.
            var request = new RestRequest("Invoke/Orion.AlertActive/Acknowledge", Method.Post)
                .AddJsonBody(new object[] { alertObjectIds.ToArray(), note });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            // Execute does not throw on HTTP or network failure; the response checker below is
            // what raises errors.
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            // Acknowledge must answer JSON true; CheckBoolResponse treats any other successful
            // body as an error.
            ResponseErrorChecker.CheckBoolResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void ClearAlerts(IList<long> alertObjectIds)
        {
            var request = new RestRequest("Invoke/Orion.AlertActive/ClearAlert", Method.Post)
                .AddJsonBody(new object[] { alertObjectIds.ToArray() });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckBoolResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void ResumeAlerts(IList<string> entityUris)
        {
            // Only the success status is checked; the result body of ResumeAlerts is not
            // inspected.
            var request = new RestRequest("Invoke/Orion.AlertSuppression/ResumeAlerts", Method.Post)
                .AddJsonBody(new object[] { entityUris.ToArray() });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckVoidResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void SetAlertNote(IList<long> alertObjectIds, string note)
        {
            var request = new RestRequest("Invoke/Orion.AlertActive/AppendNote", Method.Post)
                .AddJsonBody(new object[] { alertObjectIds.ToArray(), note });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckBoolResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void SuppressAlerts(IList<string> entityUris, DateTime? start, DateTime? end)
        {
            // A null start or end is serialized as JSON null in its argument slot.
            var request = new RestRequest("Invoke/Orion.AlertSuppression/SuppressAlerts", Method.Post)
                .AddJsonBody(new object[] { entityUris.ToArray(), start, end });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckVoidResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void RemanageNode(int nodeId)
        {
            // The verb takes a net object id string, e.g. node 12 becomes "N:12".
            var request = new RestRequest("Invoke/Orion.Nodes/Remanage", Method.Post)
                .AddJsonBody(new object[] { $"N:{nodeId}" });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckVoidResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void UnmanageNode(int nodeId, DateTime start, DateTime end)
        {
            // The arguments are the net object id, start, end, and a fixed false as the fourth
            // verb argument.
            var request = new RestRequest("Invoke/Orion.Nodes/Unmanage", Method.Post)
                .AddJsonBody(new object[] { $"N:{nodeId}", start, end, false });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckVoidResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public void UnacknowledgeAlerts(IList<long> alertObjectIds)
        {
            var request = new RestRequest("Invoke/Orion.AlertActive/Unacknowledge", Method.Post)
                .AddJsonBody(new object[] { alertObjectIds.ToArray() });

            Logger.LogInfo("Executing REST request: " + request.Resource + ".");
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            ResponseErrorChecker.CheckBoolResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful.");
        }

        public IEnumerable<IDictionary<string, object>> Query(string query, object parameters = null)
        {

            // parameters may be null, a dictionary or any serializable object. It is sent under
            // the parameters key, and null is sent as JSON null.
            var request = new RestRequest("Query", Method.Post).AddJsonBody(
                new Dictionary<string, object>
                {
                    { "query", query },
                    { "parameters", parameters }
                }
            );

            // The query text is logged in full; parameter values are not.
            Logger.LogInfo("Executing REST request: " + request.Resource + ". " + query);
            var response = _restClient.Execute<object>(request);

            Logger.LogInfo("Successfully executed REST request. Checking response...");
            // Requires a success status and non-null Data, which means Content is present for the
            // deserialization below.
            ResponseErrorChecker.CheckQueryResponse(response, "REST request error.");

            Logger.LogInfo("REST response successful. Deserializing response...");

            var queryResponse = DeserializeQueryResponse(response);

            Logger.LogInfo("Deserialize successful.");

            // Results keeps its empty-list default when the body has no results field.
            return queryResponse.Results;
        }

        private static SolarWindsQueryResponse DeserializeQueryResponse(RestResponse<object> response)
        {
            // A fresh options object on each call carries the converter, so scalar cell values
            // become CLR primitives instead of JsonElement.
            var options = new JsonSerializerOptions();
            options.Converters.Add(new ObjectToInferredTypeConverter());
            return JsonSerializer.Deserialize<SolarWindsQueryResponse>(response.Content ?? string.Empty, options);
        }

        public void Update(string swisUri, IDictionary<string, object> data)
        {
            // The ./ prefix makes the SWIS URI, which has its own scheme, resolve as a path under
            // the Json/ base and not as an absolute address. data becomes the JSON object of new
            // property values.
            var request = new RestRequest($"./{swisUri}", Method.Post).AddJsonBody(data);
            var response = _restClient.Execute<object>(request);
            ResponseErrorChecker.CheckVoidResponse(response, "Update error");
        }

        public void UpdateBulk(ICollection<string> swisUriList, IDictionary<string, object> data)
        {
            // A null or empty list sends nothing and returns without error.
            if (swisUriList is null || !swisUriList.Any())
                return;

            var request = new RestRequest("BulkUpdate", Method.Post).AddJsonBody(new BulkUpdateBody(swisUriList, data));
            var response = _restClient.Execute<object>(request);
            ResponseErrorChecker.CheckVoidResponse(response, "UpdateBulk error");
        }

        public string CreateNode(IDictionary<string, object> values)
        {
            return Create("Orion.Nodes", values);
        }

        public string CreatePoller(IDictionary<string, object> values)
        {
            // Fails early with ArgumentNullException rather than a NullReferenceException from
            // values.Keys below.
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // it is not possible to provide both fields NetObject and NetObjectType + NetObjectID
            // if NetObject is present, NetObjectType + NetObjectID will be ignored
            if (!values.Keys.Contains("NetObject")
                && values.TryGetValue("NetObjectType", out object netObjType)
                && values.TryGetValue("NetObjectID", out object netObjID))
            {
                // Changes the caller's dictionary. With NetObjectType "N" and NetObjectID 5 it
                // adds NetObject "N:5"; if either part is missing, nothing is added.
                values.Add("NetObject", $"{netObjType}:{netObjID}");
            }

            return Create("Orion.Pollers", values);
        }

        private string Create(string objectType, IDictionary<string, object> data)
        {
            var request = new RestRequest($"Create/{objectType}", Method.Post).AddJsonBody(data);
            var response = _restClient.Execute<object>(request);
            ResponseErrorChecker.CheckStringResponse(response, "Create error");
            // The body is a JSON string, already checked by CheckStringResponse; deserializing it
            // removes the quotes and returns the created object's identifier.
            return JsonSerializer.Deserialize<string>(response.Content ?? string.Empty);
        }

        public void Delete(string swisUri)
        {
            // A single delete goes through BulkDelete with a one-element list.
            Delete(new List<string> { swisUri });
        }

        public void Delete(ICollection<string> swisUriList)
        {
            if (swisUriList is null || !swisUriList.Any())
                return;

            var request = new RestRequest("BulkDelete", Method.Post).AddJsonBody(new BulkDeleteBody(swisUriList));
            var response = _restClient.Execute<object>(request);
            ResponseErrorChecker.CheckVoidResponse(response, "Delete error");
        }

        /// <summary>
        /// Shape of SWIS error bodies read by ResponseErrorChecker. Its default System.Text.Json
        /// options bind these property names case-sensitively.
        /// </summary>
        internal class SolarWindsErrorResponse
        {
            public string Message { get; set; }
            public string ExceptionType { get; set; }
            public string FullException { get; set; }
        }

        internal class SolarWindsQueryResponse
        {
            /// <summary>
            /// Maps the lower-case results field. Without it, case-sensitive default matching would
            /// look for Results and leave the list empty.
            /// </summary>
            [JsonPropertyName("results")]
            public List<Dictionary<string, object>> Results { get; set; } = new List<Dictionary<string, object>>();

            /// <summary>
            /// Has no attribute, so it binds only to a field named exactly TotalRows.
            /// </summary>
            public int TotalRows { get; set; }
        }
        internal class SolarWindsCreateResponse
        {
            public string Swis { get; set; }
        }
    }
}
