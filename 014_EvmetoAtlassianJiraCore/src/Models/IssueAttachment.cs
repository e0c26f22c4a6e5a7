using Newtonsoft.Json;
using System;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Object representing a file attached to a Jira issue
    /// </summary>
#endif
    [JsonObject(MemberSerialization.OptIn)]
    [System.Serializable]
    [OutputObject]
    public sealed class IssueAttachment : JiraResource
    {
        /// <summary>
        /// Author of the attachment
        /// </summary>
        [JsonProperty("author")]
        [OutputProperty(Description = "Details of the user who attached the file")]
        public AttachmentAuthor Author { get; set; }

        /// <summary>
        /// Attachment content
        /// </summary>
        [JsonProperty("content")]
        [OutputProperty(Description = "The URL of the attachment's content")]
        public string ContentUrl { get; set; }

        /// <summary>
        /// Created
        /// </summary>
        [JsonProperty("created")]
        [OutputProperty(Description = "The date and time on which the attachment was created")]
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Filename
        /// </summary>
        [JsonProperty("filename")]
        [OutputProperty(Description = "The name of the attached file")]
        public string Filename { get; set; }

        /// <summary>
        /// MIME type
        /// </summary>
        [JsonProperty("mimeType")]
        [OutputProperty(Description = "The MIME type of the attached file")]
        public string MimeType { get; set; }

        /// <summary>
        /// Size
        /// </summary>
        [JsonProperty("size")]
        [OutputProperty(Description = "The size of the attached file in bytes")]
        public int Size { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Filename;
        }
    }
}
