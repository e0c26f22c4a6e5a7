using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class CertificateValidator
    {
        private readonly DalnoVikServiceConfig _config;
        public CertificateValidator(DalnoVikServiceConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// Callback for server certificate validation. Policy errors are relaxed only when
        /// SkipCertificateValidation is set and the request host matches the configured server
        /// host; every other host still requires SslPolicyErrors.None.
        /// </summary>
        public bool ValidateCertificate(object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors errors)
        {
            if (_config.SkipCertificateValidation)
            {
                // Only HttpWebRequest senders expose the target address, so other sender types
                // fall through to the strict check even when skipping is enabled.
                if (sender is HttpWebRequest httpWebRequest)
                {
                    // is the host match what we expect?
                    if (string.Equals(httpWebRequest.Address.Host, ConfigHost,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Parsed again on every call, so an invalid ServerUrl throws UriFormatException here
        /// rather than at construction.
        /// </summary>
        private string ConfigHost => new Uri(_config.ServerUrl).Host;
    }
}
