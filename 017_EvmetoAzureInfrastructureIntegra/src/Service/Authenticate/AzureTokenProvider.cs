/*
 * Gets an Azure AD access token for Resource Manager using the service principal's client ID and
 * secret. The authority is built from the login host and the tenant ID. The code blocks on the
 * asynchronous acquisition and turns a null result into an exception from ExceptionFactory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Authenticate
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class AzureTokenProvider
    {
        // gets the URL to perform the login
        private const string AzureLoginUrl = "https://login.microsoftonline.com";
        // URL to ask for authentication
        private const string AzureTokenUrl = "https://management.core.windows.net";

        // Logins and aquires a token from the AAD
        public static AuthenticationResult AcquireToken(AzureServiceConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // The authority is the login host, then a slash, then the tenant ID taken from the
            // config.
            var context = new AuthenticationContext(ContextUrl(config));
            var credential = new ClientCredential(config.ClientId, config.ClientSecret);

            // GetAwaiter().GetResult() blocks until the token arrives and rethrows any failure
            // directly instead of wrapping it in an AggregateException.
            var result = context.AcquireTokenAsync(AzureTokenUrl, credential).GetAwaiter().GetResult();

            if (result == null)
            {
                throw ExceptionFactory.AcquireTokenFailure(config.SubscriptionId, config.TenantId);
            }

            return result;
        }

        // creates the URL for authentication
        private static string ContextUrl(AzureServiceConfig config)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", AzureLoginUrl, config.TenantId);
        }
    }
}
