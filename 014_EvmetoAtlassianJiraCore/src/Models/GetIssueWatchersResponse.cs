using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the API <see cref="JiraOnlineApi.GetIssueWatchersAsync"/>
    /// </summary>
#endif
    public sealed class GetIssueWatchersResponse
    {
        private List<IssueWatcher> _watchers;

        /// <summary>
        /// Number of people watching the issue
        /// </summary>
        [JsonProperty("watchCount")]
        public int WatchCount { get; set; }

        /// <summary>
        /// Watchers
        /// </summary>
        public List<IssueWatcher> Watchers
        {
            get { return _watchers ?? (_watchers = new List<IssueWatcher>()); }
            set { _watchers = value; }
        }
    }
}
