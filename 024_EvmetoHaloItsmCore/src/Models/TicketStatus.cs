using System;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// A ticket status; TicketType is the ticket type it belongs to, 0 for every type.
    /// </summary>
    [Serializable]
    public sealed class TicketStatus : NamedResource
    {
        [JsonConstructor]
        public TicketStatus(int id, string name) : base(id, name)
        {
        }

        [JsonPropertyName("tickettype_id")]
        public int TicketType { get; set; }
    }
}
