/*
 * Holds the subscription, tenant and client credential values that AzureService uses; an empty
 * SubscriptionId selects the default subscription.
 */
using System;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    [Serializable]
    public class AzureServiceConfig
    {
        public string SubscriptionId { get; set; }
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }
}
