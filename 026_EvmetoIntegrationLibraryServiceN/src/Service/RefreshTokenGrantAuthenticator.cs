/*
 * Supplies bearer-token authentication for RestSharp requests by exchanging a stored refresh token
 * for access tokens under the OAuth 2.0 refresh token grant. Authenticate keeps using the cached
 * header authenticator until the stored expiration passes. Then it posts the client credentials
 * and refresh token to the authorization URL and caches the returned token. The refresh token is
 * readonly and is never replaced by one from the response.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    /// <summary>
    /// https://tools.ietf.org/html/rfc6749#section-1.5
    /// </summary>
    public sealed class RefreshTokenGrantAuthenticator : IAuthenticator
    {
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _refreshToken;
        private readonly string _authorizationUrl;
        /// <summary>
        /// Stays null until a refresh succeeds, and is written only after _oauthAuthenticator, so a
        /// future value means a cached authenticator exists.
        /// </summary>
        private DateTimeOffset? _expiration;
        private IAuthenticator _oauthAuthenticator;

        /// <summary>
        /// Static, so all instances share this lock and refreshes across instances are serialized
        /// as well.
        /// </summary>
        private static readonly ReaderWriterLockSlim Lock = new ReaderWriterLockSlim();

        public RefreshTokenGrantAuthenticator(string authorizationUrl, string clientId, string clientSecret,
            string refreshToken)
        {
            _authorizationUrl = authorizationUrl ?? throw new ArgumentNullException(nameof(authorizationUrl));
            _clientId = clientId ?? throw new ArgumentNullException(nameof(clientId));
            _clientSecret = clientSecret ?? throw new ArgumentNullException(nameof(clientSecret));
            _refreshToken = refreshToken ?? throw new ArgumentNullException(nameof(refreshToken));
        }

        public void Authenticate(RestSharp.IRestClient client, IRestRequest request)
        {
            // At most one thread holds the upgradeable read lock, so the expiry check and any
            // refresh run as one step with respect to every other caller.
            Lock.EnterUpgradeableReadLock();
            try
            {
                // A null _expiration compares false, so the first call goes straight to a refresh.
                if (DateTimeOffset.UtcNow < _expiration)
                {
                    _oauthAuthenticator.Authenticate(client, request);
                    return;
                }

                // Upgrading is allowed because this thread already holds the upgradeable lock;
                // both locks are released in the finally blocks even when the refresh throws.
                Lock.EnterWriteLock();
                try
                {
                    RefreshAuthenticator(client.Proxy);
                    _oauthAuthenticator.Authenticate(client, request);
                }
                finally
                {
                    Lock.ExitWriteLock();
                }
            }
            finally
            {
                Lock.ExitUpgradeableReadLock();
            }
        }

        private void RefreshAuthenticator(IWebProxy proxy = null)
        {
            try
            {
                var restClient = new RestSharp.RestClient(_authorizationUrl);
                if (proxy != null)
                {
                    restClient.Proxy = proxy;
                }
                var request = new RestRequest(Method.POST);
                request.AddHeader("Accept", "application/json");
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddParameter("client_id", _clientId);
                request.AddParameter("client_secret", _clientSecret);
                request.AddParameter("refresh_token", _refreshToken);
                request.AddParameter("grant_type", "refresh_token");

                var response = restClient.Execute(request);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw AccessTokenException(response.StatusDescription);
                }

                var responseData = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content);

                if (!responseData.TryGetValue("access_token", out var value) || !(value is string accessToken))
                {
                    throw new ServiceNowClientException("Access token missing from response");
                }

                // Newtonsoft yields long for whole JSON numbers in an object dictionary, so a
                // quoted or fractional expires_in fails this check.
                if (!responseData.TryGetValue("expires_in", out value) || !(value is long expiresSeconds))
                {
                    throw new ServiceNowClientException("Expiration missing from response.");
                }

                // With the expiration set next, expires_in 3600 means the first call 55 minutes
                // later refreshes; a lifetime of five minutes or less leaves the expiration
                // already past, so every call refreshes.
                _oauthAuthenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(accessToken, "Bearer");

                // Refresh 5 minutes early to allow for clock skew
                // and transmission time.
                _expiration = DateTimeOffset.UtcNow.AddSeconds(expiresSeconds).AddMinutes(-5);
            }
            catch (Exception ex)
            {
                // Failures from the HTTP call, JSON parsing or the checks above all leave here as
                // a ServiceNowClientException prefixed with the refresh-failure text.
                throw AccessTokenException(ex.Message);
            }
        }

        private static Exception AccessTokenException(string message)
        {
            return new ServiceNowClientException("Failed to refresh OAuth 2.0 access token. " + message);
        }
    }
}
