/*
 * Describes the comment activity to the discovery framework. It declares the connection, ticket id
 * and ascending inputs, and one output for each output property the Comment model exposes.
 */
using System;
using System.Collections;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Attributes;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Discovery
{
  internal class GetCommentDesigner : DiscoveryDesigner
  {
    public GetCommentDesigner(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void DesignActivity(IDesignContext context)
    {
      context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
      // The display name "Ticket ID" is what the comment finalizer maps onto the cmdlet's TicketId
      // parameter.
      context.AddParameter("Ticket ID").WithDataType(typeof(long)).IsMandatory(true);
      context.AddParameter("Ascending").WithDataType(typeof(bool));
      AddOutputs(context);
    }

    private void AddOutputs(IDesignContext context)
    {
      // Only the Comment model's own outputs are added here.
      AddSystemOutputs(context, typeof(Comment));
    }

    private static void AddSystemOutputs(IDesignContext context, Type type)
    {
      var outputs = ZendeskPropertyInfo.GetOutputs(type);
      // With no outputs declared, the activity is left with parameters only.
      if (!outputs.Any()) return;
      foreach (var output in outputs)
      {
        context.AddOutput(output.Id)
          .WithDisplayName(output.Name)
          .WithDataType(output.Type);
      }
    }
  }
}
