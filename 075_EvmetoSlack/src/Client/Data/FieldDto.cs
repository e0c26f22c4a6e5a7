using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A titled value of a profile or an attachment.
    /// </summary>
    public sealed class FieldDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("short")]
        public bool ValueShortEnough { get; set; }
    }
}
