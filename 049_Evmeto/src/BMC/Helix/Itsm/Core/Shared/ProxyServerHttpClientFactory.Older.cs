/*
 * Flurl client factory whose handlers send all traffic through a configured proxy with
 * credentials.
 */
using System;
using System.Net;
using System.Net.Http;
using EnsureThat;
using Flurl.Http.Configuration;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public class ProxyServerHttpClientFactory : DefaultHttpClientFactory
    {
        readonly Uri _proxyAddress;
        readonly NetworkCredential _proxyCredential;

        public ProxyServerHttpClientFactory(
            Uri proxyAddress,
            NetworkCredential proxyCredential)
        {
            _proxyAddress = proxyAddress;
            // Only the credential is checked for null; the proxy address is passed to WebProxy as
            // given.
            _proxyCredential = Ensure.Any.IsNotNull(proxyCredential, nameof(proxyCredential));
        }

        public override HttpMessageHandler CreateMessageHandler()
        {
            // Relies on the base factory returning an HttpClientHandler; any other handler type
            // leaves this null and the next line throws.
            var messageHandler = base.CreateMessageHandler() as HttpClientHandler;

            messageHandler.Proxy = new WebProxy(_proxyAddress)
            {
                Credentials = _proxyCredential
            };

            messageHandler.UseProxy = true;

            return messageHandler;
        }
    }
}
