/*
 * Deletes each id in TicketId in array order and writes each id once its delete call returns.
 */
using System;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    [Cmdlet(VerbsCommon.Remove, "FreshserviceTicket")]
    [OutputType(typeof(long))]
    public class RemoveTicketCommand
        : FreshserviceCommand
    {
        [Parameter(Mandatory = true,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        [Alias("ID")]
        public long[] TicketId { get; set; }

        protected override void ProcessFreshserviceRecord()
        {
            foreach (var ticketId in TicketId)
            {
                try
                {
                    Service.DeleteTicket(ticketId);
                    WriteObject(ticketId);
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as a RuntimeException that names the id, which ends
                    // the command. Ids before it are already deleted and written, and ids after it
                    // in the array are not attempted.
                    throw new RuntimeException($"Error removing ticket with ID {ticketId}: {ex}.");
                }
            }
        }
    }
}
