/*
 * Supplies bearer-token authentication for RestSharp requests using the OAuth 2.0 client
 * credentials grant. Authenticate reuses a cached header authenticator while the stored expiration
 * lies ahead. Otherwise it posts the client id and secret to the authorization URL, stores the new
 * token and expiration, then applies the token. The cached authenticator and the expiration are
 * the state shared between calls, guarded by a static lock.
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
    /// https://tools.ietf.org/html/rfc6749#section-1.3.4
    /// </summary>
    public sealed class ClientCredentialsGrantAuthenticator : IAuthenticator
    {
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _authorizationUrl;
        /// <summary>
        /// Null until the first successful refresh; afterwards set five minutes ahead of the
        /// server-reported expiry.
        /// </summary>
        private DateTimeOffset? _expiration;
        private IAuthenticator _oauthAuthenticator;

        /// <summary>
        /// Static, so every instance of this class shares one lock even though each instance holds
        /// its own token.
        /// </summary>
        private static readonly ReaderWriterLockSlim Lock = new ReaderWriterLockSlim();

        public ClientCredentialsGrantAuthenticator(string authorizationUrl, string clientId, string clientSecret)
        {
            _authorizationUrl = authorizationUrl ?? throw new ArgumentNullException(nameof(authorizationUrl));
            _clientId = clientId ?? throw new ArgumentNullException(nameof(clientId));
            _clientSecret = clientSecret ?? throw new ArgumentNullException(nameof(clientSecret));
        }

        public void Authenticate(RestSharp.IRestClient client, IRestRequest request)
        {
            // Only one thread at a time can hold the upgradeable read lock, so concurrent calls
            // run the check and any refresh one after another, and waiting threads reuse the fresh
            // token instead of fetching their own.
            Lock.EnterUpgradeableReadLock();
            try
            {
                // Comparing with a null _expiration gives false, so the first call always
                // refreshes.
                if (_oauthAuthenticator != null && DateTimeOffset.UtcNow < _expiration)
                {
                    _oauthAuthenticator.Authenticate(client, request);
                    return;
                }

                Lock.EnterWriteLock();
                try
                {
                    // If the refresh throws, the finally blocks release both locks and the
                    // exception reaches the caller; the next call tries again.
                    RefreshAuthenticator(client.Proxy);
                    _oauthAuthenticator?.Authenticate(client, request);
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

        private static Exception AccessTokenException(string message)
        {
            return new ServiceNowClientException("Failed to acquire OAuth 2.0 access token using client credentials. " + message);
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
                request.AddParameter("grant_type", "client_credentials");

                var response = restClient.Execute(request);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw AccessTokenException(response.StatusDescription);
                }

                var responseData = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content);
                // Newtonsoft reads whole JSON numbers into object values as long, so expires_in
                // below must be a JSON integer; a quoted or fractional value fails that check.
                if (!responseData.TryGetValue("access_token", out var value) || !(value is string accessToken))
                {
                    throw new ServiceNowClientException("Access token missing from response");
                }

                if (!responseData.TryGetValue("expires_in", out value) || !(value is long expiresSeconds))
                {
                    throw new ServiceNowClientException("Expiration missing from response.");
                }

                // Together with the expiration set next, expires_in 1800 gives a refresh 25
                // minutes from now; a lifetime of 300 seconds or less leaves the expiration at or
                // before now, so the next call refreshes again.
                _oauthAuthenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(accessToken, "Bearer");

                // Refresh 5 minutes early to allow for clock skew
                // and transmission time.
                _expiration = DateTimeOffset.UtcNow.AddSeconds(expiresSeconds).AddMinutes(-5);
            }
            catch (Exception ex)
            {
                // Failures from the HTTP call, JSON parsing or the checks above all surface as a
                // ServiceNowClientException carrying the access-token prefix and the original
                // message.
                throw AccessTokenException(ex.Message);
            }
        }
    }
}
