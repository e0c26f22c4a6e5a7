using System.Net;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// Connection settings of the portal service: the portal address, the Entra ID application or the
    /// Windows credentials, the proxy and certificate validation.
    /// </summary>
    public sealed class AutomationPortalSettings
    {
        public string PortalUrl { get; set; }
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public bool DisableServerCertificateValidation { get; set; }
        public string ProxyServerUrl { get; set; }
        public string ProxyServerUsername { get; set; }
        public string ProxyServerPassword { get; set; }
        public bool ProxyServerBypassLocal { get; set; }
        public bool ProxyUseDefaultCredentials { get; set; }
        public string ProxyBypassList { get; set; }

        public NetworkCredential Credentials => new NetworkCredential(Username, Password);
    }
}
