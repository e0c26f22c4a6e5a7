/*
 * Holds one page of an asset listing: assets, record count, and page number and size, the last two
 * null when absent. Reading Assets returns an empty list, never null, when unset.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    internal sealed class ListAssetsResponse
    {
        [JsonPropertyName("assets")]
        private List<Asset> _assets;

        /// <summary>
        /// Count of assets included in this response
        /// </summary>
        [JsonPropertyName("record_count")]
        public int Count { get; set; }

        public List<Asset> Assets { get => _assets ?? new List<Asset>(); set => _assets = value; }

        [JsonPropertyName("page_no")]
        public int? PageNum { get; set; }

        [JsonPropertyName("page_size")]
        public int? PageSize { get; set; }
    }
}
