/*
 * Adds a service list to ListResponseBase's shared fields; reading Services returns an empty list,
 * never null, when unset.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class ListServicesResponse : ListResponseBase
    {
        [JsonPropertyName("services")]
        private List<Service> _services;
        public List<Service> Services { get => _services ?? new List<Service>(); set => _services = value; }
    }
}
