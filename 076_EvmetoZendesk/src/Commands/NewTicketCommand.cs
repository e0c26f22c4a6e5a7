/*
 * Creates one Zendesk ticket from a hashtable of field values and writes the new ticket's id. The
 * runtime mapper, built over the same client, converts the user's keys and values into the
 * dictionary the create call takes before the ticket is sent.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Commands
{
  [Cmdlet(VerbsCommon.New, "ZendeskTicket")]
  [OutputType(typeof(long))]
  public class NewTicketCommand:ZendeskCommand
  {
    [Parameter(Mandatory = true)]
    [ValidateNotNull]
    public Hashtable Values { get; set; }

    protected override void ProcessRecord()
    {
      ValidateLicense();
      var client = new ZendeskClient(GetConnectionProperties());
      var mapper = new ZendeskRuntimeMapper(client);
      // The mapper receives the client, so the conversion can use data from the same connection
      // that creates the ticket.
      var values = mapper.ConvertToTicketDictionary(Values);
      var ticket = client.NewTicket(values);
      WriteObject(ticket.Id);
    }
  }
}
