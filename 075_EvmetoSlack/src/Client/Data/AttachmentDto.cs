using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A message attachment as the Web API returns it.
    /// </summary>
    public sealed class AttachmentDto
    {
        /// <summary>
        /// The JsonProperty strings bind the fields. Changing them stops binding, and fields
        /// missing from the payload stay null.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("fallback")]
        public string Fallback { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("attachment_type")]
        public string AttachmentType { get; set; }

        [JsonProperty("callback_id")]
        public string CallbackId { get; set; }
    }
}
