/*
 * Designs the get-ticket-note activity with a mandatory connection and a mandatory long ticket ID.
 * Its dynamic outputs are the service's note fields that a get can return.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetTicketNoteDesigner : FreshserviceDesigner
    {
        public GetTicketNoteDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            DesignParams();
            DesignDynamicOutputs(GetTicketNoteFields);
        }

        private void DesignParams()
        {
            Context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);
            Context.AddParameter(Names.Parameter.TicketId)
                   .WithDataType(typeof(long))
                   .IsMandatory(true)
                   .WithDescription(
                                    "Account specific ID of the ticket for which the notes are to be retrieved");
        }

        /// <summary>
        /// Recomputed on each access; only fields with CanGet are offered as outputs.
        /// </summary>
        private List<Core.Data.FieldInfo> GetTicketNoteFields => Service.GetTicketNoteFields().Where(f => f.CanGet).ToList();
    }
}
