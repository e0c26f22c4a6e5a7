using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    ///  A Base error
    /// </summary>
    public class ErrorDetail
    {
        /// <summary>
        /// Gets or sets the json description.
        /// </summary>
        /// <value>
        /// The json description.
        /// </value>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the json error.
        /// </summary>
        /// <value>
        /// The json error.
        /// </value>
        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets the json ticket field identifier.
        /// </summary>
        /// <value>
        /// The json ticket field identifier.
        /// </value>
        [JsonProperty("ticket_field_id")]
        public string TicketFieldId { get; set; }

        /// <summary>
        /// Gets or sets the json ticket field type.
        /// </summary>
        /// <value>
        /// The json ticket field type.
        /// </value>
        [JsonProperty("ticket_field_type")]
        public string TicketFieldType { get; set; }
    }
}
