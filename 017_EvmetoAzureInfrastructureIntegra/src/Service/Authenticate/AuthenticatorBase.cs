/*
 * Runs the shared login flow for the authenticators. It builds service principal credentials for
 * the global cloud from Config and hands them, with the subscription ID, to the subclass override,
 * which returns the client. If that call fails because a Newtonsoft.Json assembly file can't be
 * found, it retries once with AssemblyResolver.Resolve hooked to the app domain's resolve event.
 */
using System;
using System.IO;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Authentication;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Authenticate
{
    public abstract class AuthenticatorBase
    {
        public AzureServiceConfig Config { get; set; }

        /// <summary>
        /// Subclasses build their client here, and callers cast the returned object to the client
        /// type they expect.
        /// </summary>
        protected abstract object Authenticate(AzureCredentials cred, string subscriptionId);

        protected AuthenticatorBase(AzureServiceConfig config)
        {
            Config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public object Authenticate()
        {
            var cred =
                SdkContext.AzureCredentialsFactory.FromServicePrincipal(Config.ClientId, Config.ClientSecret,
                    Config.TenantId,
                    AzureEnvironment.AzureGlobalCloud);

            try
            {
                return Authenticate(cred, Config.SubscriptionId);
            }
            catch (FileNotFoundException exception)
            {
                if (!exception.FileName.StartsWith("Newtonsoft.Json", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw;
                }

                // The handler is added only for the retry and removed in finally, so it doesn't
                // stay registered even if the retry throws.
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.Resolve;
                try
                {
                    return Authenticate(cred, Config.SubscriptionId);
                }
                finally
                {
                    AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver.Resolve;
                }
            }

        }
    }
}
