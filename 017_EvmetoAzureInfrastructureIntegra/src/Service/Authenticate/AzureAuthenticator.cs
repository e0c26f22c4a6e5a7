/*
 * Produces an IAzure client for the configured subscription through the shared login flow in
 * AuthenticatorBase.
 */
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Microsoft.Azure.Management.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Authentication;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Authenticate
{
    public class AzureAuthenticator : AuthenticatorBase
    {
        /// <summary>
        /// Private, so an instance exists only inside the static Authenticate method.
        /// </summary>
        private AzureAuthenticator(AzureServiceConfig config) : base(config)
        {
        }

        public static IAzure Authenticate(AzureServiceConfig config)
        {
            var azure = new AzureAuthenticator(config);
            // The cast matches the override below, which returns the IAzure that WithSubscription
            // builds.
            return (IAzure)azure.Authenticate();
        }

        protected override object Authenticate(AzureCredentials cred, string subscriptionId)
        {
            // Sets basic HTTP logging before authenticating and binds the subscription last.
            return Microsoft.Azure.Management.Fluent.Azure.Configure()
                .WithLogLevel(Microsoft.Azure.Management.ResourceManager.Fluent.Core.HttpLoggingDelegatingHandler.Level.Basic)
                .Authenticate(cred)
                .WithSubscription(subscriptionId);
        }
    }

}
