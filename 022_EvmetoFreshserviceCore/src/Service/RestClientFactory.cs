/*
 * Builds a RestSharp client aimed at the server's /api/v2/ path. It authenticates with HTTP Basic,
 * using the API key as user name and a fixed placeholder password. When a proxy URL is configured,
 * requests go through a proxy with explicit credentials.
 */
using System;
using System.Net;
using RestSharp;
using RestSharp.Authenticators;

namespace Evmeto.Freshservice.Core.Service
{
    /// <summary>
    /// Using Basic Authentication - providing the api key and a dummy value as the password.
    /// </summary>
    class RestClientFactory
    {
        public static RestClient CreateRestClient(IFreshserviceConfig config)
        {
            // RequestTimeoutSeconds is converted to milliseconds, so 30 becomes a 30000 ms
            // timeout.
            var client = new RestClient
            {
                BaseUrl = new Uri(config.ServerUrl + "/api/v2/"),
                Authenticator = CreateAuthenticator(config),
                Timeout = config.RequestTimeoutSeconds * 1000,
                UserAgent = "Evmeto.Freshservice"
            };
            
            // With a null or empty proxy URL, no Proxy is assigned and the client keeps its
            // default.
            if (!string.IsNullOrEmpty(config.ProxyServerUrl))
            {
                client.Proxy = CreateWebProxy(config);
            }

            return client;
        }

        private static HttpBasicAuthenticator CreateAuthenticator(IFreshserviceConfig config)
        {
            return new HttpBasicAuthenticator(config.ApiKey, "DUMMY");
        }

        private static WebProxy CreateWebProxy(IFreshserviceConfig config)
        {
            // Local addresses bypass the proxy. The credentials come only from the configured
            // user, password and domain, never from the process's default credentials.
            var proxy = new WebProxy(config.ProxyServerUrl)
            {
                BypassProxyOnLocal = true,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(config.ProxyUser, config.ProxyPassword, config.ProxyDomain)
            };

            return proxy;
        }
    }
}
