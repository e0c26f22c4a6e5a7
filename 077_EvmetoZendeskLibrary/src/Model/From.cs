using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Gets or Sets From
    /// </summary>
    public class From
    {
        /// <summary>
        /// Nullable because not every origin refers to a ticket.
        /// </summary>
        [JsonProperty("ticket_id")]
        public long? TicketId { get; set; }
    }
}
