/*
 * Logs in at the server's JWT login endpoint with form-encoded credentials and caches the
 * resulting token in a process-wide dictionary keyed by server authority and username.
 * GetAccessToken returns the cached token while more than two minutes of its lifetime remain and
 * otherwise logs in again, all under one static lock. Reset empties the cache for every instance
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Authentication;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Flurl.Http.Newtonsoft;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class Authenticator : IAuthenticator
    {
        /// <summary>
        /// Static, so all instances share it; two instances for the same host and user read and
        /// replace the same entry.
        /// </summary>
        private static readonly Dictionary<AccessTokenKey, AccessToken> GlobalTokenCache =
            new Dictionary<AccessTokenKey, AccessToken>();

        /// <summary>
        /// Guards both the cache and the login itself.
        /// </summary>
        private static readonly object Lock = new object();

        private readonly AccessTokenKey _localKey;

        public Authenticator(Uri helixServerUrl, NetworkCredential credentials, string authentication = null)
        {
            Credentials = credentials;
            HelixServerUrl = helixServerUrl;
            // Null becomes empty, which LoginAsync reads as no authString to send.
            Authentication = authentication ?? string.Empty;
            // The key is fixed here; changing Credentials later still stores tokens under the
            // original username.
            _localKey = new AccessTokenKey(helixServerUrl, credentials.UserName);
        }

        /// <summary>
        /// Gets or sets the lifetime of an access token. Defaults to 10 minutes.
        /// </summary>
        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromMinutes(10.0);

        public string Authentication { get; set; }

        public NetworkCredential Credentials { get; set; }

        public Uri HelixServerUrl { get; }

        /// <summary>
        /// Gets a valid access token that can be used to initiate a user session as specified in username.
        /// </summary>
        /// <returns>Returns the access token of the authenticated user</returns>
        public string GetAccessToken()
        {
            // Login runs while the lock is held, so concurrent callers wait for one login instead
            // of each logging in.
            lock (Lock)
            {
                if (GlobalTokenCache.TryGetValue(_localKey, out var token))
                {
                    // Two-minute margin: with the default ten-minute lifetime, a token got at
                    // minute 0 expires at minute 10 and is reused only before minute 8.
                    if (DateTimeOffset.Now.AddMinutes(2.0) < token.Expiry)
                    {
                        return token.Value;
                    }
                }

                token = Login();
                // Replaces any stale entry for this key.
                GlobalTokenCache[_localKey] = token;
                return token.Value;
            }
        }

        /// <summary>
        /// Clear the token cache.
        /// </summary>
        public void Reset()
        {
            lock (Lock)
            {
                // Affects every host and user, not just this instance's key.
                GlobalTokenCache.Clear();
            }
        }

        private AccessToken Login()
        {
            // Runs LoginAsync on the thread pool and blocks for its result, so the caller's
            // synchronization context is never captured.
            return Task.Run(async () => await LoginAsync()).GetAwaiter().GetResult();
        }

        private async Task<AccessToken> LoginAsync()
        {
            try
            {
                // authString is sent only when Authentication is non-empty.
                object loginCredential = !string.IsNullOrEmpty(Authentication)
                    ? new
                    {
                        username = Credentials.UserName,
                        password = Credentials.Password,
                        authString = Authentication
                    }
                    : new
                    {
                        username = Credentials.UserName,
                        password = Credentials.Password
                    };

                var url = HelixServerUrl
                    .AppendPathSegment("api/jwt/login", false)
                    .WithHeader("Content-Type", "application/x-www-form-urlencoded");

                // The response body is taken as the token text as is.
                var accessToken = await url
                    .PostUrlEncodedAsync(loginCredential)
                    .ReceiveString()
                    .ConfigureAwait(false);

                // Expiry is computed locally from AccessTokenLifetime, not read from the server,
                // so the lifetime should not exceed the server's.
                var expiry = DateTimeOffset.Now.Add(AccessTokenLifetime);
                return new AccessToken(accessToken, expiry);
            }
            catch (Exception e)
            {
                // Any failure, network or HTTP status, surfaces as AuthenticationException
                // carrying the merged messages and the original as inner exception.
                throw new AuthenticationException($"Failed to login to BMC Helix ITSM. {e.MergeErrorMessages()}", e);
            }
        }
    }
}
