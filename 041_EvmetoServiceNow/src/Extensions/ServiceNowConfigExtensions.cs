/*
 * Checks a ServiceNow connection config and throws a ConnectionException naming the first problem
 * found. The URL must be present and valid. Then the first credential style present decides the
 * rules: a user name or password means basic authentication, otherwise an authorization URL means
 * OAuth. OAuth client or token values without that URL, or no credentials at all, are rejected.
 */
using System;
using Evmeto.ServiceNow.Domain;
using IntegrationLibraryServiceNowConfig = Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.ServiceNow.Extensions
{
    /// <summary>
    /// Validation extensions for Service Now Cmdlets
    /// </summary>
    public static class ServiceNowConfigExtensions
    {
        /// <summary>
        /// Validates the config for the Service Now Cmdlets' connection parameters
        /// </summary>
        /// <param name="config">The ServiceNow Config object</param>
        public static void Validate(this IntegrationLibraryServiceNowConfig config)
        {
            Exception OAuthAuthenticationException(string name)
                => new ConnectionException($"You must configure the {name} field when using OAuth authentication.");

            Exception BasicAuthenticationException(string name)
                => new ConnectionException($"You must configure the {name} field when using basic authentication.");

            Exception EmptyConnectionFieldException(string name)
                => new ConnectionException($"You must provide a value for the '{name}' connection field.");

            Exception InvalidUrlException(string name)
                => new ConnectionException($"You must provide a valid URL for the '{name}' connection field.");

            // Emptiness is checked first, so IsValidUri below only ever sees a non-empty URL.
            if (string.IsNullOrEmpty(config.ServiceNowUrl))
            {
                throw EmptyConnectionFieldException(nameof(config.ServiceNowUrl));
            }

            if (!config.ServiceNowUrl.IsValidUri())
            {
                throw InvalidUrlException(nameof(config.ServiceNowUrl));
            }

            // User name and password are checked before anything else, so once either is set the
            // OAuth fields are not examined, even when also filled in.
            if (!string.IsNullOrEmpty(config.UserName))
            {
                if (string.IsNullOrEmpty(config.Password))
                {
                    throw BasicAuthenticationException(nameof(config.Password));
                }
            }
            else if (!string.IsNullOrEmpty(config.Password))
            {
                // Reached only with an empty UserName and a set Password, so a password on its own
                // is reported as a missing UserName.
                if (string.IsNullOrEmpty(config.UserName))
                {
                    throw BasicAuthenticationException(nameof(config.UserName));
                }
            }
            else if (!string.IsNullOrEmpty(config.AuthorizationUrl))
            {
                // An authorization URL selects OAuth; it must be a valid URI and needs ClientId
                // and ClientSecret, while RefreshToken is not checked on this path.
                if (!config.AuthorizationUrl.IsValidUri())
                {
                    throw InvalidUrlException(nameof(config.AuthorizationUrl));
                }

                if (string.IsNullOrEmpty(config.ClientId))
                {
                    throw OAuthAuthenticationException(nameof(config.ClientId));
                }

                if (string.IsNullOrEmpty(config.ClientSecret))
                {
                    throw OAuthAuthenticationException(nameof(config.ClientSecret));
                }
            }
            else if (!string.IsNullOrEmpty(config.ClientId) ||
                !string.IsNullOrEmpty(config.ClientSecret) ||
                !string.IsNullOrEmpty(config.RefreshToken))
            {
                // Client or token values with no authorization URL are reported as a missing
                // AuthorizationUrl, e.g. when only RefreshToken is set.
                throw OAuthAuthenticationException(nameof(config.AuthorizationUrl));
            }
            else
            {
                // Reached when besides the URL none of user name, password, authorization URL,
                // client id, client secret or refresh token is set.
                throw new ConnectionException($"Unable to determine authentication method. Please provide username and password or OAuth credentials.");
            }
        }
    }
}
