using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// Decides whether a server certificate is accepted for requests that this validator is
    /// attached to.
    /// </summary>
    public class CertificateValidator
    {
        private readonly ServiceConfiguration _config;

        public CertificateValidator(ServiceConfiguration config)
        {
            _config = config;
        }

        /// <summary>
        /// Returns true for any certificate only when SkipCertificateValidation is set and the
        /// request host starts with the configured host, compared case-insensitively. Otherwise
        /// only a chain with no policy errors passes.
        /// </summary>
        public bool ValidateCertificate(object sender,
                                        X509Certificate certificate,
                                        X509Chain chain,
                                        SslPolicyErrors errors)
        {
            if (_config.SkipCertificateValidation)
            {
                if (sender is HttpWebRequest webRequest &&
                    webRequest.Host.StartsWith(ConfigHost, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Re-parsed on every access. A BaseServerUrl that is not an absolute URI throws here,
        /// inside the TLS callback.
        /// </summary>
        private string ConfigHost
        {
            get { return new System.Uri(_config.BaseServerUrl).Host; }
        }
    }
}
