using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the API <see cref="JiraOnlineApi.GetIssueWorklogsAsync(string, int?, int?)"/>
    /// </summary>
#endif
    public sealed class GetIssueWorklogsResponse
    {
        private List<IssueWorklog> _values;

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
        /// Total results matching the request
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// Resulting worklogs
        /// </summary>
        [JsonProperty("worklogs")]
        public List<IssueWorklog> Values
        {
            get { return _values ?? (_values = new List<IssueWorklog>()); }
            set { _values = value; }
        }
    }
}
