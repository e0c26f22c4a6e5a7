/*
 * Finalizes the ticket creation activity once a ticket type has been discovered, always using the
 * Default parameter set and fixing TicketType as a constant.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class NewTicketFinalizer : ActivityFinalizerBase<NewTicketCommand>
    {
        public NewTicketFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void FinalizeActivity()
        {
            var ticketType = GetDiscoveryValue<int?>("Ticket Type");
            // Without a ticket type, nothing is finalized.
            if (ticketType == null)
            {
                return;
            }

            FinalizeParameterSet("Default");

            SetParameter(nameof(NewTicketCommand.TicketType)).ToConstantValue(ticketType.Value);
        }
    }
}
