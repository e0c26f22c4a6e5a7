using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    /// <summary>
    /// Process-wide cache of access tokens, one for each server, client id and secret.
    /// </summary>
    public sealed class SessionManager
    {
        private readonly Dictionary<string, AccessToken> _tokens = new Dictionary<string, AccessToken>();

        public static SessionManager Instance { get; } = new SessionManager();

        /// <summary>
        /// Null when no token is held for the config, or when it was issued more than the session
        /// timeout ago.
        /// </summary>
        public AccessToken GetAccessToken(SalesforceServiceConfig config)
        {
            lock (_tokens)
            {
                return _tokens.TryGetValue(Key(config), out var token)
                       && token.IssuedAt.AddMinutes(config.SessionTimeoutMinutes) > DateTime.UtcNow
                    ? token
                    : null;
            }
        }

        /// <summary>
        /// A null token forgets the one held, e.g. after the server refused it.
        /// </summary>
        public void SetAccessToken(SalesforceServiceConfig config, AccessToken token)
        {
            lock (_tokens)
            {
                if (token == null) _tokens.Remove(Key(config));
                else _tokens[Key(config)] = token;
            }
        }

        private static string Key(SalesforceServiceConfig config)
        {
            return string.Join("\n", config.ServerUrl, config.ClientId, config.ClientSecret);
        }
    }
}
