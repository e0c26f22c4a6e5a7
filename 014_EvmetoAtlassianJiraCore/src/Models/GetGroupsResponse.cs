using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the <see cref="JiraOnlineApi.GetGroupsAsync"/> API
    /// </summary>
#endif
    internal sealed class GetGroupsResponse
    {
        private List<AtlassianGroup> _groups;

        /// <summary>
        /// Groups
        /// </summary>
        public List<AtlassianGroup> Groups
        {
            get { return _groups ?? (_groups = new List<AtlassianGroup>()); }
            set { _groups = value; }
        }

        /// <summary>
        /// Total results
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }
    }
}
