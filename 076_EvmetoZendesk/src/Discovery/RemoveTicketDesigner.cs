/*
 * Describes the remove-ticket activity with a mandatory connection and ticket id and an optional
 * Permanently flag. The activity outputs the removed ticket ids as longs.
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Attributes;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Discovery
{
  internal class RemoveTicketDesigner:DiscoveryDesigner
  {
    public RemoveTicketDesigner(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void DesignActivity(IDesignContext context)
    {
      context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
      context.AddParameter("Ticket ID").WithDataType(typeof(long)).IsMandatory(true);
      // Shown as a bool here, while the finalizer maps it onto the cmdlet's Permanently switch.
      context.AddParameter("Permanently").WithDataType(typeof(bool)).IsMandatory(false);
      context.AddOutputType(typeof(long));
    }
  }
}
