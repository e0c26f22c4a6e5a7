using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// Response of search/jql, paged by token: the next request passes NextPageToken until IsLast.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class GetIssuesResponse
    {
        private List<IssueResponse> _issues;

        [JsonProperty("isLast")]
        public bool IsLast { get; set; }

        [JsonProperty("nextPageToken")]
        public string NextPageToken { get; set; }

        [JsonProperty("issues")]
        public List<IssueResponse> Issues
        {
            get { return _issues ?? (_issues = new List<IssueResponse>()); }
            set { _issues = value; }
        }
    }
}
