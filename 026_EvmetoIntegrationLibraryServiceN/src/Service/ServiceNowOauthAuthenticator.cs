/*
 * Attaches a bearer access token to outgoing RestSharp requests, and gets and renews that token by
 * posting a refresh-token grant to a configured URL. Authenticate checks a cached expiry under a
 * process-wide reader/writer lock. When the expiry is unset or has passed, it takes the write lock
 * and calls RefreshAuthenticator, which fetches a new token and rebuilds the inner header
 * authenticator; then it applies that authenticator. Refresh failures surface as
 * ServiceNowClientException.
 */
using Newtonsoft.Json;
using RestSharp;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using RestSharp.Authenticators;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    /// <summary>
    /// Supports OAuth2 authorization client with the refresh token flow, for Service Now
    /// </summary>
    public sealed class ServiceNowOauthAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Static, so one lock is shared by every instance in the process, and refreshes are
        /// serialized across all of them even though each keeps its own token state.
        /// </summary>
        private static readonly ReaderWriterLockSlim Lock = new ReaderWriterLockSlim();

        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _refreshToken;
        private readonly string _authorizationUrl;
        /// <summary>
        /// Stays null until the first successful refresh.
        /// </summary>
        private DateTimeOffset? _expiration;
        private IAuthenticator _oauthAuthenticator;

        /// <summary>
        /// Creates a ServiceNowOauthAuthenticator
        /// </summary>
        /// <param name="authorizationUrl">The url to request the access token token</param>
        /// <param name="clientId">The client id</param>
        /// <param name="clientSecret">The client secret</param>
        /// <param name="refreshToken">refreshToken value for the grant_type=refresh_token</param>
        public ServiceNowOauthAuthenticator(string authorizationUrl, string clientId, string clientSecret, string refreshToken)
        {
            _authorizationUrl = authorizationUrl ?? throw new ArgumentNullException(nameof(authorizationUrl));
            _clientId = clientId ?? throw new ArgumentNullException(nameof(clientId));
            _clientSecret = clientSecret ?? throw new ArgumentNullException(nameof(clientSecret));
            _refreshToken = refreshToken ?? throw new ArgumentNullException(nameof(refreshToken));
        }

        /// <summary>
        /// Refreshes the token when the expiration has passed
        /// </summary>
        /// <param name="client">The rest client using the authenticator</param>
        /// <param name="request">The rest request</param>
        public void Authenticate(RestSharp.IRestClient client, IRestRequest request)
        {
            // Only one thread may hold the upgradeable read lock at a time, so concurrent calls
            // pass through here one after another and cannot both decide to refresh.
            Lock.EnterUpgradeableReadLock();
            try
            {
                // A lifted comparison against a null _expiration is false, so the first call
                // always falls through to a refresh.
                if (DateTimeOffset.UtcNow < _expiration)
                {
                    _oauthAuthenticator.Authenticate(client, request);
                    return;
                }

                // Upgrading to the write lock is required before replacing _oauthAuthenticator and
                // _expiration.
                Lock.EnterWriteLock();
                try
                {
                    // If the refresh throws, the finally blocks release both locks and _expiration
                    // keeps its old value, so the next call tries again.
                    RefreshAuthenticator();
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

        private void RefreshAuthenticator()
        {
            try
            {
                var client = new RestSharp.RestClient(_authorizationUrl);

                var adminRequest = new RestRequest(Method.POST);
                adminRequest.AddHeader("Accept", "application/json");
                adminRequest.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                adminRequest.AddParameter("client_id", _clientId);
                adminRequest.AddParameter("client_secret", _clientSecret);
                adminRequest.AddParameter("refresh_token", _refreshToken);
                adminRequest.AddParameter("grant_type", "refresh_token");

                var response = client.Execute(adminRequest);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw AccessTokenException(response.StatusDescription);
                }

                // Newtonsoft turns JSON integers read into object values into long, which is why
                // expires_in is tested as long below; a value sent as a string or with a fraction
                // fails that test.
                var values = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content);
                object tokenObj;
                if (!values.TryGetValue("access_token", out tokenObj) || !(tokenObj is string token))
                {
                    throw new ServiceNowClientException("Access token missing from response");
                }

                object expiresObj;
                long expiresIn;
                if (values.TryGetValue("expires_in", out expiresObj) && expiresObj is long)
                {
                    expiresIn = (long)expiresObj;
                }
                else
                {
                    throw new ServiceNowClientException("Expiration missing from response.");
                }

                 // Both fields change only after the token and expiry have been checked. For
                 // example, expires_in 1800 gives an expiry 25 minutes from now, while 300 or less
                 // gives an expiry already past, so every call refreshes.
                 _oauthAuthenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(token, "Bearer");
                // Set some time as a buffer to re-authenticate
                _expiration = DateTimeOffset.UtcNow.AddSeconds(expiresIn).AddMinutes(-5);
            }
            catch (Exception ex)
            {
                // Any exception from the block, including those thrown above, is rethrown as one
                // ServiceNowClientException that carries the caught message.
                throw AccessTokenException(ex.Message);
            }
        }

        /// <summary>
        /// Builds the exception rather than throwing it, so call sites use throw and the compiler
        /// sees the path end.
        /// </summary>
        private static Exception AccessTokenException(string message)
        {
            return new ServiceNowClientException($"Failed to refresh OAuth 2.0 access token. {message}");
        }
    }
}
