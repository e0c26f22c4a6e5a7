/*
 * Declares the connection settings that the portal activities share as one Orchestrator
 * configuration group: the portal URL, optional tenant and client credentials, a domain account or
 * the runner's default credentials, the proxy address with its credentials and bypass rules, a
 * switch to skip server certificate checks, and whether error reports carry stack traces.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal
{
    [ActivityData("Evmeto Automation Portal")]
    public sealed class ActivityConfiguration
    {
        [ActivityInput("Portal URL")]
        public string PortalUrl { get; set; }

        [ActivityInput("Tenant ID", Optional = true)]
        public string TenantId { get; set; }

        [ActivityInput("Client ID", Optional = true)]
        public string ClientId { get; set; }

        /// <summary>
        /// PasswordProtected masks the secret in the Orchestrator designer, as with the two other
        /// password inputs below.
        /// </summary>
        [ActivityInput("Client Secret", Optional = true, PasswordProtected = true)]
        public string ClientSecret { get; set; }

        [ActivityInput("Domain Username", Optional = true)]
        public string DomainUsername { get; set; }

        [ActivityInput("Domain Password", Optional = true, PasswordProtected = true)]
        public string DomainPassword { get; set; }

        [ActivityInput("Use Default Credentials", Optional = true, Default = false)]
        public bool UseDefaultCredentials { get; set; }

        [ActivityInput("Proxy Server URL", Optional = true)]
        public string ProxyServerUrl { get; set; }

        [ActivityInput("Proxy Server Username", Optional = true)]
        public string ProxyServerUsername { get; set; }

        [ActivityInput("Proxy Server Password", Optional = true, PasswordProtected = true)]
        public string ProxyServerPassword { get; set; }

        [ActivityInput("Proxy Server Bypass Local", Optional = true, Default = false)]
        public bool ProxyServerBypassLocal { get; set; }

        [ActivityInput("Proxy Use Default Credentials", Optional = true, Default = false)]
        public bool ProxyUseDefaultCredentials { get; set; }

        [ActivityInput("Proxy Bypass List", Optional = true)]
        public string ProxyBypassList { get; set; }

        [ActivityInput("Disable Server Certificate Validation", Optional = true, Default = false)]
        public bool DisableServerCertificateValidation { get; set; }

        /// <summary>
        /// Unlike every other input here this one is not marked Optional; it still defaults to
        /// false.
        /// </summary>
        [ActivityInput("Include Stack Trace with Errors", Default = false)]
        public bool IncludeStackTrace { get; set; }
    }
}
