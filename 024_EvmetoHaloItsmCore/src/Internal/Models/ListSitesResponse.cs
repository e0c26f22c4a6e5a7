/*
 * Adds a site list to ListResponseBase's shared fields; reading Sites returns an empty list, never
 * null, when unset.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class ListSitesResponse : ListResponseBase
    {
        [JsonPropertyName("sites")]
        private List<Site> _sites;
        public List<Site> Sites { get => _sites ?? new List<Site>(); set => _sites = value; }
    }
}
