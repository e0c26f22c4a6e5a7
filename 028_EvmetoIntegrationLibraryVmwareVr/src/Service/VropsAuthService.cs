using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using System;
using System.Threading;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    /// <summary>
    /// Provides methods for authenticating and managing API tokens for Vmware vROPS
    /// using basic (username/password) auth.
    /// </summary>
    public class VropsAuthService : IVropsAuthService
    {
        /// <summary>
        /// Shared by every caller and assigned only once, by the first GetInstance call.
        /// </summary>
        private static TokenCache _tokenCache;
        private static ILogger _logger;
        private static readonly Lazy<VropsAuthService> LazyService = new(() => new VropsAuthService(), LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Written only under InitializeAccess. It is set last, after the logger and the token
        /// cache are assigned.
        /// </summary>
        private static bool _initialized = false;
        private static readonly object InitializeAccess = new object();

        private VropsAuthService() { }

        /// <summary>
        /// Retrieves the singleton instance of the VropsAuthService class using the specified logger.
        /// </summary>
        /// <remarks>This method initializes the singleton instance on first call and ignores subsequent
        /// logger arguments. The instance is thread-safe and uses lazy initialization. The logger cannot be null;
        /// attempting to initialize with a null logger will result in an exception.</remarks>
        /// <param name="logger">The logger used for logging operations within the VropsAuthService. Cannot be null.</param>
        /// <returns>The singleton instance of the VropsAuthService class.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the provided logger is null.</exception>
        public static VropsAuthService GetInstance(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger), "Logger cannot be null.");
            }

            // Serializes the first-call setup. Loggers passed on later calls are ignored.
            lock (InitializeAccess)
            {
                if (_initialized)
                    return Instance;

                _logger = logger;
                _tokenCache = new TokenCache(new VropsTokenService(_logger));
                _initialized = true;

                return Instance;
            }
        }

        /// <summary>
        /// Throws until GetInstance has run, so the Lazy instance is never created before the token
        /// cache exists.
        /// </summary>
        private static VropsAuthService Instance
        {
            get
            {
                if (!_initialized)
                {
                    throw new InvalidOperationException("VropsAuthService must be initialized before use.");
                }

                return LazyService.Value;
            }
        }

        /// <summary>
        /// Retrieves the authentication token for the specified vROPS service configuration.
        /// </summary>
        /// <remarks>The method ensures thread safety and returns a cached token if available and valid.
        /// If no valid token exists, a new token is acquired and returned.</remarks>
        /// <param name="config">The vROPS service configuration used to acquire or retrieve the authentication token. Must not be null.</param>
        /// <returns>A <see cref="VropsToken"/> representing the authentication token for the specified configuration.</returns>
        public VropsToken GetToken(VropsServiceConfiguration config)
        {
            // Calling this before GetInstance would reach a null _tokenCache, hence the explicit
            // check.
            if (!_initialized)
            {
                throw new InvalidOperationException("VropsAuthService must be initialized before use. Call GetInstance first.");
            }

            // Every configuration shares one cache, which keeps one token per server URL and
            // username.
            return _tokenCache.GetToken(config);
        }
    }
}
