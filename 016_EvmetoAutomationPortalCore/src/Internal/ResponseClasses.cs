/*
 * Envelopes deserialized from service replies: a page of items with its paging details, and a
 * single resource with a success flag. A KeyValuePair deconstructor lets foreach unpack entries
 * into key and value, as WithListOptions does with Filters.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Internal
{
    internal static class Deconstructors
    {
        public static void Deconstruct<T1, T2>(this KeyValuePair<T1, T2> tuple, out T1 key, out T2 value)
        {
            key = tuple.Key;
            value = tuple.Value;
        }
    }

    [Serializable]
    public sealed class ListResponse<TResource>
    {
        /// <summary>
        /// Backing field for Items, filled lazily by its getter.
        /// </summary>
        private List<TResource> _items;

        /// <summary>
        /// FirstId and LastId are nullable, so they stay null when the JSON omits them or sends
        /// null.
        /// </summary>
        [JsonProperty("firstId")]
        public int? FirstId { get; set; }

        [JsonProperty("hasNext")]
        public bool HasNext { get; set; }

        [JsonProperty("hasPrevious")]
        public bool HasPrevious { get; set; }

        [JsonProperty("itemCount")]
        public int ItemCount { get; set; }

        [JsonProperty("items")]
        public List<TResource> Items
        {
            // Items is never null on read. A reply without an items field gives an empty list.
            get => _items ?? (_items = new List<TResource>());
            set => _items = value;
        }

        [JsonProperty("lastId")]
        public int? LastId { get; set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; set; }
    }

    [Serializable]
    public sealed class GetResponse<TResource>
    {
        [JsonProperty("resource")]
        public TResource Resource { get; set; }


        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
