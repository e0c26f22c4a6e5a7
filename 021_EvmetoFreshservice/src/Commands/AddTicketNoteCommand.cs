/*
 * Adds the same note to one or more tickets and writes each new note's ID to the pipeline. The
 * Values hashtable is turned into note inputs once per record, using only the note fields marked
 * CanCreate. That data is reused for every ticket ID, and the attachment name decides which
 * service call is made.
 */
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.Freshservice.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    [Cmdlet(VerbsCommon.Add, "FreshserviceTicketNote")]
    [OutputType(typeof(long))]
    public class AddTicketNoteCommand : FreshserviceCommand
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull, ValidateRange(1, long.MaxValue)]
        [Alias("ID")]
        public long[] TicketId { set; get; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public System.Collections.Hashtable Values { set; get; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string AttachmentFileName { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public byte[] AttachmentContent { get; set; }

        protected override void ProcessFreshserviceRecord()
        {
            var noteFields = Service.GetTicketNoteFields().Where(f => f.CanCreate).ToList();

            var runtimeDictionary = Values.ToRuntimeDictionary();

            var noteData = runtimeDictionary.ToFreshserviceInputs(noteFields);

            foreach (var id in TicketId)
            {
                try
                {
                    var newNote = AddTicketNote(
                        id,
                        noteData,
                        AttachmentFileName,
                        AttachmentContent);
                    // The unboxing cast needs the "id" entry to hold a boxed long; any other type
                    // raises an exception that the catch below wraps.
                    WriteObject((long)newNote["id"]);
                }
                catch (Exception ex)
                {
                    // Throwing here ends the loop, so IDs after the failing one are not processed;
                    // the message embeds the full exception text.
                    throw new RuntimeException($"Error adding note to ticket with ID {id}: {ex}.");
                }
            }
        }

        private IDictionary<string, object> AddTicketNote(long id, IDictionary<string, object> noteData, string attachmentName, byte[] attachmentBytes)
        {
            // A name with no content sends an empty byte array; content with no name is ignored
            // and a plain note is added.
            if (!attachmentName.IsNullOrEmpty())
            {
                return Service.AddTicketNoteWithAttachment(id, noteData, attachmentName, attachmentBytes ?? Array.Empty<byte>());
            }

            return Service.AddTicketNote(id, noteData);
        }
    }
}
