using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// Response of issue/{id}/comment.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class GetIssueCommentsResponse
    {
        private List<IssueComment> _comments;

        /// <summary>
        /// Zero when the JSON leaves "total" out.
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("comments")]
        public List<IssueComment> Comments
        {
            // Never null on read: an absent or null "comments" yields an empty list.
            get { return _comments ?? (_comments = new List<IssueComment>()); }
            set { _comments = value; }
        }
    }
}
