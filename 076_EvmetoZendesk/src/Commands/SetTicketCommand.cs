/*
 * Applies one set of field values to every listed ticket and writes each updated ticket's id as
 * returned by the update call.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Commands
{
  [Cmdlet(VerbsCommon.Set, "ZendeskTicket")]
  [OutputType(typeof(long))]
  public class SetTicketCommand:ZendeskCommand
  {
    [Alias("Ticket ID")]
    [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
    [ValidateNotNullOrEmpty, ValidateRange(1, long.MaxValue)]
    public long[] TicketId { get; set; }

    [Parameter(Mandatory = true)]
    [ValidateNotNull]
    public Hashtable Values { get; set; }

    protected override void ProcessRecord()
    {
      ValidateLicense();
      var client = new ZendeskClient(GetConnectionProperties());
      var mapper = new ZendeskRuntimeMapper(client);
      // The hashtable is converted once per record, before the loop, and the same dictionary is
      // reused for every ticket id. All tickets therefore receive identical changes.
      var values = mapper.ConvertToTicketDictionary(Values);
      foreach (var ticketId in TicketId)
      {
        var ticket = client.UpdateTicket(ticketId, values);
        WriteObject(ticket.Id);
      }
    }
  }
}
