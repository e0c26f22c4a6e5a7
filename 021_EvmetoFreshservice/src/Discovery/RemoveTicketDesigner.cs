/*
 * Designs the delete-ticket activity with fixed parameters only: a mandatory connection, a
 * mandatory long ticket ID, and a long output type. It offers no workspace choice and no dynamic
 * fields.
 */
using System.Collections;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class RemoveTicketDesigner : FreshserviceDesigner
    {
        public RemoveTicketDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);
            Context.AddParameter(Names.Parameter.TicketId)
                   .WithDataType(typeof(long))
                   .IsMandatory(true)
                   .WithDescription("Account specific ID for the ticket to be deleted");
            Context.AddOutputType(typeof(long));
        }
    }
}
