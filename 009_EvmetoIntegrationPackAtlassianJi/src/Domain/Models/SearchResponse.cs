/*
 * Maps one page of a paged JSON listing of any resource type: its position, its page size, the
 * total count, a last-page flag and the items themselves.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class SearchResponse<TResource>
    {
        private List<TResource> _values;

        [JsonProperty("maxResults")]
        public int MaxResults { get; set; }

        [JsonProperty("startAt")]
        public int StartAt { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("isLast")]
        public bool IsLast { get; set; }

        [JsonProperty("values")]
        public List<TResource> Values
        {
            // Values is built on first read, so a page without a values array still gives an empty
            // list.
            get => _values ?? (_values = new List<TResource>());
            set => _values = value;
        }
    }
}
