/*
 * Maps the new-ticket activity to the cmdlet's "Default" set. The designed field inputs are
 * gathered into a single PowerShell hashtable expression passed as Values.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;

namespace Evmeto.Zendesk.Discovery
{
  public class NewTicketFinalizer:DiscoveryFinalizer
  {
    public NewTicketFinalizer(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void FinalizeActivity(IFinalizeContext context)
    {
      // The PowerShell format provider renders the collected field values as hashtable syntax the
      // cmdlet can bind.
      var format = new PowerShellFormatProvider();
      context.UseParameterSet("Default")
        .SetParameter("Connection").ToParameter("Connection")
        .SetParameter("Values").ToHashTableExpression(format);
    }
  }
}
