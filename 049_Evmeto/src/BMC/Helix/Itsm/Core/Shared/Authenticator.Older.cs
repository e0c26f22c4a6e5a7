/*
 * Obtains and caches access tokens for Helix ITSM. Authenticator keeps one static cache shared by
 * all instances, keyed by server URL plus username, and GetAccessToken serves a cached token until
 * shortly before its locally computed expiry, otherwise logging in again under a single lock.
 * Login posts the credentials form-encoded to the server's jwt login path and takes the response
 * body as the token.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Authentication;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public sealed class AccessToken
    {
        public AccessToken(string value, DateTimeOffset expiry)
        {
            Value = value;
            Expiry = expiry;
        }

        public string Value { get; }
        public DateTimeOffset Expiry { get; }
    }

    public sealed class AccessTokenKey : IEquatable<AccessTokenKey>
    {
        public AccessTokenKey(Uri url, string username)
        {
            Url = url;
            Username = username;
        }

        public Uri Url { get; }
        public string Username { get; }

        public bool Equals(AccessTokenKey other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Uri's == compares by value, and usernames compare ordinally and case-sensitively.
            return Url == other.Url && Username == other.Username;
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            return obj is AccessTokenKey key && Equals(key);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than ^, so this is (url hash * 397) ^ username hash; a
            // null part contributes 0.
            return (Url != null ? Url.GetHashCode() : 0) * 397 ^ (Username != null ? Username.GetHashCode() : 0);
        }
    }

    public sealed class Authenticator : IAuthenticator
    {
        /// <summary>
        /// Static, so every Authenticator in the process reads and writes the same entries; every
        /// access to it goes through Lock.
        /// </summary>
        private static readonly Dictionary<AccessTokenKey, AccessToken> GlobalTokenCache =
            new Dictionary<AccessTokenKey, AccessToken>();

        private static readonly object Lock = new object();

        private readonly AccessTokenKey _localKey;

        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromMinutes(60);

        public Authenticator(Uri helixServerUrl, NetworkCredential credentials, string authentication = null)
        {
            Credentials = credentials;
            HelixServerUrl = helixServerUrl;
            Authentication = authentication ?? String.Empty;
            // credentials must not be null, since its UserName is read here; the key is built once
            // from the values given now.
            _localKey = new AccessTokenKey(helixServerUrl, credentials.UserName);
        }

        public string Authentication { get; set; }
        public NetworkCredential Credentials { get; set; }
        public Uri HelixServerUrl { get; }

        public string GetAccessToken()
        {
            lock (Lock)
            {
                // A cached token is reused only while more than two minutes remain: with the
                // 60-minute default, a token fetched at minute 0 is reused until minute 58, when a
                // new login is made.
                if (GlobalTokenCache.TryGetValue(_localKey, out var token) &&
                    DateTimeOffset.Now.AddMinutes(2) < token.Expiry)
                {
                    return token.Value;
                }

                // Login runs while the lock is held, so concurrent callers, even for other keys,
                // wait for it; a failed login leaves the old cache entry as it was.
                var response = Login();
                GlobalTokenCache[_localKey] = response;
                return response.Value;
            }
        }

        public void Reset()
        {
            lock (Lock)
            {
                // Drops tokens for every server and user, not just this instance's key.
                GlobalTokenCache.Clear();
            }
        }

        private AccessToken Login()
        {
            // Blocks on the async login run as a thread-pool task, so the synchronous API returns
            // the finished token.
            return Task.Run(async () => { return await LoginAsync(); }).GetAwaiter().GetResult();
        }

        private async Task<AccessToken> LoginAsync()
        {
            try
            {
                object content;

                // The authString field is sent only when Authentication is non-empty.
                if (!String.IsNullOrEmpty(Authentication))
                {
                    content = new
                    {
                        username = Credentials.UserName,
                        password = Credentials.Password,
                        authString = Authentication
                    };
                }
                else
                {
                    content = new
                    {
                        username = Credentials.UserName,
                        password = Credentials.Password
                    };
                }

                var tokenResponse = await HelixServerUrl
                    .AppendPathSegment("api/jwt/login")
                    .WithHeader("Content-Type", "application/x-www-form-urlencoded")
                    .PostUrlEncodedAsync(content)
                    .ReceiveString()
                    .ConfigureAwait(false);

                var expirationTime = DateTimeOffset.Now.Add(AccessTokenLifetime);

                return new AccessToken(tokenResponse, expirationTime);
            }
            catch (Exception ex)
            {
                // Any failure, HTTP or otherwise, surfaces as AuthenticationException with the
                // cause kept as inner exception.
                throw new AuthenticationException(
                    "Failed to login to BMC Helix ITSM. " + ex.Message,
                    ex);
            }
        }
    }
}
