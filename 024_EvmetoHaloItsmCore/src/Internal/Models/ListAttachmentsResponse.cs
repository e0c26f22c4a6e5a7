using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    /// <summary>
    /// A result returned from the `api/attachment` endpoint
    /// </summary>
    public sealed class ListAttachmentsResponse
    {
        /// <summary>
        /// Stores the list read from the response. When it is null, the getter returns a new empty
        /// list.
        /// </summary>
        [JsonPropertyName("attachments")]
        private List<Attachment> _attachments;

        /// <summary>
        /// Ticket this attachment is attached to
        /// </summary>
        [JsonPropertyName("ticket_ikd")]
        public int TicketId { get; set; }

        /// <summary>
        /// Count of attachments included in this response
        /// </summary>
        [JsonPropertyName("record_count")]
        public int Count { get; set; }

        /// <summary>
        /// When unset, each call returns a new empty list that is not stored, so items added to it
        /// do not persist.
        /// </summary>
        public List<Attachment> Attachments { get => _attachments ?? new List<Attachment>(); set => _attachments = value; }
    }
}
