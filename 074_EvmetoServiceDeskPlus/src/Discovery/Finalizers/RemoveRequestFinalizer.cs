/*
 * Maps the remove-request activity onto the RequestId parameter set. The connection and request
 * IDs pass through under their own names.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class RemoveRequestFinalizer : CommandFinalizerBase
    {
        public RemoveRequestFinalizer(ServiceDeskInfo serviceDeskInfo, IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // Must run first, because the pass-through calls go to the builder it selects.
            UseParameterSet("RequestId");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
        }
    }
}
