/*
 * Uploads one attachment to a ticket by Base64-encoding the raw bytes into an attachment request,
 * having the mapper create it, and writing out only the new attachment's ID.
 */
using System;
using System.Management.Automation;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Discovery;

namespace Evmeto.HaloItsm.Commands
{
    [Cmdlet(VerbsCommon.Add, "HaloItsmAttachment")]
    [OutputType(typeof(int))]
    public sealed class NewAttachmentCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public byte[]? Content { get; set; }

        [Parameter(Mandatory = false)]
        [SmartParameter]
        [ValidateNotNullOrEmpty]
        public string? ContentType { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string? FileName { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string? Note { get; set; }

        /// <summary>
        /// Bound from the pipeline by value, so piping several ticket IDs adds the same content to
        /// each of those tickets in turn.
        /// </summary>
        [Alias("ID")]
        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        [SmartParameter]
        [ValidateNotNull]
        public int TicketId { get; set; }

        private protected override void ProcessRecord(Internal.IDomainMapper mapper)
        {
            // FileName fills both FileName and Description; Content is Base64-encoded, so 3 bytes
            // become 4 characters.
            var attachmentRequest = new AttachmentRequest
            {
                Note = Note,
                TicketId = TicketId,
                FileName = FileName!,
                Description = FileName!,
                ContentType = ContentType,
                Data = Convert.ToBase64String(Content!),
            };

            var result = mapper.CreateAttachment(attachmentRequest);
            WriteObject(result.Id);
        }
    }
}
