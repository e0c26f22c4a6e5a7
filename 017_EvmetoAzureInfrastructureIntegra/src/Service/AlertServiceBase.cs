/*
 * Calls the Azure Resource Manager alerts provider over REST for subclasses. The constructor first
 * builds a RestClient rooted at the subscription's Microsoft.AlertsManagement path, behind an
 * authenticated proxy when one is configured, and then creates a client-secret credential.
 * Subclasses build RestRequests and pass them to ExecuteRequest. ExecuteRequest attaches a bearer
 * token taken from the credential on each call, sends the request, and turns any unsuccessful or
 * empty response into an AzureServiceException. Dispose releases and clears the client, and any
 * later ExecuteRequest throws ObjectDisposedException.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using Azure.Core;
using Azure.Identity;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using RestSharp;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public abstract class AlertServiceBase : IDisposable
    {
        /// <summary>
        /// ARM's endpoint; the AZURE_RESOURCE_MANAGER_URL environment variable points it elsewhere
        /// (a stand-in), as AZURE_AUTHORITY_HOST does the credential's sign-in.
        /// </summary>
        internal static readonly string AzureManagementUrl =
            Environment.GetEnvironmentVariable("AZURE_RESOURCE_MANAGER_URL")?.TrimEnd('/') ?? "https://management.azure.com";
        private const string AlertsManagementProvider = "providers/Microsoft.AlertsManagement";
        private const int RequestTimeoutSeconds = 30;

        private RestClient _restClient;
        private readonly AlertServiceConfig _config;
        private readonly TokenCredential _credential;

        /// <summary>
        /// The client is built before the credential, so a missing subscription id throws before
        /// any credential exists.
        /// </summary>
        protected AlertServiceBase(AlertServiceConfig config)
        {
            _config = config;

            _restClient = CreateRestClient(config);
            _credential =  new ClientSecretCredential(config.AzureServiceConfig.TenantId,
                                                        config.AzureServiceConfig.ClientId,
                                                        config.AzureServiceConfig.ClientSecret);
        }

        private static RestClient CreateRestClient(AlertServiceConfig config)
        {
            var restClientOptions = new RestClientOptions(BaseUrl(config))
            {
                Timeout = TimeSpan.FromSeconds(RequestTimeoutSeconds),
                UserAgent = "Evmeto.Azure.Infrastructure"
            };

            // A proxy is attached only when a server URL is configured. It skips local addresses
            // and sends the configured user name, password and domain instead of the process's
            // default credentials.
            if (config.ProxyServerConfig.ServerUrl.IsNotNullOrEmpty())
            {
                restClientOptions.Proxy = CreateWebProxy(config.ProxyServerConfig);
            }

            return new RestClient(restClientOptions);
        }

        private static string BaseUrl(AlertServiceConfig config)
        {
            // POST https://management.azure.com/subscriptions/{subscriptionId}/
            // /providers/Microsoft.AlertsManagement/smartDetectorAlertRules/{alertRuleName}/subscriptions/{subscriptionId}/
            // /resourceGroups/{resourceGroupName}/providers/Microsoft.AlertsManagement/smartDetectorAlertRules/{alertRuleName}

            if (config.AzureServiceConfig.SubscriptionId.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingSubscriptionId();
            }

            var uri = new StringBuilder(AzureManagementUrl);
            uri.AppendFormat(CultureInfo.InvariantCulture, "/subscriptions/{0}", config.AzureServiceConfig.SubscriptionId);
            uri.AppendFormat(CultureInfo.InvariantCulture, "/{0}", AlertsManagementProvider);

            return uri.ToString();
        }

        private static WebProxy CreateWebProxy(ProxyServerConfig config)
        {
            var proxy = new WebProxy(config.ServerUrl);
            proxy.BypassProxyOnLocal = true;
            proxy.UseDefaultCredentials = false;
            proxy.Credentials = new NetworkCredential(config.UserName, config.Password, config.Domain);
            return proxy;
        }

        private string AccessToken
        {
            get
            {
                // Each read of this property requests a token for the management.azure.com scope
                // and blocks until the credential returns.
                var context = new TokenRequestContext(new[] {"https://management.azure.com/.default"});
                return _credential.GetToken(context, System.Threading.CancellationToken.None).Token;
            }
        }

        public void Dispose()
        {
            _restClient?.Dispose();
            // ExecuteRequest checks this null to detect use after disposal, and the
            // null-conditional call makes a second Dispose do nothing.
            _restClient = null;
        }

        #region REST API

        protected TResponse ExecuteRequest<TResponse>(RestRequest request) where TResponse : new()
        {
            if (_restClient == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            request.AddHeader("Authorization", "Bearer " + AccessToken);

            var response = _restClient.Execute<TResponse>(request);
            CheckResponse(response);

            return response.Data;
        }

        private void CheckResponse<TResponse>(RestResponse<TResponse> response)
        {
            if (response == null)
            {
                throw new AzureServiceException("Invalid REST response.");
            }

            // A response passes only if transport completed, the status is in 200–399 and the body
            // deserialized to a non-null Data, so an empty body also fails.
            if (IsSuccessful(response) && response.Data != null)
            {
                // success
                return;
            }

            // The error text includes the failed request's full URI, and any transport exception
            // becomes the inner exception.
            var uri = _restClient.BuildUri(response.Request);
            var error = RestErrorBuilder<TResponse>.Message(uri, response);
            if (response.ErrorException == null)
            {
                throw new AzureServiceException(error);
            }

            throw new AzureServiceException(error, response.ErrorException);
        }

        public static bool IsSuccessful(RestResponse response)
        {
            return response.ResponseStatus == ResponseStatus.Completed && IsSuccessfulStatusCode(response.StatusCode);
        }

        private static bool IsSuccessfulStatusCode(HttpStatusCode responseCode)
        {
            // Example: 200 and 302 pass, while 199 and 404 fail.
            return (int)responseCode >= 200 && (int)responseCode < 400;
        }

        protected string AlertResource(string alertId)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}", AzureManagementUrl, alertId);
        }

        #endregion
    }
}
