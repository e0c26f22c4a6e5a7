using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the <see cref="JiraOnlineApi.GetIssueTypesAsync"/> API
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public sealed class GetIssueTypesResponse
    {
        private List<IssueType> _issueTypes;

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
        /// Total results that matched
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// Issue types
        /// </summary>
        [JsonProperty("issueTypes")]
        public List<IssueType> IssueTypes
        {
            get { return _issueTypes ?? (_issueTypes = new List<IssueType>()); }
            set { _issueTypes = value; }
        }
    }
}
