/*
 * Describes the update-ticket activity. It declares the connection and ticket id, every ticket
 * input that can be updated, and the custom fields, and it outputs the updated ticket id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Attributes;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Discovery
{
  internal class SetTicketDesigner : DiscoveryDesigner
  {
    public SetTicketDesigner(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void DesignActivity(IDesignContext context)
    {
      context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
      context.AddParameter("Ticket ID").WithDataType(typeof(long)).IsMandatory(true);
      // The predicate always returns false, so no system field is mandatory and an update can
      // supply any subset of fields.
      DesignSystemFields(context, SetTicketInputs, i => false);
      DesignCustomFields(context);
      context.AddOutputType(typeof(long));
    }

    private static IEnumerable<InputAttribute> SetTicketInputs
    {
      get
      {
        // Only inputs whose metadata allows updating appear. The create designer filters on
        // creation instead, so the two field lists can differ.
        return ZendeskPropertyInfo.GetInputs(typeof(Ticket))
          .Where(i => i.CanUpdate);
      }
    }
  }
}
