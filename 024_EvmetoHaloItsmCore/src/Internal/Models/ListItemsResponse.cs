/*
 * Holds a list of items with their record count and no base class; reading Items returns an empty
 * list, never null, when none was set.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    internal sealed class ListItemsResponse
    {
        [JsonPropertyName("items")]
        private List<Item> _items;

        /// <summary>
        /// Count of items included in this response
        /// </summary>
        [JsonPropertyName("record_count")]
        public int Count { get; set; }

        public List<Item> Items { get => _items ?? new List<Item>(); set => _items = value; }
    }
}
