using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using System;
using System.Collections.Concurrent;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    /// <summary>
    /// Represents an in-memory cache for storing and retrieving vROPS tokens, ensuring that expired tokens are
    /// automatically refreshed upon access. Effectively a per-service account token store.
    /// </summary>
    public class TokenCache
    {
        /// <summary>
        /// Keyed by host and username with ordinal comparison. The host is lowercased first, but
        /// usernames differing only in case get separate tokens.
        /// </summary>
        private readonly ConcurrentDictionary<string, VropsToken> _tokens = new(StringComparer.Ordinal);
        /// <summary>
        /// One lock object per key, so refreshing one account never blocks another. These lock
        /// objects are never removed.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _tokenLocks = new(StringComparer.Ordinal);
        private readonly IVropsTokenService _tokenService;

        /// <summary>
        /// Initializes a new instance of the TokenCache class using the specified vROPS token service.
        /// </summary>
        /// <param name="tokenService">The service used to acquire and manage vROPS authentication tokens. Cannot be null.</param>
        public TokenCache(IVropsTokenService tokenService)
        {
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
        }

        /// <summary>
        /// Retrieves a valid authentication token for the specified vROPS service configuration.
        /// </summary>
        /// <remarks>If the cached token is expired or missing, a new token is acquired and cached
        /// automatically. This method is thread-safe for concurrent access.</remarks>
        /// <param name="configuration">The configuration that defines the vROPS server and credentials used to acquire or validate the token. Cannot
        /// be null.</param>
        /// <returns>A <see cref="VropsToken"/> instance representing a valid authentication token for the specified
        /// configuration.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the <paramref name="configuration"/> parameter is null.</exception>
        public VropsToken GetToken(VropsServiceConfiguration configuration)
        {
            VropsServiceConfiguration.Validate(configuration);

            string cacheKey = BuildTokenCacheKey(configuration);
            var existingToken = GetCachedToken(cacheKey);
            // Lock-free fast path. Only missing or expired tokens take the lock.
            if (existingToken == null || existingToken.IsExpired)
            {
                var locker = _tokenLocks.GetOrAdd(cacheKey, _ => new object());

                lock (locker)
                {
                    // Another thread may have refreshed the token while this one waited, so check
                    // again to avoid a second acquisition.
                    existingToken = GetCachedToken(cacheKey);
                    if (existingToken == null || existingToken.IsExpired)
                    {
                        // Blocks on the async call while holding the lock, so other callers for
                        // the same key wait. If it throws, nothing is stored and the exception
                        // propagates.
                        existingToken = _tokenService.AcquireTokenAsync(configuration).GetAwaiter().GetResult();
                        _tokens[cacheKey] = existingToken; // Cache the new token
                    }
                }
            }

            return existingToken;
        }

        private static string BuildTokenCacheKey(VropsServiceConfiguration configuration)
        {
            // Key by host and identity. Avoid storing secrets in the key.
            var host = configuration.ServerUrl.Trim().TrimEnd('/').ToLowerInvariant();
            var identity = configuration.Username.Trim();

            return $"{host}|{identity}";
        }

        private VropsToken GetCachedToken(string key)
        {
            return _tokens.TryGetValue(key, out var token) ? token : null;
        }
    }
}
