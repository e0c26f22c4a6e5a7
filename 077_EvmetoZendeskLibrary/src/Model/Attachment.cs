using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// A file attached to a comment, with its thumbnail views.
    /// </summary>
    public class Attachment
    {
        /// <summary>
        /// The ID of the attachment.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// The name of the attachment file.
        /// </summary>
        [JsonProperty("file_name")]
        public string FileName { get; set; }

        /// <summary>
        /// The URL of the attachment file.
        /// </summary>
        [JsonProperty("content_url")]
        public string ContentUrl { get; set; }

        /// <summary>
        /// The content type of the attachment. Example: image/png
        /// </summary>
        [JsonProperty("content_type")]
        public string ContentType { get; set; }

        /// <summary>
        /// The size of the attachment file in bytes.
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// The thumbnail views of an image attachment.
        /// </summary>
        [JsonProperty("thumbnails")]
        public IList<Thumbnail> Thumbnails { get; set; }
    }
}
