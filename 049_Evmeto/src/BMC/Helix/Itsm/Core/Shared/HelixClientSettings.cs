/*
 * Holds the options HelixClientBase reads in its constructor: the base URL and authenticator,
 * which are fixed once set, plus an optional proxy with credentials and a switch that turns off
 * server certificate validation.
 */
using System;
using System.Net;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class HelixClientSettings
    {
        public HelixClientSettings(Uri baseUrl, IAuthenticator authenticator)
        {
            BaseUrl = baseUrl;
            Authenticator = authenticator;
        }

        public Uri BaseUrl { get; }

        public Uri ProxyServer { get; set; }
        public NetworkCredential ProxyCredentials { get; set; }
        public IAuthenticator Authenticator { get; }
        public bool DisableCertificateValidation { get; set; }
    }
}
