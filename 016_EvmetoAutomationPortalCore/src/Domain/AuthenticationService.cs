using EnsureThat;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// Provides authentication for the Automation Portal API.
    /// This class implements the singleton pattern.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        // Member variables
        private static readonly List<AuthenticationService> Instances = new List<AuthenticationService>();
        /// <summary>
        /// Guards Instances. Lookup and add both happen under this lock, so two threads asking for
        /// the same credentials get the same instance.
        /// </summary>
        private static readonly object InstanceAccess = new object();
        private readonly string _tenantId;
        private readonly string _clientId;
        private readonly string _username;
        private readonly string _password;
        private readonly String _clientSecret;
        private readonly IPublicClientApplication _identityClient;
        private readonly IConfidentialClientApplication _identityConfidentialClient;
        private readonly List<string> _accessScopes;

        /// <summary>
        /// Constructor using an user name and a password.
        /// </summary>
        /// <param name="tenantId">The ID or name of the tenant containing the portal.</param>
        /// <param name="clientId">The ID or name of the client containing the portal.</param>
        /// <param name="username">The user name.</param>
        /// <param name="password">The password.</param>
        private AuthenticationService(string tenantId, string clientId, string username, string password)
        {           
            // Check for errors
            EnsureArg.IsNotNullOrEmpty(tenantId, nameof(tenantId));
            EnsureArg.IsNotNullOrEmpty(clientId, nameof(clientId));
            EnsureArg.IsNotNullOrEmpty(username, nameof(username));
            EnsureArg.IsNotNullOrEmpty(password, nameof(password));

            // Sets the member variables
            _tenantId = tenantId;
            // Only the public client is built here. _identityConfidentialClient stays null, and
            // that null is what sends Authenticate down the username/password path.
            _clientId = clientId;
            _username = username;
            _password = password;

            // Creates the identity client
            _identityClient = PublicClientApplicationBuilder
                .Create(clientId)
                .WithAuthority(new Uri($"https://login.microsoftonline.com/{tenantId}"), true)
                .Build();

            // Create access scopes
            _accessScopes = new List<string> { $"api://{clientId}/user_impersonation" };
        }

        /// <summary>
        /// Constructor using a client secret.
        /// </summary>
        /// <param name="tenantId">The ID or name of the tenant containing the portal.</param>
        /// <param name="clientId">The ID or name of the client containing the portal.</param>
        /// <param name="clientSecret">The secret of the client.</param>
        private AuthenticationService(string tenantId, string clientId, string clientSecret)
        {
            // Check for errors
            EnsureArg.IsNotNullOrEmpty(tenantId, nameof(tenantId));
            EnsureArg.IsNotNullOrEmpty(clientId, nameof(clientId));
            EnsureArg.IsNotNullOrEmpty(clientSecret, nameof(clientSecret));

            // Sets the member variables
            _tenantId = tenantId;
            // A non-null _identityConfidentialClient makes Authenticate use client credentials.
            // App-only tokens ask for the .default scope, not a named one.
            _clientId = clientId;
            _clientSecret = clientSecret;

            // Creates the identity client
            _identityConfidentialClient = ConfidentialClientApplicationBuilder
                .Create(clientId)
                .WithAuthority(new Uri($"https://login.microsoftonline.com/{tenantId}"), true)
                .WithClientSecret(_clientSecret)
                .Build();

            // Create access scopes
            _accessScopes = new List<string> { $"api://{clientId}/.default" };
        }

        /// <summary>
        /// Gets or creates an instance of the Authentication Service class using an user name and a password.
        /// </summary>
        /// <param name="tenantId">The ID or name of the tenant containing the portal.</param>
        /// <param name="clientId">The ID or name of the client containing the portal.</param>
        /// <param name="username">The user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>An instance of <see cref="AuthenticationService"/></returns>
        public static AuthenticationService GetInstance(string tenantId, string clientId, string username, string password)
        {            
            // Username and password are checked only by the constructor, which runs only when no
            // cached instance matches.
            EnsureArg.IsNotNullOrEmpty(tenantId, nameof(tenantId));
            EnsureArg.IsNotNullOrEmpty(clientId, nameof(clientId));

            // Tenant, client and username match ignoring case; the password matches ordinally.
            // Secret-based instances hold a null username and password, so the ?? false stops them
            // from ever being returned here.
            lock (InstanceAccess)
            {
                // Is there an existing instance of the AuthenticationService class available?
                var Instance = Instances.FirstOrDefault(
                    i =>
                        i._tenantId.Equals(tenantId, StringComparison.OrdinalIgnoreCase) &&
                        i._clientId.Equals(clientId, StringComparison.OrdinalIgnoreCase) &&
                        (i._username?.Equals(username, StringComparison.OrdinalIgnoreCase) ?? false) &&
                        (i._password?.Equals(password, StringComparison.Ordinal) ?? false));

                // Create a new instance of the service class if not
                if (Instance == null)
                {
                    Instance = new AuthenticationService(tenantId, clientId, username, password);
                    // Instances are never removed, so each distinct credential set keeps its
                    // identity client and its token cache for the life of the process.
                    Instances.Add(Instance);
                }
                return Instance;
            }
        }

        /// <summary>
        /// Gets or creates an instance of the Authentication Service class using a client secret.
        /// </summary>
        /// <param name="tenantId">The ID or name of the tenant containing the portal.</param>
        /// <param name="clientId">The ID or name of the client containing the portal.</param>
        /// <param name="clientSecret">The secret of the client.</param>
        /// <returns>An instance of <see cref="AuthenticationService"/>.</returns>
        public static AuthenticationService GetInstance(string tenantId, string clientId, string clientSecret)
        {
            EnsureArg.IsNotNullOrEmpty(tenantId, nameof(tenantId));
            EnsureArg.IsNotNullOrEmpty(clientId, nameof(clientId));
            // The secret matches ordinally. Username/password instances hold a null secret, so
            // they never match this lookup.
            lock (InstanceAccess)
            {
                var Instance = Instances.FirstOrDefault(
                    i =>
                        i._tenantId.Equals(tenantId, StringComparison.OrdinalIgnoreCase) &&
                        i._clientId.Equals(clientId, StringComparison.OrdinalIgnoreCase) &&
                        (i._clientSecret?.Equals(clientSecret, StringComparison.Ordinal) ?? false));
                if (Instance == null)
                {
                    Instance = new AuthenticationService(tenantId, clientId, clientSecret);
                    Instances.Add(Instance);
                }
                return Instance;
            }
        }

        /// <summary>
        /// Gets an access token using the credentials of the service instance.
        /// For performance reasons, access tokens are cached.
        /// </summary>
        /// <returns>An access token to be used in API calls.</returns>
        public string Authenticate()
        {
            // Blocks the calling thread on MSAL's async calls until a token or an error arrives.
            try
            {
                // Use the client secrets credentials, if the client secret was provided
                if (_identityConfidentialClient != null)
                {
                    // No account lookup is needed for client credentials. MSAL returns its cached
                    // app token while it is still valid.
                    return _identityConfidentialClient.AcquireTokenForClient(_accessScopes)
                        .ExecuteAsync()
                        .GetAwaiter()
                        .GetResult()
                        .AccessToken;
                }
                // Check the cache of access tokens
                var account = GetCachedUserAccount();
                // With a cached account, the token is renewed silently from MSAL's cache. When
                // no cached account exists, or silent renewal needs a new sign-in, the username
                // and password are sent again.
                AuthenticationResult result = null;
                if (account != null)
                {
                    try
                    {
                        result = _identityClient.AcquireTokenSilent(_accessScopes, account).ExecuteAsync()
                            .GetAwaiter()
                            .GetResult();
                    }
                    catch (MsalUiRequiredException)
                    {
                        result = null;
                    }
                }
                if (result == null)
                {
                    result = _identityClient.AcquireTokenByUsernamePassword(_accessScopes, _username, _password).ExecuteAsync()
                        .GetAwaiter()
                        .GetResult();
                }
                return result.AccessToken;
            }
            // Catch errors
            catch (MsalClientException ex)
            {
                // Only MSAL client and service errors are wrapped. Any other exception reaches the
                // caller as thrown.
                throw new AutomationPortalAuthenticationException(ex.Message, ex);
            }
            catch (MsalServiceException ex)
            {
                throw new AutomationPortalAuthenticationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the cached user account used for authentication.
        /// </summary>
        private IAccount GetCachedUserAccount()
        {
            // Returns the cached account whose username equals _username ignoring case, or null if
            // there is none, e.g. before the first sign-in.
            return _identityClient.GetAccountsAsync()
                .GetAwaiter()
                .GetResult()
                .FirstOrDefault(
                    account => account.Username.Equals(_username, StringComparison.OrdinalIgnoreCase)
                );
        }

        /// <summary>
        /// Gets a property indicating if there is a cached account.
        /// </summary>
        public bool HasCachedUserAccount => GetCachedUserAccount() != null;
    }
}
