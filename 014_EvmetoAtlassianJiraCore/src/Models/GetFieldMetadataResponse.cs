/*
 * Two JSON response shapes for field metadata: one maps each property of a "fields" object to an
 * EditFieldMetadata, the other lists CreateFieldMetadata alongside the paging values maxResults,
 * startAt and total. Each collection getter creates an empty instance on first read, so callers
 * can iterate without checking for null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    internal sealed class GetEditIssueMetadataResponse
    {
        private Dictionary<string, EditFieldMetadata> _fields;

        [JsonProperty("fields")]
        public Dictionary<string, EditFieldMetadata> Fields
        {
            get { return _fields ?? (_fields = new Dictionary<string, EditFieldMetadata>()); }
            set { _fields = value; }
        }
    }

    /// <summary>
    /// Response to the <see cref="JiraOnlineApi.GetIssueOperationMetadataAsync"/> API
    /// </summary>
    internal sealed class GetFieldCreateMetadataResponse
    {
        private List<CreateFieldMetadata> _fields;

        /// <summary>
        /// Fields
        /// </summary>
        [JsonProperty("fields")]
        public List<CreateFieldMetadata> Fields
        {
            // A missing "fields" entry or a null assignment gives an empty list here, not null.
            get { return _fields ?? (_fields = new List<CreateFieldMetadata>()); }
            set { _fields = value; }
        }

        /// <summary>
        /// Max results
        /// </summary>
        [JsonProperty("maxResults")]
        public int MaxResults { get; set; }

        /// <summary>
        /// Start at
        /// </summary>
        [JsonProperty("startAt")]
        public int? StartAt { get; set; }

        /// <summary>
        /// Total results
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }
    }
}
