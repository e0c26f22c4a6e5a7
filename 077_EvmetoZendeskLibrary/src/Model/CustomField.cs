using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Gets or Sets CustomField
    /// </summary>
    public class CustomField
    {
        /// <summary>
        /// Non-nullable, so a missing id reads as 0.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Typed as object because a field's value may be text, a number, a boolean, a list or
        /// null.
        /// </summary>
        [JsonProperty("value")]
        public object Value { get; set; }
    }
}
