/*
 * A page of tickets read from JSON, adding the tickets array to the shared paging fields.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    internal sealed class ListTicketsResponse : ListResponseBase
    {
        [JsonPropertyName("tickets")]
        private List<Ticket> _tickets;

        public List<Ticket> Tickets
        {
            // Never returns null; with no list set, a new empty list is made on each read and is
            // not stored in the field.
            get { return _tickets ?? _tickets ?? new List<Ticket>(); }
            set { _tickets = value; }
        }
    }
}
