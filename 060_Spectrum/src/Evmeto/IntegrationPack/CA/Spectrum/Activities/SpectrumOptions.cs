/*
 * Holds the connection settings that all Spectrum activities share. They are entered once as
 * activity data and passed to each activity as its Configuration. Every setting except the two
 * passwords is also published as an activity output.
 */
using System.Net;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [ActivityData("CA Spectrum")]
    public class SpectrumOptions
    {
        [ActivityInput("Server URL"), ActivityOutput("Server URL", "The URL of the CA Spectrum server.")]
        public string WebService { get; set; }

        /// <summary>
        /// The port is kept as a string with a default of 14008. The base activity checks only that
        /// it is non-empty.
        /// </summary>
        [ActivityInput("Server Port", Default = 14008), ActivityOutput("Server Port", "The Port of the CA Spectrum server.")]
        public string Port { get; set; }

        [ActivityInput("User Name"), ActivityOutput("User Name", "The user name used to connect to CA Spectrum")]
        public string UserName { get; set; }

        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// If this is left empty, the provider connects directly. If it is filled in, it must be an
        /// absolute URI and the proxy credentials below are used.
        /// </summary>
        [ActivityInput("Proxy Address"), ActivityOutput("Proxy Address", "The address of the proxy server used to access ServiceNow.")]
        public string ProxyServer { get; set; }

        [ActivityInput("Proxy User Name"), ActivityOutput("Proxy User Name", "The user name to submit to the proxy server for authentication.")]
        public string ProxyUserName { get; set; }

        [ActivityInput("Proxy Password", PasswordProtected = true)]
        public string ProxyPassword { get; set; }

        [ActivityInput("Proxy Domain"), ActivityOutput("Proxy Domain", "The domain to submit to the proxy server for authentication.")]
        public string ProxyDomain { get; set; }

        [ActivityInput("Skip Certificate Validation"), ActivityOutput("Skip Certificate Validation", "Skip certificate validation")]
        public bool SkipCertificateValidation { get; set; }

        /// <summary>
        /// Each read creates a new credential from the current UserName and Password.
        /// </summary>
        public NetworkCredential Credentials =>
                    new NetworkCredential(UserName, Password);
    }
}
