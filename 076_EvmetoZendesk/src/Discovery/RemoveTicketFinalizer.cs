/*
 * Binds the remove-ticket activity to the cmdlet's "Default" set. It maps connection, ticket id
 * and the Permanently flag from their activity names to the cmdlet parameters.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;

namespace Evmeto.Zendesk.Discovery
{
  internal class RemoveTicketFinalizer:DiscoveryFinalizer
  {
    public RemoveTicketFinalizer(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void FinalizeActivity(IFinalizeContext context)
    {
      context.UseParameterSet("Default")
        .SetParameter("Connection").ToParameter("Connection")
        .SetParameter("TicketId").ToParameter("Ticket ID")
        .SetParameter("Permanently").ToParameter("Permanently");
    }
  }
}
