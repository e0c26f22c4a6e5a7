/*
 * Connection settings shared by all ServiceNow activities, entered once as an Orchestrator
 * configuration. Besides the raw string inputs, the class exposes derived values: the service URL
 * as a Uri, the WS-Security choice as flags, credential objects for the service and the proxy, and
 * a per-host cache folder. Each derived property is rebuilt from the current strings on every
 * read.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    using System;
    using System.IO;
    using System.Net;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    [Microsoft.SystemCenter.Orchestrator.Integration.ActivityData("ServiceNow Configuration")]
    public class ServiceNowOptions
    {
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("ServiceNow URL")]
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("ServiceNow URL", Description = "The address of the ServiceNow site.")]
        public string WebService { get; set; }

        /// <summary>
        /// Builds a new Uri on each read. An empty or malformed WebService makes the Uri
        /// constructor throw, which is why ValidateConfiguration checks the string before any
        /// activity work begins.
        /// </summary>
        public Uri WebServiceUri
        {
            get
            {
                return new Uri(WebService);
            }
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("User Name"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("User Name", Description = "The user name used to connect to ServiceNow")]
        public string UserName { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("ServiceNow Domain")]
        public string Domain { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Proxy Address"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Proxy Address", Description = "The address of the proxy server used to access ServiceNow.")]
        public string ProxyServer { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Proxy User Name"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Proxy User Name", Description = "The user name to submit to the proxy server for authentication.")]
        public string ProxyUserName { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Proxy Password", PasswordProtected = true)]
        public string ProxyPassword { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Proxy Domain"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Proxy Domain", Description = "The domain to submit to the proxy server for authentication.")]
        public string ProxyDomain { get; set; }

        /// <summary>
        /// The Options list fixes the four strings the designer offers, and the WsSecurityOptions
        /// property below turns them into flags.
        /// </summary>
        [ActivityInput("WS-Security", Options = "Disabled,Username,X509,Username and X509", Default = "Disabled")]
        public string WsSecurityInput { get; set; }

        internal WsSecurityOptions WsSecurityOptions
        {
            get
            {
                // Matching is exact and case-sensitive, so null or any unlisted text falls to
                // Disabled. For example, "Username and X509" yields Username | X509, with both
                // flags set.
                switch (WsSecurityInput)
                {
                    case "Username":
                        return WsSecurityOptions.Username;
                    case "X509":
                        return WsSecurityOptions.X509;
                    case "Username and X509":
                        return WsSecurityOptions.Username | WsSecurityOptions.X509;
                    case "Disabled":
                        return WsSecurityOptions.Disabled;
                    default:
                        return WsSecurityOptions.Disabled;
                }
            }
        }

        [ActivityInput("Certificate Path")]
        public string CertificatePath { get; set; }

        [ActivityInput("Certificate Password", PasswordProtected = true)]
        public string CertificatePassword { get; set; }

        public NetworkCredential Credentials
        {
            get
            {
                // Built from the user name and password only; Domain is kept as a separate
                // setting.
                return new NetworkCredential(UserName, Password);
            }
        }

        public NetworkCredential ProxyCredentials
        {
            get
            {
                // Unlike Credentials, this includes ProxyDomain, and GetProxyServer in the base
                // class attaches it to the WebProxy it creates.
                return new NetworkCredential(ProxyUserName, ProxyPassword, ProxyDomain);
            }
        }

        public string WorkingDirectory
        {
            get
            {
                // Caches for different ServiceNow hosts go into separate folders, each named after
                // the URL host, under the shared cache directory. This throws in the same cases as
                // WebServiceUri when the URL is invalid.
                return Path.Combine(HostSystem.CacheDirectory, WebServiceUri.Host);
            }
        }
    }
}
