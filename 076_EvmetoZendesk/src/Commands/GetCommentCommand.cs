/*
 * Streams the comments of one or more tickets to the pipeline as PowerShell objects. Each input
 * record first passes the license check, then builds one client from the Connection hashtable and
 * fetches every listed ticket's comments in turn, sorted in the direction the Ascending switch
 * selects.
 */
using System.Management.Automation;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Model;
using Evmeto.Zendesk.Extensions;

namespace Evmeto.Zendesk.Commands
{
  [Cmdlet(VerbsCommon.Get, "ZendeskComment")]
  [OutputType(typeof(PSObject))]
  public class GetCommentCommand:ZendeskCommand
  {
    /// <summary>
    /// The alias lets piped objects that carry a "Ticket ID" property, such as records emitted by
    /// the other Zendesk cmdlets, bind here by property name.
    /// </summary>
    [Alias("Ticket ID")]
    [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
    [ValidateNotNullOrEmpty, ValidateRange(1, long.MaxValue)]
    public long[] TicketId { get; set; }

    [Parameter(Mandatory = false)]
    public SwitchParameter Ascending { get; set; }

    protected override void ProcessRecord()
    {
      ValidateLicense();
      var client = new ZendeskClient(GetConnectionProperties());

      foreach (var ticketId in TicketId)
      {
        // Any value other than a set switch falls to "desc", so comments come newest-first unless
        // -Ascending is given.
        foreach (var comment in client.GetComments(ticketId, Ascending==true ? "asc" : "desc"))
        {
          WriteObject(comment.ToPsObject());
        }
      }
    }
  }
}
