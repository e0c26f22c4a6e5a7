/*
 * Provides the base for the web service clients. The constructor builds one HttpClient per
 * instance from the configuration, signing in through Negotiate with the given user, password and
 * domain, and it also creates a Serializer. Dispose releases that client. The same file holds the
 * configuration type and the exception type for service failures.
 */
using Evmeto.IntegrationPack.RunbookManagement.Domain;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    public abstract class OrchestratorServiceBase : IDisposable
    {
        protected OrchestratorServiceBase(OrchestratorServiceConfiguration configuration)
        {
            Configuration = configuration;

            HttpClient = CreateHttpClient(configuration);

            Serializer = new Serializer();
        }

        public OrchestratorServiceConfiguration Configuration { get; }

        protected HttpClient HttpClient { get; }

        protected Serializer Serializer { get; }

        private static HttpClient CreateHttpClient(OrchestratorServiceConfiguration configuration)
        {
            // ServiceUrl must be an absolute URI, or new Uri throws UriFormatException.
            var baseAddress = new Uri(configuration.ServiceUrl);
            // Credentials are registered only under the base address and the Negotiate scheme, so
            // only requests under that address can receive them.
            var credentialsCache = new CredentialCache
            {
                {
                    baseAddress, "Negotiate",
                    new NetworkCredential(configuration.Username, configuration.Password, configuration.Domain)
                }
            };

            var handler = new HttpClientHandler
            {
                Credentials = credentialsCache,
                PreAuthenticate = true,
                UseCookies = true
            };

            var httpClient = new HttpClient(handler);

            // set default Accept header to application/json
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return httpClient;
        }

        public void Dispose()
        {
            HttpClient?.Dispose();
        }
    }

    public class OrchestratorServiceConfiguration
    {
        public string ServiceUrl { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
        public bool SkipCertificateValidation { get; set; }
    }

    public class OrchestratorServiceException : Exception
    {
        public OrchestratorServiceException(string message)
            : base(message)
        {
        }

        public OrchestratorServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
