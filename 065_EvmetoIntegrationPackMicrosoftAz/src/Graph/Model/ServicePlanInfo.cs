/*
 * Maps one Graph service plan entry; the servicePlanId JSON field lands in Id, while name,
 * provisioning status and appliesTo keep their own names.
 */
using System;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class ServicePlanInfo
    {
        [JsonProperty("servicePlanId")]
        public Guid Id { get; set; }

        [JsonProperty("servicePlanName")]
        public string ServicePlanName { get; set; }

        [JsonProperty("provisioningStatus")]
        public string ProvisioningStatus { get; set; }

        [JsonProperty("appliesTo")]
        public string AppliesTo { get; set; }
    }
}
