/*
 * Decides whether the service's HTTP client accepts a TLS certificate. With
 * SkipCertificateValidation on, requests to the configured server's host pass whatever the errors.
 * Everything else passes only with no policy errors.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    public class CertificateValidator
    {
        private readonly SolarWindsServiceConfig _config;

        public CertificateValidator(SolarWindsServiceConfig config)
        {
            this._config = config;
        }

        public bool ValidateCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors errors)
        {
            if (_config.SkipCertificateValidation)
            {
                var requestMessage = sender as HttpRequestMessage;
                // Case-insensitive prefix test of the request host against the host parsed from
                // ServerUrl. A sender that is not an HttpRequestMessage falls through to the
                // strict check.
                if (requestMessage != null && requestMessage.RequestUri.Host.StartsWith(this.ConfigHost, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return errors == SslPolicyErrors.None;
        }

        private string ConfigHost => new Uri(_config.ServerUrl).Host;
    }
}
