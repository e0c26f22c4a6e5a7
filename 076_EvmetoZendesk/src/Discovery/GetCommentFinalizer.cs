/*
 * Binds the designed comment activity to the cmdlet's "Default" parameter set, mapping each
 * activity parameter name to the matching cmdlet parameter.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;

namespace Evmeto.Zendesk.Discovery
{
  internal class GetCommentFinalizer:DiscoveryFinalizer
  {
    public GetCommentFinalizer(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void FinalizeActivity(IFinalizeContext context)
    {
      // The left side is the cmdlet parameter name and the right side is the activity parameter
      // name declared by the designer.
      context.UseParameterSet("Default")
        .SetParameter("Connection").ToParameter("Connection")
        .SetParameter("TicketId").ToParameter("Ticket ID")
        .SetParameter("Ascending").ToParameter("Ascending");
    }
  }
}
