using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Class representing a page of issue types.
    /// </summary>
    public sealed class GetCreateMetadataIssueTypesResponse
    {
        /// <summary>
        /// Paged by startAt, maxResults and total; the list reads as empty, never null.
        /// </summary>
        private List<IssueType> _issueTypes;

        [JsonProperty("maxResults")]
        public int MaxResults { get; set; }

        /// <summary>
        /// Not nullable: a missing "startAt" reads as 0.
        /// </summary>
        [JsonProperty("startAt")]
        public int StartAt { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// Gets or sets a list of issue types.
        /// </summary>
        [JsonProperty("issueTypes")]
        public List<IssueType> IssueTypes
        {
            get { return _issueTypes ?? (_issueTypes = new List<IssueType>()); }
            set { _issueTypes = value; }
        }
    }
}
