using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// The metadata of a file attached to a ticket; its bytes are read apart (IAttachmentClient.Get).
    /// </summary>
    [Serializable]
    public sealed class Attachment : ResourceBase
    {
        /// <summary>
        /// The id is set only through this constructor when the JSON is read.
        /// </summary>
        [JsonConstructor]
        public Attachment(int id) : base(id)
        {
        }

        [JsonPropertyName("filename")]
        [SmartOutput(IsOrderable = true)]
        public string FileName { get; set; }

        [JsonPropertyName("desc")]
        [SmartOutput]
        public string Description { get; set; }

        [JsonPropertyName("note")]
        [SmartOutput]
        public string Note { get; set; }

        /// <summary>
        /// A missing ticket_id reads as 0, not null.
        /// </summary>
        [JsonPropertyName("ticket_id")]
        [SmartOutput]
        public int TicketId { get; set; }

        /// <summary>
        /// The file size is a long, so sizes above int range still read.
        /// </summary>
        [JsonPropertyName("filesize")]
        [SmartOutput]
        public long FileSize { get; set; }

        [JsonPropertyName("type")]
        [SmartOutput]
        public string ContentType { get; set; }

        /// <summary>
        /// This is null when the server sends no creation date.
        /// </summary>
        [JsonPropertyName("datecreated")]
        [SmartOutput(IsOrderable = true)]
        public DateTimeOffset? DateCreated { get; set; }
    }
}

namespace Evmeto.HaloItsm.Core
{
    /// <summary>
    /// A new attachment for a ticket, its content in base64.
    /// </summary>
    [Serializable]
    public sealed class AttachmentRequest
    {
        /// <summary>
        /// These JSON names match those of Attachment, so the request and the reply use the same
        /// field names.
        /// </summary>
        [JsonPropertyName("ticket_id")]
        public int TicketId { get; set; }

        [JsonPropertyName("filename")]
        public string FileName { get; set; }

        [JsonPropertyName("desc")]
        public string Description { get; set; }

        [JsonPropertyName("note")]
        public string Note { get; set; }

        [JsonPropertyName("type")]
        public string ContentType { get; set; }

        /// <summary>
        /// This holds the file content as base64, which is about 4/3 of the byte size; 300 bytes
        /// become 400 characters.
        /// </summary>
        [JsonPropertyName("data_base64")]
        public string Data { get; set; }
    }
}
