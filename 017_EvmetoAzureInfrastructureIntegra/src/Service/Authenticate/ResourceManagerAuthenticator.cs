/*
 * Produces an IResourceManager client for the configured subscription, letting AuthenticatorBase
 * supply the credentials and its Newtonsoft.Json retry.
 */
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Authentication;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Authenticate
{
    public class ResourceManagerAuthenticator : AuthenticatorBase
    {
        /// <summary>
        /// Private constructor, so the static Authenticate method is the only way to create an
        /// instance.
        /// </summary>
        private ResourceManagerAuthenticator(AzureServiceConfig config) : base(config)
        {
            
        }

        public static IResourceManager Authenticate(AzureServiceConfig config)
        {
            var rm = new ResourceManagerAuthenticator(config);
            // The cast matches the override below, whose WithSubscription call yields the resource
            // manager client.
            return (IResourceManager)rm.Authenticate();
        }

        protected override object Authenticate(AzureCredentials cred, string subscriptionId)
        {
            // Applies basic HTTP logging, then the credentials, then the subscription the client
            // will act on.
            var client = ResourceManager.Configure()
                .WithLogLevel(Microsoft.Azure.Management.ResourceManager.Fluent.Core.HttpLoggingDelegatingHandler.Level.Basic)
                .Authenticate(cred)
                .WithSubscription(subscriptionId);

            return client;
        }
    }
}
