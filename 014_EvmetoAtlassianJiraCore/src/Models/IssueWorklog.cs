using System;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// A work log entry of an issue.
    /// </summary>
    [System.Serializable]
    [OutputObject]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueWorklog : JiraResource
    {
        [JsonProperty("issueId")]
        [OutputProperty(Description = "The ID of the issue the work log belongs to.")]
        public string IssueId { get; set; }

        [JsonProperty("author")]
        [OutputProperty(Description = "The author of the work log.")]
        public Author Author { get; set; }

        [JsonProperty("updateAuthor")]
        [OutputProperty(Description = "The user who last updated the work log.")]
        public Author UpdateAuthor { get; set; }

        /// <summary>
        /// Plain text in API version 2, a document in version 3.
        /// </summary>
        [JsonProperty("comment")]
        [OutputProperty(Description = "The comment of the work log.")]
        public object Comment { get; set; }

        /// <summary>
        /// Nullable, so a missing start time stays null instead of becoming the minimum date.
        /// </summary>
        [JsonProperty("started")]
        [OutputProperty(Description = "The date and time when the work started.")]
        public DateTimeOffset? Started { get; set; }

        [JsonProperty("updated")]
        [OutputProperty(Description = "The date and time when the work log was last updated.")]
        public DateTimeOffset? Updated { get; set; }

        /// <summary>
        /// TimeSpent is the display text and TimeSpentSeconds the number of seconds; for the 3h 20m
        /// example that is 12000.
        /// </summary>
        [JsonProperty("timeSpent")]
        [OutputProperty(Description = "The time spent, such as 3h 20m.")]
        public string TimeSpent { get; set; }

        /// <summary>
        /// Zero when the JSON leaves it out.
        /// </summary>
        [JsonProperty("timeSpentSeconds")]
        [OutputProperty(Description = "The time spent in seconds.")]
        public long TimeSpentSeconds { get; set; }

        [JsonProperty("visibility")]
        [OutputProperty(Description = "The role that the work log is visible to.")]
        public Visibility Visibility { get; set; }
    }
}
