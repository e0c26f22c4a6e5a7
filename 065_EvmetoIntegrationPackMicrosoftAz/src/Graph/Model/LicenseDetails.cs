/*
 * One license assigned to a user, as listed by the licenseDetails endpoint: its SKU id and part
 * number and the service plans it includes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class LicenseDetails
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("skuId")]
        public Guid SkuId { get; set; }

        [JsonProperty("servicePlans")]
        public IEnumerable<ServicePlanInfo> ServicePlans { get; set; }

        [JsonProperty("skuPartNumber")]
        public string SkuPartNumber { get; set; }
    }
}
