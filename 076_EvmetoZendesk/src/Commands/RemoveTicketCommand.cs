/*
 * Deletes the given tickets and writes the ids that were removed. A single id takes the one-ticket
 * delete call and echoes that id. Several ids go to the bulk call, whose result is enumerated to
 * the pipeline. Permanently is forwarded to both paths unchanged.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;
using System.Linq;

namespace Evmeto.Zendesk.Commands
{
  [Cmdlet(VerbsCommon.Remove, "ZendeskTicket")]
  [OutputType(typeof(long))]
  public class RemoveTicketCommand:ZendeskCommand
  {
    [Alias("Ticket ID")]
    [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
    [ValidateNotNullOrEmpty, ValidateRange(1, long.MaxValue)]
    public long[] TicketId { get; set; }

    [Parameter(Mandatory = false)]
    public SwitchParameter Permanently { get; set; }

    protected override void ProcessRecord()
    {
      ValidateLicense();
      var client = new ZendeskClient(GetConnectionProperties());

      // When input is piped, each record usually binds one id, so the single-delete branch is the
      // common pipeline case.
      if (TicketId.Length == 1)
      {
        var ticketId = TicketId.First();
        client.DeleteTicket(ticketId, Permanently.IsPresent);
        WriteObject(ticketId);
      }
      else
      {
        var removedTickets = client.DeleteTickets(TicketId, Permanently.IsPresent);
        // Passing true enumerates the collection, so each removed id is written as its own
        // pipeline item.
        WriteObject(removedTickets, true);
      }
    }
  }
}
