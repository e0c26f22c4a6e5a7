/*
 * Settings for SolarWindsService: the server base URL and basic-auth credentials, the request
 * timeout in seconds, optional proxy settings, and the flag that lets certificate errors for the
 * configured host be ignored.
 */
namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    public class SolarWindsServiceConfig
    {
        public const int DefaultRequestTimeoutSeconds = 100;
        public const bool DefaultSkipCertificateValidation = false;
        public SolarWindsServiceConfig()
        {
            // Only the timeout needs setting here; SkipCertificateValidation already defaults to
            // false, like its constant.
            this.RequestTimeoutSeconds = DefaultRequestTimeoutSeconds;
        }

        public string ServerUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int RequestTimeoutSeconds { get; set; }
        public string ProxyServerUrl { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyDomain { get; set; }
        public bool SkipCertificateValidation { get; set; }
    }
}
