/*
 * Binds the update-ticket activity to the cmdlet's "Default" set. It maps connection and ticket id
 * directly and folds the designed field inputs into one hashtable expression for Values.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;

namespace Evmeto.Zendesk.Discovery
{
  internal class SetTicketFinalizer:DiscoveryFinalizer
  {
    public SetTicketFinalizer(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void FinalizeActivity(IFinalizeContext context)
    {
      var format = new PowerShellFormatProvider();
      context.UseParameterSet("Default")
        .SetParameter("Connection").ToParameter("Connection")
        .SetParameter("TicketId").ToParameter("Ticket ID")
        .SetParameter("Values").ToHashTableExpression(format);
    }
  }
}
