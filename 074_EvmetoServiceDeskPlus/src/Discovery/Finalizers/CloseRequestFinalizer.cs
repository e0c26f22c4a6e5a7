/*
 * Finalizes the close-request activity by choosing the RequestId parameter set and handing seven
 * names to PassThruParameter, with no checks or defaults added.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class CloseRequestFinalizer : CommandFinalizerBase
    {
        public CloseRequestFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // Only the RequestId set is ever selected here, whatever values the closure fields
            // hold.
            UseParameterSet("RequestId");
            PassThruParameter("RequestId");
            PassThruParameter("Connection");
            PassThruParameter("Acknowledged");
            PassThruParameter("RequesterComments");
            PassThruParameter("ClosureCode");
            PassThruParameter("ClosureComments");
            PassThruParameter("FirstCallResolution");
        }
    }
}
