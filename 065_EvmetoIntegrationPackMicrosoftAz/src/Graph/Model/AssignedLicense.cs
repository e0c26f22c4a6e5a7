/*
 * Holds one license assignment from Graph JSON: the SKU Guid and the Guids of disabled plans, a
 * list that starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class AssignedLicense
    {
        public AssignedLicense()
        {
            DisabledPlans = new List<Guid>();
        }

        [JsonProperty("disabledPlans")]
        public IEnumerable<Guid> DisabledPlans { get; set; }

        [JsonProperty("skuId")]
        public Guid SkuId { get; set; }
    }
}
