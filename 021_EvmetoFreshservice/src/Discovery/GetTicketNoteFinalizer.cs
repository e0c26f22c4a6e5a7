/*
 * Finalizes the get-ticket-note activity with the default parameter set. It binds the connection
 * and the ticket ID straight through to command parameters of the same names, with no branching or
 * workspace step.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetTicketNoteFinalizer : FreshserviceFinalizer
    {
        public GetTicketNoteFinalizer(IFinalizeContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet(Names.ParameterSet.Default)
                   .SetParameter(Names.Parameter.Connection)
                   .ToParameter(Names.Parameter.Connection)
                   .SetParameter(Names.Parameter.TicketId)
                   .ToParameter(Names.Parameter.TicketId);
        }
    }
}
