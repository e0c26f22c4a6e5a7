/*
 * Finalizes the remove-request-worklog activity with the Default set, passing the connection, the
 * request id and the worklog id through unchanged.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class RemoveRequestWorklogFinalizer : CommandFinalizerBase
    {
        public RemoveRequestWorklogFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // The Default set is used here even though ids are passed.
            UseParameterSet("Default");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            PassThruParameter("WorklogId");
        }
    }
}
