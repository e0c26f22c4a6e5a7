/*
 * Adds an OAuth access token to each outgoing request for the cloud service, getting it through a
 * refresh-token grant against the configured authorization URL. Authenticate(request) looks in a
 * process-wide cache keyed by the options. When the entry is missing or expired, it refreshes the
 * entry under a write lock, then sets the Authorization header to the cached value. The refresh
 * runs the async HTTP call synchronously and turns HTTP or JSON failures into access-token
 * exceptions.
 */
namespace Evmeto.ServiceDeskPlus
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Newtonsoft.Json;

    using EnsureThat;
    using Exceptions;
    using Flurl;
    using Flurl.Http;
    using Flurl.Http.Content;
    using Interfaces;

    public sealed class CloudAuthenticator : IAuthenticator
    {
        private readonly ServiceDeskPlusCloudOptions _connectionInfo;

        /// <summary>
        /// Lock and cache are static, so instances built per record share tokens; each token is
        /// kept under the options it was issued for, so other options never get it.
        /// </summary>
        private static readonly System.Threading.ReaderWriterLockSlim Lock = new System.Threading.ReaderWriterLockSlim();
        private static readonly Dictionary<string, (DateTimeOffset Expiration, string AccessToken)> Tokens =
            new Dictionary<string, (DateTimeOffset Expiration, string AccessToken)>();
        /// <summary>
        /// The six option values joined by newlines, naming this instance's slot in the shared
        /// cache; instances built from options with equal values share one token.
        /// </summary>
        private readonly string _cacheKey;

        public CloudAuthenticator(ServiceDeskPlusCloudOptions connectionInfo)
        {
            _connectionInfo = Ensure.Any.IsNotNull(connectionInfo, nameof(connectionInfo));
            // The key is fixed here, while RefreshAccessTokenAsync reads _connectionInfo afresh
            // each time it runs.
            _cacheKey = string.Join("\n", connectionInfo.AuthorizationUrl, connectionInfo.ClientId,
                connectionInfo.ClientSecret, connectionInfo.RefreshToken, connectionInfo.Scope, connectionInfo.RedirectUri);
        }

        public IFlurlRequest Authenticate(IFlurlRequest request)
        {
            var token = Authenticate();
            return request.WithHeader("Authorization", token);
        }

        private string Authenticate()
        {
            // Only one thread at a time can hold the upgradeable read lock, so the check and
            // refresh run for one caller at a time. A caller that waited then finds the fresh
            // token and does not refresh again.
            Lock.EnterUpgradeableReadLock();

            try
            {
                // Refresh the access token if the current token has not been generated or has expired
                if (!Tokens.TryGetValue(_cacheKey, out var cached) || DateTimeOffset.UtcNow >= cached.Expiration)
                {
                    Lock.EnterWriteLock();
                    try
                    {
                        // If the refresh throws, the old entry stays in place and the next call
                        // tries again. Assigning cached as well makes the new token the one
                        // returned below.
                        Tokens[_cacheKey] = cached = RefreshAccessToken();
                    }
                    finally
                    {
                        Lock.ExitWriteLock();
                    }
                }

                return cached.AccessToken;
            }
            finally
            {
                Lock.ExitUpgradeableReadLock();
            }
        }

        private (DateTimeOffset, string) RefreshAccessToken()
        {
            // Task.Run moves the async call onto the thread pool, so blocking on it here does not
            // wait on a captured synchronization context.
            return Task.Run(async () => await RefreshAccessTokenAsync()).GetAwaiter().GetResult();
        }

        private async Task<(DateTimeOffset, string)> RefreshAccessTokenAsync()
        {
            try
            {
                var form = new
                {
                    client_id = _connectionInfo.ClientId,
                    client_secret = _connectionInfo.ClientSecret,
                    refresh_token = _connectionInfo.RefreshToken,
                    redirect_uri = _connectionInfo.RedirectUri,
                    scope = _connectionInfo.Scope,
                    grant_type = "refresh_token"
                };

                dynamic response = await _connectionInfo.AuthorizationUrl
                    .AppendPathSegment("oauth/v2/token")
                    .PostUrlEncodedAsync(form)
                    .ReceiveJson()
                    .ConfigureAwait(false);

                long expiresInSeconds = response.expires_in;

                // expires_in is in seconds, so 3600 sets expiry one hour from now. The cache
                // compares this with UtcNow, and DateTimeOffset compares by instant, whatever the
                // offset.
                var expiration = DateTimeOffset.Now.AddSeconds(expiresInSeconds);

                string accessToken = response.access_token;

                // The scheme prefix is stored with the token, so the cached string is the whole
                // Authorization header value.
                return (expiration, "Zoho-oauthtoken " + accessToken);
            }
            catch (FlurlHttpException ex)
            {
                // Both catch blocks keep only the message of the original error.
                throw ExceptionFactory.AccessTokenException(ex.Message);
            }
            catch (JsonException ex)
            {
                throw ExceptionFactory.AccessTokenException(ex.Message);
            }
        }
    }
}
