/*
 * Paging data shared by list responses: the record count, which reads as 0 when absent, and the
 * page number and page size, which stay null when the JSON omits them.
 */
using System;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public class ListResponseBase
    {
        [JsonPropertyName("record_count")]
        public int Count { get; set; }

        [JsonPropertyName("page_no")]
        public Int32? Page { get; set; }

        [JsonPropertyName("page_size")]
        public Int32? PageSize { get; set; }
    }
}
