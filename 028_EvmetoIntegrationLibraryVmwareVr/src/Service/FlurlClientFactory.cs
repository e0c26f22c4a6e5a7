using Flurl.Http;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    /// <summary>
    /// Factory class for creating and managing reusable FlurlClient instances for a vROPS instance.
    /// </summary>
    /// <remarks>FlurlClientFactory enables efficient reuse of HTTP clients for vROPS api calls by
    /// caching and returning FlurlClient instances based on the provided configuration. This avoids unnecessary object
    /// creation and resource consumption, especially when making multiple requests with the same settings. The class is
    /// thread-safe and suitable for use in multi-threaded scenarios. All members are static and cannot be instantiated.
    /// </remarks>
    public static class FlurlClientFactory
    {
        /// <summary>
        /// Process-wide cache keyed by BuildHttpClientKey. Entries are never removed, so each
        /// client lives as long as the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, FlurlClient> FlurlClients = new();

        /// <summary>
        /// Creates or retrieves a FlurlClient configured for the specified vROPS service using the provided
        /// configuration.
        /// </summary>
        /// <remarks>Clients are cached per configuration, so repeated calls with equivalent configuration
        /// values return the same client instance. The returned client is suitable for making authenticated requests to
        /// the vROPS service. Thread safety is guaranteed for concurrent calls.</remarks>
        /// <param name="configuration">The configuration used to initialize and cache the FlurlClient.</param>
        /// <returns>A FlurlClient instance configured with the settings specified in the provided configuration. The same
        /// instance is returned for equivalent configurations to optimize resource usage.</returns>
        public static FlurlClient CreateFlurlClient(VropsServiceConfiguration configuration)
        {
            var key = BuildHttpClientKey(configuration);

            // GetOrAdd may run the factory more than once when calls race, but only one client is
            // stored and returned to every caller for that key.
            return FlurlClients.GetOrAdd(key, _ =>
            {
                //We can only instantiate one instance of a FlurlClient per HttpClient because of the key lookup.
                return new FlurlClient(CreateHttpClient(configuration));
            });
        }

        /// <summary>
        /// Creates and configures an HTTP client for communicating with the vROPS service using the specified
        /// configuration.
        /// </summary>
        /// <remarks>If certificate validation is skipped in the configuration, all server certificates are
        /// accepted, which may expose the client to security risks such as man-in-the-middle attacks. Use this option
        /// only in controlled environments such as testing. The returned HttpClient enforces TLS 1.2 and requests JSON
        /// responses, and should be disposed of or reused according to your application's lifetime
        /// management requirements.</remarks>
        /// <param name="configuration">The configuration settings to use when initializing the HTTP client. Cannot be null and should specify valid
        /// connection and security options for the vROPS service.</param>
        /// <returns>An HttpClient instance configured to communicate securely with the vROPS service, using the provided
        /// settings. The client is ready for use and can be accessed or disposed like any standard HttpClient object.</returns>
        private static HttpClient CreateHttpClient(VropsServiceConfiguration configuration)
        {
            // Throws if ServerUrl is not an absolute URI. Nothing is cached in that case, so the
            // next call for the same key tries again.
            var uri = new Uri(configuration.ServerUrl);
            var httpHandler = new HttpClientHandler
            {
                SslProtocols = SslProtocols.Tls12,

                // WARNING: When SkipCertificateValidation is true, all certificates will be accepted.
                // This makes the connection vulnerable to man-in-the-middle attacks.
                // ONLY USE FOR TESTING PURPOSES!
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    configuration.SkipCertificateValidation || errors == SslPolicyErrors.None
            };

            var httpClient = new HttpClient(httpHandler);

            // Clear before adding so the Accept header holds only application/json.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));


            httpClient.BaseAddress = uri;
            return httpClient;
        }

        /// <summary>
        /// Builds a unique key string for caching or identifying an HTTP client based on the specified vROPS service
        /// configuration.
        /// </summary>
        /// <remarks>The resulting key is suitable for use in dictionary lookups or cache indexing where
        /// HTTP client reuse is desired. The format and content of the key may change between library
        /// versions.</remarks>
        /// <param name="configuration">The configuration settings used to construct the HTTP client key. Must not be null.</param>
        /// <returns>A string that uniquely identifies the HTTP client configuration. The key is based on the server URL
        /// and the certificate validation option from the configuration.</returns>
        private static string BuildHttpClientKey(VropsServiceConfiguration configuration)
        {
            // Key by server URL and certificate validation option.
            // Avoid storing secrets in the key.
            var host = configuration.ServerUrl.Trim().TrimEnd('/').ToLowerInvariant();
            var skipValidation = (configuration.SkipCertificateValidation) ? "1" : "0";

            return $"{host}|{skipValidation}";
        }
    }
}
