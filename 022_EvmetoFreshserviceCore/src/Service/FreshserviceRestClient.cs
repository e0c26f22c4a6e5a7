/*
 * Wraps one RestSharp client built from the configuration and sends every request through a
 * response checker. The request is executed, the checker validates the HTTP outcome and the
 * payload against the request's absolute URL, and only then is the result returned. The client is
 * created once in the constructor and reused for all calls.
 */
using Evmeto.Freshservice.Core.Service.RestData;
using RestSharp;

namespace Evmeto.Freshservice.Core.Service
{
    /// <summary>
    /// Rest client for Freshservice REST API calls. Based on RestSharp.
    /// </summary>
    public class FreshserviceRestClient
    {
        private readonly global::RestSharp.RestClient _restClient;
        
        public FreshserviceConfig Config { get; }

        public FreshserviceRestClient(FreshserviceConfig config)
        {
            Config = config;
            _restClient = RestClientFactory.CreateRestClient(config);
        }

        internal TResponse Execute<TResponse>(IRestRequest request, ResponseChecker<TResponse> responseChecker) where TResponse : new()
        {
            var response = _restClient.Execute<TResponse>(request);
            // The checker throws on failure, so response.Data is returned only after both the
            // transport and payload checks pass.
            responseChecker.CheckResponse(response, BuildRequestUrl(request));

            return response.Data;
        }

        public void Execute(IRestRequest request, ResponseChecker responseChecker)
        {
            var response = _restClient.Execute(request);
            responseChecker.CheckResponse(response, BuildRequestUrl(request));
        }

        private string BuildRequestUrl(IRestRequest request)
        {
            // If BuildUri yields null, the null-conditional passes a null URL into the error
            // message instead of throwing.
            return _restClient.BuildUri(request)?.AbsoluteUri;
        }
    }
}
