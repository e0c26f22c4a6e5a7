using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for a paginated search
    /// </summary>
#endif
    public sealed class PaginatedSearchResponse<TResource>
    {
        private List<TResource> _values;

        /// <summary>
        /// Max results
        /// </summary>
        [JsonProperty("maxResults")]
        public int MaxResults { get; set; }

        /// <summary>
        /// Result starting on
        /// </summary>
        [JsonProperty("startAt")]
        public int StartAt { get; set; }

        /// <summary>
        /// Total results
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// If the search is the last. When <c>True</c>, there are no more pages to load.
        /// </summary>
        [JsonProperty("isLast")]
        public bool IsLast { get; set; }

        /// <summary>
        /// Search results
        /// </summary>
        [JsonProperty("values")]
        public List<TResource> Values
        {
            get { return _values ?? (_values = new List<TResource>()); }
            set { _values = value; }
        }
    }
}
