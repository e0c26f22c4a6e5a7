/*
 * Models one page of field creation metadata: the list of field entries plus the paging values
 * maxResults, startAt and total read from the same JSON object.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    public sealed class GetCreateIssueMetadataResponse
    {
        private List<FieldCreateMetadata> _fields;

        /// <summary>
        /// Gets or sets a list of field metadata.
        /// </summary>
        [JsonProperty("fields")]
        public List<FieldCreateMetadata> Fields
        {
            // Created on first read, so an absent "fields" array still gives an empty list.
            get { return _fields ?? (_fields = new List<FieldCreateMetadata>()); }
            set { _fields = value; }
        }

        [JsonProperty("maxResults")]
        public int MaxResults { get; set; }

        /// <summary>
        /// Nullable, so a response without "startAt" stays null and is not read as a page starting
        /// at 0.
        /// </summary>
        [JsonProperty("startAt")]
        public int? StartAt { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }
    }
}
