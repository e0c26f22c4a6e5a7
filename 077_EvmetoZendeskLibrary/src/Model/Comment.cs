using System;
using System.Collections.Generic;

using Evmeto.Zendesk.Library.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.Zendesk.Library.Model
{
    /// <inheritdoc />
    public class Comment
    {
        /// <summary>
        /// Automatically assigned when the ticket is created. Use to identify a comment.
        /// </summary>
        [JsonProperty("id")]
        [Output("Comment ID")]
        public long? Id { get; set; }

        /// <summary>
        /// The comment string.
        /// </summary>
        [JsonProperty("body")]
        [Output("Body")]
        public string Body { get; set; }

        /// <summary>
        /// The comment type. Possible values: "Comment" or "VoiceComment",
        /// </summary>
        [JsonProperty("type")]
        [Output("Comment Type")]
        public string Type { get; set; }

        /// <summary>
        /// The ID or role of the user who created the comment.
        /// </summary>
        [JsonProperty("author_id")]
        [Output("Author ID")]
        public long? AuthorId { get; set; }

        /// <summary>
        /// When true, the comment is public, visible to the requester. When false, the comment is private.
        /// </summary>
        [JsonProperty("public")]
        [Output("Is Public")]
        public bool? Public { get; set; }

        /// <summary>
        /// When the comment was created (UTC).
        /// </summary>
        [JsonProperty("created_at")]
        [Output("Created At (UTC)")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? CreatedAtUtc { get; set; }

        /// <summary>
        /// When the comment was created, in local time.
        /// </summary>
        [Output(Name = "Created At", Id = "created_at_local")]
        public DateTimeOffset? CreatedAt => CreatedAtUtc?.ToLocalTime();

        /// <summary>
        /// The attachments of the comment.
        /// </summary>
        [JsonProperty("attachments")]
        [Output("Attachments")]
        public IList<Attachment> Attachments { get; private set; }

        /// <summary>
        /// Information on the channel through which the comment or ticket was is created. 
        /// </summary>
        [JsonProperty("via")]
        [Output("Via")]
        public Via Via { get; set; }

        /// <summary>
        /// Metadata of the comment.
        /// </summary>
        [JsonProperty("metadata")]
        [Output("Metadata")]
        public MetaData MetaData { get; private set; }
    }
}
