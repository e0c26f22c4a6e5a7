/*
 * Body of the assignLicense call: licenses to add under addLicenses and SKU ids to remove under
 * removeLicenses; one list is usually left null.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Request
{
    public class AssignUserLicenseRequest
    {
        [JsonProperty("addLicenses")]
        public IEnumerable<AssignedLicense> AssignedLicenses { get; set; }

        [JsonProperty("removeLicenses")]
        public IEnumerable<Guid> RemoveLicenses { get; set; }
    }
}
