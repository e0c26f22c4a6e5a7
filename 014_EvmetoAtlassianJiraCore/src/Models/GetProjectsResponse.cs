using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the <see cref="JiraOnlineApi.GetProjectsAsync"/> API
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public sealed class GetProjectsResponse
    {
        private List<JiraProject> _values;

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
        /// Returns if this resultset is the last page.
        /// </summary>
        [JsonProperty("isLast")]
        public bool IsLast { get; set; }

        /// <summary>
        /// Projects
        /// </summary>
        [JsonProperty("values")]
        public List<JiraProject> Projects
        {
            get { return _values ?? (_values = new List<JiraProject>()); }
            set { _values = value; }
        }
    }
}
