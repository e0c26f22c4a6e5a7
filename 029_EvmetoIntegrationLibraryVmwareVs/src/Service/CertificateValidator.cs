/*
 * Relaxes TLS certificate checks for the configured vSphere server by hooking the process-wide
 * ServicePointManager validation callback. The constructor registers ValidateCertificate only when
 * SkipCertificateValidation is set, and Dispose removes it. Until an instance is disposed, the
 * hook applies to every HttpWebRequest in the process.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class CertificateValidator : IDisposable
    {
        private readonly VsphereServiceConfig _config;
        private bool _disposed;

        public CertificateValidator(VsphereServiceConfig config)
        {
            _config = config;

            if (_config.SkipCertificateValidation)
            {
                ServicePointManager.ServerCertificateValidationCallback += ValidateCertificate;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // remove callback
                if (_config.SkipCertificateValidation && ServicePointManager.ServerCertificateValidationCallback != null)
                {
                    ServicePointManager.ServerCertificateValidationCallback -= ValidateCertificate;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Accepts the certificate when the sender is an HttpWebRequest whose host matches the host
        /// of ServerUrl, ignoring case. Any other connection passes only if the platform reported
        /// no policy errors.
        /// </summary>
        private bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // do not validate our server's certificate
            if (_config.SkipCertificateValidation)
            {
                var request = sender as HttpWebRequest;

                if (request != null)
                {
                    if (request.RequestUri != null &&
                        string.Equals(request.RequestUri.Host, ConfigHost, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }

            return errors == SslPolicyErrors.None;
        }

        private string ConfigHost
        {
            get
            {
                // Parsed on every call. A ServerUrl that is not an absolute URI makes new Uri
                // throw inside the callback.
                return new Uri(_config.ServerUrl).Host;
            }
        }
    }
}
