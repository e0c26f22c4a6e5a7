/*
 * Carries connection settings as plain settable properties: server URL, API key, proxy
 * credentials, a certificate-check switch and a request timeout.
 */
using System;

namespace Evmeto.Freshservice.Core.Service
{
    public class FreshserviceConfig : IFreshserviceConfig
    {
        public const Int32 RequestTimeoutSecondsDefault = 100;
        public const Boolean SkipCertificateValidationDefault = false;

        public String ServerUrl { get; set; }
        public String ApiKey { get; set; }
        public Boolean SkipCertificateValidation { get; set; }
        public String ProxyServerUrl { get; set; }
        public String ProxyUser { get; set; }
        public String ProxyPassword { get; set; }
        public String ProxyDomain { get; set; }
        /// <summary>
        /// Only the timeout is initialised from its default constant. SkipCertificateValidation
        /// starts false, as any Boolean does.
        /// </summary>
        public int RequestTimeoutSeconds { get; set; } = RequestTimeoutSecondsDefault;
    }
}
