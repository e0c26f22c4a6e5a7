using System;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Model representing an issue comment
    /// </summary>
#endif
    [JsonObject(MemberSerialization.OptIn)]
    [System.Serializable]
    [OutputObject]
    public sealed class IssueComment : JiraResource
    {
        /// <summary>
        /// The comment author
        /// </summary>
        [JsonProperty("author")]
        [OutputProperty(Description = "The author of the comment.")]
        public Author Author { get; set; }

        /// <summary>
        /// Comment body
        /// </summary>
        [JsonProperty("body")]
        public object Comment { get; set; }

        /// <summary>
        /// Timestamp of the comment's creation
        /// </summary>
        [JsonProperty("created")]
        [OutputProperty(Description = "The date and time when the comment was created.")]
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Returns the rendered body of the comment.
        /// </summary>
        [JsonProperty("renderedBody")]
        [OutputProperty(Description = "The rendered body of the comment.")]
        public string RenderedBody { get; set; }

        /// <summary>
        /// Returns the author of the comment when the comment was last updated. If the comment hasn't been updated, this is the same user as Author.
        /// </summary>
        [JsonProperty("updateAuthor")]
        [OutputProperty(Description = "The user who last updated the comment.")]
        public Author UpdateAuthor { get; set; }

        /// <summary>
        /// Timestamp of the comment's last updated
        /// </summary>
        [JsonProperty("updated")]
        [OutputProperty(Description = "The date and time when the comment was last updated.")]
        public DateTimeOffset? Updated { get; set; }

        /// <summary>
        /// When restricted, is the role that can see the comment.
        /// </summary>
        [JsonProperty("visibility")]
        [OutputProperty(Description = "The role that the comment is visible to.")]
        public Visibility Visibility { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return RenderedBody;
        }
    }
}
