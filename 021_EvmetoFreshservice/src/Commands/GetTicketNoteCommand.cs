/*
 * Lists the notes of one ticket per pipeline item. The readable note field definitions are loaded,
 * the notes are fetched by TicketId, and both go to the base class's WriteObjects for conversion
 * and output.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Commands
{
    [Cmdlet(VerbsCommon.Get, "FreshserviceTicketNote")]
    public class GetTicketNoteCommand
        : FreshserviceCommand
    {
        [Parameter(Mandatory = true,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        [Alias("ID")]
        public long TicketId { get; set; }

        protected override void ProcessFreshserviceRecord()
        {
            // These fields are fetched on every record, so piping n ticket ids loads the note
            // fields n times.
            var fields = Service.GetTicketNoteFields()
                                .Where(f => f.CanGet)
                                .ToList();

            var records = Service.GetTicketNotes(TicketId);

            WriteObjects(fields, records);
        }
    }
}
