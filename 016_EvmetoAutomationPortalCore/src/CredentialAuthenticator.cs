/*
 * Gets an access token with a username and password through MSAL public clients. Authenticate
 * waits on an async path that holds a shared semaphore, reuses or builds one client per client ID,
 * and asks for the app's own user_impersonation scope.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EnsureThat;
using Microsoft.Identity.Client;
using Nito.AsyncEx;

namespace Evmeto.AutomationPortal.Core
{
    public class CredentialAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Static and shared by all instances, with one permit, so token requests and access to the
        /// Dictionary below run one at a time.
        /// </summary>
        private static readonly SemaphoreSlim Lock = new SemaphoreSlim(1, 1);
        private static readonly Dictionary<string, IPublicClientApplication> Clients = new Dictionary<string, IPublicClientApplication>();
        private readonly AutomationPortalSettings _settings;

        public CredentialAuthenticator(AutomationPortalSettings settings)
        {
            _settings = Ensure.Any.IsNotNull(settings, nameof(settings));
        }

        public string Authenticate()
        {
            // AsyncContext.Run runs the async work on a single-threaded context and waits for it
            // to finish.
            return AsyncContext.Run(async () => { return await AuthenticateAsync(); });
        }

        private async Task<string> AuthenticateAsync()
        {
            await Lock.WaitAsync();
            try
            {
                var pca = GetClient();
                var user = _settings.Credentials.UserName;
                var pwd = _settings.Credentials.Password;
                List<string> scopes = new List<string> { $"api://{_settings.ClientId}/user_impersonation" };
                AuthenticationResult result = await pca.AcquireTokenByUsernamePassword(scopes, user, pwd).ExecuteAsync().ConfigureAwait(false);
                return result.AccessToken;
            }
            finally
            {
                // Released in finally, so a failed token request does not block later callers.
                Lock.Release();
            }
        }

        private IPublicClientApplication GetClient()
        {
            // The cache is keyed by client ID alone, so the tenant used is the one given by the
            // first instance with that ID.
            if (Clients.TryGetValue(_settings.ClientId, out var client))
            {
                return client;
            }

            var authority = new System.Uri("https://login.microsoftonline.com/" + _settings.TenantId);
            client = PublicClientApplicationBuilder.Create(_settings.ClientId)
                .WithAuthority(authority)
                .Build();
            Clients.Add(_settings.ClientId, client);
            return client;
        }
    }
}
