using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    /// <summary>
    /// Alert note content model
    /// </summary>
    public class AlertNoteContent
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }
    }

    /// <summary>
    /// Page request information
    /// </summary>
    public class PageRequestInfo
    {
        /// <summary>
        /// 0 means no limit; values below 0 are rejected by the query methods.
        /// </summary>
        public int Limit { get; set; } = 0;
        /// <summary>
        /// Default page size when a caller uses the overloads without paging info.
        /// </summary>
        public int PageSize { get; set; } = 1000;
    }

    /// <summary>
    /// Paginated response information
    /// </summary>
    public class PageResponseInfo
    {
        [JsonPropertyName("page")] 
        public int Page { get; set; }

        [JsonPropertyName("pageSize")] 
        public int PageSize { get; set; }

        [JsonPropertyName("totalCount")] 
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// Datamodel for executing actions on multiple items at once
    /// </summary>
    public class IdList
    {
        /// <summary>
        /// Serialized as "uuids", the field name the bulk alert actions read.
        /// </summary>
        [JsonPropertyName("uuids")]
        public IList<string> Ids { get; set; }
    }
}
