/*
 * Finalizes the ticket update activity, always against the "Default" parameter set; no "Search By"
 * discovery is read.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class SetTicketFinalizer : ActivityFinalizerBase<SetTicketCommand>
    {
        public SetTicketFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void FinalizeActivity()
        {
            FinalizeParameterSet("Default");
        }
    }
}
