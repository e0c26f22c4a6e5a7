/*
 * Holds the server URL, credentials and certificate-check switch used to reach the suite-api
 * server. Validate throws on a null configuration or on a missing, empty or whitespace-only server
 * URL, username or password.
 */
using EnsureThat;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    public class VropsServiceConfiguration
    {
        public string ServerUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool SkipCertificateValidation { get; set; }

        public static void Validate(VropsServiceConfiguration configuration)
        {
            EnsureArg.IsNotNull(configuration, nameof(configuration));
            EnsureArg.IsNotNullOrWhiteSpace(configuration.ServerUrl, nameof(configuration.ServerUrl));
            EnsureArg.IsNotNullOrWhiteSpace(configuration.Username, nameof(configuration.Username));
            EnsureArg.IsNotNullOrWhiteSpace(configuration.Password, nameof(configuration.Password));
        }
    }
}
