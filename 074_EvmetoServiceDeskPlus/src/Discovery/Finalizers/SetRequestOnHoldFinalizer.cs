/*
 * Maps the put-on-hold activity onto the RequestId parameter set. Each designer input, from
 * request IDs to the target status, passes through under its own name.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class SetRequestOnHoldFinalizer : CommandFinalizerBase
    {
        public SetRequestOnHoldFinalizer(ServiceDeskInfo serviceDeskInfo, IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // Runs before the pass-through calls so that they land on this parameter set.
            UseParameterSet("RequestId");
            PassThruParameter("RequestId");
            PassThruParameter("Connection");
            PassThruParameter("ScheduledTime");
            PassThruParameter("Comments");
            PassThruParameter("HeldBy");
            PassThruParameter("ChangeToStatus");
        }
    }
}
