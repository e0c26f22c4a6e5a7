using System;
using System.Collections.Generic;
using EnsureThat;
using Microsoft.Identity.Client;
using Nito.AsyncEx;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// Signs the application in to Entra ID with its client secret (client credentials) and asks for
    /// the portal API's .default scope.
    /// </summary>
    public sealed class ConfidentialAuthenticator : IAuthenticator
    {
        private readonly AutomationPortalSettings _settings;

        public ConfidentialAuthenticator(AutomationPortalSettings settings)
        {
            _settings = Ensure.Any.IsNotNull(settings, nameof(settings));
        }

        public string Authenticate()
        {
            try
            {
                // A new application object is built on every call, so nothing is cached between
                // calls here.
                var client = ConfidentialClientApplicationBuilder.Create(_settings.ClientId)
                    .WithAuthority(new Uri("https://login.microsoftonline.com/" + _settings.TenantId))
                    .WithClientSecret(_settings.ClientSecret)
                    .Build();
                // The scope is built from the client ID itself, so the portal API must be
                // registered under that same ID.
                var scopes = new List<string> { $"api://{_settings.ClientId}/.default" };
                // Blocks the caller until the token arrives.
                return AsyncContext.Run(() => client.AcquireTokenForClient(scopes).ExecuteAsync()).AccessToken;
            }
            catch (MsalException e)
            {
                // Only MSAL failures are wrapped, keeping MSAL's message; other exceptions pass
                // through unchanged.
                throw new AutomationPortalCoreException(e.Message, e);
            }
        }
    }
}
