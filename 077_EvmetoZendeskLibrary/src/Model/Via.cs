using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Gets or Sets Via
    /// </summary>
    public class Via
    {
        /// <summary>
        /// Kept as the raw string from the service, not parsed into an enum.
        /// </summary>
        [JsonProperty("channel")]
        public string Channel { get; set; }

        /// <summary>
        /// Null when the response omits "source".
        /// </summary>
        [JsonProperty("source")]
        public Source Source { get; set; }
    }
}
