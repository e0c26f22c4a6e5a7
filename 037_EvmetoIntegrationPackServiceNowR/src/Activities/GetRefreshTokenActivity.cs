/*
 * Obtains a refresh token from a ServiceNow authorization endpoint and publishes it as the Refresh
 * Token output. Unlike the other activities, this class has no base class and exposes a single
 * Execute method marked ActivityMethod, so it checks its own inputs. Validate throws on the first
 * missing or malformed value. CreateTokenGenerator then builds the URI, the user credentials, the
 * timeout and the optional proxy, and the result of Generate becomes the output.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.Management;
using Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Net;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Get Refresh Token", ShowInputs = true)]
    public sealed class GetRefreshTokenActivity
    {
        [ActivityInput("Authorization URL")]
        public string AuthorizationUrl { get; set; }

        [ActivityInput("Client ID")]
        public string ClientId { get; set; }

        [ActivityInput("Client Secret", PasswordProtected = true)]
        public string ClientSecret { get; set; }

        [ActivityInput("Username")]
        public string Username { get; set; }

        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        [ActivityInput("Timeout in Seconds", Optional = true, Default = 100)]
        public int TimeoutInSeconds { get; set; } = 100;

        [ActivityInput("Proxy Server URL", Optional = true)]
        public string ProxyServerUrl { get; set; }

        [ActivityInput("Proxy User Name", Optional = true)]
        public string ProxyUserName { get; set; }

        [ActivityInput("Proxy Password", Optional = true, PasswordProtected = true)]
        public string ProxyPassword { get; set; }

        [ActivityOutput("Refresh Token")]
        public string RefreshToken { get; private set; }

        [ActivityMethod]
        public void Execute()
        {
            // Validation must run first. It ensures AuthorizationUrl passes IsValidUri before new
            // Uri is called and that the required credentials are present.
            Validate();
            RefreshToken = CreateTokenGenerator().Generate();
        }
        
        private TokenGenerator CreateTokenGenerator()
        {
            var authorizationUri = new Uri(AuthorizationUrl);
            var credentials = new NetworkCredential(Username, Password);
            var timeout = TimeSpan.FromSeconds(TimeoutInSeconds);

            return new TokenGenerator(authorizationUri, ClientId, ClientSecret, credentials)
            {
                Timeout = timeout,
                Proxy = string.IsNullOrWhiteSpace(ProxyServerUrl) ? null : CreateWebProxy()
            };
        }

        private WebProxy CreateWebProxy()
        {
            // Local addresses skip the proxy. The proxy is authenticated with the given proxy user
            // name and password, not with default credentials.
            return new WebProxy(ProxyServerUrl)
            {
                BypassProxyOnLocal = true,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential( ProxyUserName, ProxyPassword )
            };
        }

        private void Validate()
        {
            // The licence check runs before any input is inspected.
            LicensingInfo.Validate();

            // The checks run in a fixed order and only the first failure is thrown. The URL must
            // be present and pass IsValidUri before the client and user fields are examined.
            if (string.IsNullOrEmpty(AuthorizationUrl))
                throw ExceptionFactory.MissingRequiredConfigPropertyException("Access Token URL");

            if ( !AuthorizationUrl.IsValidUri() )
                throw new InvalidActivityException("You must specific a valid Access Token URL address.");

            // A missing Client ID or secret is reported as a missing configuration property. A
            // missing user name or password uses the plain property variant of the exception.
            if (string.IsNullOrEmpty(ClientId))
                throw ExceptionFactory.MissingRequiredConfigPropertyException("Client ID");

            if (string.IsNullOrEmpty(ClientSecret))
                throw ExceptionFactory.MissingRequiredConfigPropertyException("Client Secret");

            if (string.IsNullOrEmpty(Username))
                throw ExceptionFactory.MissingRequiredPropertyException("ServiceNow Username");

            if (string.IsNullOrEmpty(Password))
                throw ExceptionFactory.MissingRequiredPropertyException("ServiceNow Password");
        }
    }
}
