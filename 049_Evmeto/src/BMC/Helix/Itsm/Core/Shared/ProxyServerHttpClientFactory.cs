using EnsureThat;
using Flurl.Http.Configuration;
using System;
using System.Net;
using System.Net.Http;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Flurl calls CreateInnerHandler for each client it builds, so every handler from this
    /// factory goes through the proxy.
    /// </summary>
    public class ProxyServerHttpClientFactory : DefaultFlurlClientFactory
    {
        private readonly Uri _proxyAddress;
        private readonly NetworkCredential _proxyCredential;

        public ProxyServerHttpClientFactory(Uri proxyAddress, NetworkCredential proxyCredential)
        {
            _proxyAddress = proxyAddress;

            // Null credentials throw here, at construction, rather than later when a request is
            // sent; the proxy address gets no such check and is passed to WebProxy unchanged.
            _proxyCredential = Ensure.Any.IsNotNull(proxyCredential, nameof(proxyCredential));
        }

        public override HttpMessageHandler CreateInnerHandler()
        {
            // It's okay to make this cast since we're just intending to change this base class in certain situations
            var handler = (HttpClientHandler)base.CreateInnerHandler();

            handler.Proxy = new WebProxy(_proxyAddress)
            {
                Credentials = _proxyCredential
            };

            // Setting Proxy alone may not route traffic; UseProxy makes the handler actually use
            // it.
            handler.UseProxy = true;

            return handler;
        }
    }
}
