using Newtonsoft.Json;
namespace Evmeto.Slack.Models
{
    /// <summary>
    /// A field to add to an <see cref="Attachment"/>, using the JSON mapping required by the
    /// Slack API for attachment fields in a post message request.
    /// </summary>
    public sealed class Field
    {
        /// <summary>
        /// The title of the field.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// The text value for the field.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// A value indicating whether or not the value of this field is short enough to be
        /// able to fit on the same line as another field.
        /// </summary>
        [JsonProperty("short")]
        public bool ValueShortEnough { get; set; }
    }
}
