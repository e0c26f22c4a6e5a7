/*
 * Describes the new-ticket activity. It declares the connection, every ticket input that can be
 * set on creation, and the custom fields, and it outputs the new ticket id as a long. It also
 * overrides how value lists are offered so that "hold" cannot be chosen as the status of a new
 * ticket.
 */
using System;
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
  public class NewTicketDesigner:DiscoveryDesigner
  {
    public NewTicketDesigner(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void DesignActivity(IDesignContext context)
    {
      context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);
      // Each system field is marked mandatory exactly when its input metadata says so.
      DesignSystemFields(context, NewTicketInputs, i => i.IsMandatory);
      DesignCustomFields(context);
      context.AddOutputType(typeof(long));
    }

    protected override void DesignInputValues(InputAttribute input, IActivityParameterBuilder parameter)
    {
      // Inputs without a value list keep free entry.
      if(input.Values == null) return;

      if (input.Id.Equals("status", StringComparison.Ordinal))
      {
        // For example, if the status list includes "hold", that one value is dropped from the
        // choices and the rest are passed through in their order.
        parameter.WithValues(NewTicketStatusValues(input.Values));
        return;
      }

      parameter.WithValues(input.Values);
    }

    private static IEnumerable<InputAttribute> NewTicketInputs
    {
      get
      {
        return ZendeskPropertyInfo.GetInputs(typeof(Ticket))
          .Where(i => i.CanCreate);
      }
    }

    private static IEnumerable<object> NewTicketStatusValues(IEnumerable<object> statusValues)
    {
      // The comparison is exact and ordinal, so only the lowercase string "hold" is removed.
      return statusValues.Where(v => !v.ToString().Equals("hold", StringComparison.Ordinal));
    }
  }
}
