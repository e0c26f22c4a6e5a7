using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// What TransitionIssue sends: the transition, the field values set with it and an optional comment.
    /// </summary>
    [System.Serializable]
    public sealed class TransitionIssueRequest
    {
        public int TransitionId { get; set; }

        public IDictionary<string, object> Values { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The role that may see the comment; null for everyone.
        /// </summary>
        public string Visibility { get; set; }
    }
}
