/*
 * Chooses one authentication scheme from ServiceNowConfig at construction and delegates every
 * Authenticate call to it. A user name selects HTTP basic. Otherwise a client id is required, and
 * the refresh token decides between the refresh token grant and the client credentials grant.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationModule.Common.Extensions;
using RestSharp;
using RestSharp.Authenticators;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public sealed class ServiceNowAuthenticator : IAuthenticator
    {
        private readonly ServiceNowConfig _config;
        private readonly IAuthenticator _internalAuthenticator;

        public ServiceNowAuthenticator(ServiceNowConfig configuration)
        {
            _config = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _internalAuthenticator = CreateAuthenticator();
        }

        public void Authenticate(RestSharp.IRestClient client, IRestRequest request)
        {
            _internalAuthenticator.Authenticate(client, request);
        }

        private IAuthenticator CreateAuthenticator()
        {
            if (_config.UserName.IsNotNullOrEmpty())
            {
                // Basic authentication wins even when OAuth settings are also present; the
                // password is passed as is.
                return new HttpBasicAuthenticator(_config.UserName, _config.Password);
            }

            if (!_config.ClientId.IsNotNullOrEmpty())
            {
                throw new ServiceNowClientException("Unable to determine authentication method. Please provide username and password or OAuth credentials.");
            }

            if (_config.RefreshToken.IsNullOrEmpty())
            {
                // A null AuthorizationUrl or ClientSecret makes these constructors throw
                // ArgumentNullException, so incomplete OAuth settings fail here rather than on the
                // first request.
                return new ClientCredentialsGrantAuthenticator(_config.AuthorizationUrl, _config.ClientId, _config.ClientSecret);
            }

            return new RefreshTokenGrantAuthenticator(_config.AuthorizationUrl, _config.ClientId, _config.ClientSecret, _config.RefreshToken);
        }
    }
}
